// Stand-in for spine-unity's SkeletonAnimation component (Spine.Unity; the Spine packages are not
// available here): owns a Skeleton and an AnimationState, advanced each frame by Time.deltaTime *
// timeScale. The host reads AnimationName (track 0) and skeleton.Skin.Name; nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string initialSkinName = "default";
        public float timeScale = 1f;

        [NonSerialized]
        Skeleton skeletonValue;
        [NonSerialized]
        AnimationState stateValue;

        public Skeleton skeleton
        {
            get
            {
                if (skeletonValue == null)
                {
                    skeletonValue = new Skeleton();
                    skeletonValue.SetSkin(initialSkinName);
                }
                return skeletonValue;
            }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public AnimationState state
        {
            get
            {
                if (stateValue == null)
                {
                    stateValue = new AnimationState();
                }
                return stateValue;
            }
        }

        public AnimationState AnimationState
        {
            get { return state; }
        }

        // The animation playing on track 0 (null when none).
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }
}
