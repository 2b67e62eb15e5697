// Stand-in for the Spine runtime (namespace Spine; the Spine packages are not available here): a
// skeleton keeps its skin, flip and pose; an animation state keeps per track the playing animation
// and the queue behind it. There is no skeleton data: every skin name is accepted and every
// animation lasts Animation.NominalDuration seconds. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        public string Name { get; }

        public Skin(string name)
        {
            Name = name;
        }
    }

    public class Animation
    {
        public const float NominalDuration = 1f;

        public string Name { get; }
        public float Duration { get; }

        public Animation(string name)
        {
            Name = name;
            Duration = NominalDuration;
        }
    }

    public class Skeleton
    {
        public Skin Skin { get; private set; }
        public bool FlipX { get; set; }

        // The animation whose pose the skeleton shows (null: the setup pose).
        public string PoseAnimation { get; internal set; }

        public void SetSkin(string skinName)
        {
            Skin = skinName == null ? null : new Skin(skinName);
        }

        public void SetToSetupPose()
        {
            PoseAnimation = null;
        }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
    }

    public class AnimationState
    {
        sealed class Track
        {
            public TrackEntry current;
            public readonly List<TrackEntry> queue = new List<TrackEntry>();
        }

        readonly Dictionary<int, Track> tracks = new Dictionary<int, Track>();

        Track GetTrack(int index)
        {
            if (!tracks.TryGetValue(index, out Track track))
            {
                track = new Track();
                tracks[index] = track;
            }
            return track;
        }

        // Plays the animation on the track at once, dropping what was queued there.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Track track = GetTrack(trackIndex);
            track.queue.Clear();
            track.current = NewEntry(trackIndex, animationName, loop, 0f);
            return track.current;
        }

        // Queues the animation after the last one on the track. A delay of 0 or less counts from the
        // end of the previous animation; a positive delay from its start. An empty track plays it at once.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Track track = GetTrack(trackIndex);
            TrackEntry entry = NewEntry(trackIndex, animationName, loop, delay);
            if (track.current == null)
            {
                track.current = entry;
            }
            else
            {
                TrackEntry previous = track.queue.Count > 0 ? track.queue[track.queue.Count - 1] : track.current;
                entry.Delay = delay > 0f ? delay : previous.Animation.Duration + delay;
                track.queue.Add(entry);
            }
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out Track track) ? track.current : null;
        }

        // Advances every track; a queued animation takes over once the current one has played its delay.
        public void Update(float delta)
        {
            foreach (Track track in tracks.Values)
            {
                if (track.current == null)
                {
                    continue;
                }
                track.current.TrackTime += delta * track.current.TimeScale;
                while (track.queue.Count > 0 && track.current.TrackTime >= track.queue[0].Delay)
                {
                    float rest = track.current.TrackTime - track.queue[0].Delay;
                    track.current = track.queue[0];
                    track.queue.RemoveAt(0);
                    track.current.TrackTime = rest * track.current.TimeScale;
                }
            }
        }

        // Poses the skeleton with track 0's animation.
        public void Apply(Skeleton skeleton)
        {
            TrackEntry entry = GetCurrent(0);
            if (entry != null)
            {
                skeleton.PoseAnimation = entry.Animation.Name;
            }
        }

        static TrackEntry NewEntry(int trackIndex, string animationName, bool loop, float delay)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                throw new ArgumentException("animationName cannot be null or empty.");
            }
            return new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop, Delay = delay };
        }
    }
}
