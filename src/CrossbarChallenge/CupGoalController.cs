/*
 * Controls the goal's Spine skeleton: its skin, a collapse-and-rebuild sequence with a new random
 * scale, and hit animations chosen by ball speed. It registers for signals so OnBallHitCrossbar
 * and OnBallHitGoal run when the ball raises them, and both store the ball in ballLastHitBy. It
 * also keeps the goal's height lined up with a UI anchor and repositions it whenever the camera
 * aspect changes.
 */
using Spine;
using Spine.Unity;
using DG.Tweening;
using SimpleSignals;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class CupGoalController : MonoBehaviour
    {
        public RectTransform PositionAnchor;

        public Transform CrossbarTransform;

        public Camera MainCamera;

        public Image HitFx;

        private float aspectRatio;
        private SkeletonAnimation skeletonAnimation;

        float timeAnimationStarted = 0;

        CupBallController ballLastHitBy = null;

        void Start()
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            // The aspect is cached so LateUpdate can spot a resize.
            aspectRatio = MainCamera.aspect;

            AnchorPosition();

            // Hidden until a crossbar hit scales it up.
            HitFx.transform.localScale = Vector3.zero;

            GlobalContext.RegisterForSignals( this );
        }

        public void SetGoalSkin( string skinName )
        {
            skeletonAnimation.skeleton.SetSkin( skinName );
            // Returning to the setup pose makes the new skin's attachments show at once.
            skeletonAnimation.skeleton.SetToSetupPose();
        }

        public void RebuildGoal()
        {
            // Queued on track 0: collapse once, build once, then loop "still". The 4.5 time scale
            // speeds the whole sequence up.
            skeletonAnimation.state.SetAnimation( 0, "collapse", false );
            skeletonAnimation.state.AddAnimation( 0, "build", false, 0 );
            skeletonAnimation.state.AddAnimation( 0, "still", true, 0 );
            skeletonAnimation.timeScale = 4.5f;

            // random width scale between 75 and 98

            var randomWidth = 75f + Random.Range( 0f, 23f );

            // The scale applies to all three axes, not only the width, and starts after a 0.2 s
            // delay.
            transform.DOScale( Vector3.one * randomWidth, 0.3f ).SetDelay( 0.2f );
        }

        [ListenTo( typeof( CupBallHitCrossbarSignal ), ListenerType.Every )]
        public void OnBallHitCrossbar( CupBallController ball )
        {
            // The flash appears on the crossbar at full size and shrinks to zero over 0.2 s
            // starting at 0.1 s, so it ends hidden.
            HitFx.transform.position = CrossbarTransform.position;
            HitFx.transform.localScale = Vector3.one;

            var sequence = DOTween.Sequence();
            sequence.AppendInterval( 0.05f );
            sequence.Join( HitFx.transform.DORotate( Vector3.zero, 0.3f ).SetEase(Ease.OutCubic).From() );
            sequence.Insert( 0.1f, HitFx.transform.DOScale( Vector3.zero, 0.2f ));

            // Later goal contacts by this same ball fail the ball != ballLastHitBy check in
            // OnBallHitGoal and play no hit animation.
            ballLastHitBy = ball;
        }

        [ListenTo( typeof( CupBallHitGoalSignal ), ListenerType.Every )]
        public void OnBallHitGoal( CupBallController ball )
        {
            // Speed picks the animation: below 10 plays hit1, from 10 up to 16 plays hit2, and 16
            // or more plays hit3. For example, a speed of 12 plays hit2.
            float ballSpeed = ball.RigidBody2D.velocity.magnitude;

            // The time scale changes even when no new animation starts.
            skeletonAnimation.timeScale = 2f;

            // An animation plays only for a ball other than the stored one, and only if more than
            // 1 s has passed since the last hit animation.
            if ( ball != ballLastHitBy)
            {
                ballLastHitBy = ball;
                if ( Time.time - timeAnimationStarted > 1f)
                {
                    if(ballSpeed < 10f)
                    {
                        skeletonAnimation.state.SetAnimation( 0, "hit1", false );
                        timeAnimationStarted = Time.time;
                    }
                    else if ( ballSpeed < 16f )
                    {
                        skeletonAnimation.state.SetAnimation( 0, "hit2", false );
                        timeAnimationStarted = Time.time;
                    }
                    else
                    {
                        skeletonAnimation.state.SetAnimation( 0, "hit3", false );
                        timeAnimationStarted = Time.time;
                    }
                    
                }
                
            }
        }

        void LateUpdate()
        {
            // This is an exact float comparison, so any change in aspect re-anchors the goal.
            if ( MainCamera.aspect != aspectRatio )
            {
                AnchorPosition();
                aspectRatio = MainCamera.aspect;
            }
        }

        void AnchorPosition()
        {
            // Takes its height from the anchor but keeps the goal's own x.
            var position = PositionAnchor.localPosition;
            position.x = transform.localPosition.x;
            // this is a fudge for precise positioning
            position.y -= 7;

            transform.localPosition = position;
        }
    }
}
