/*
 * Places a Spine-animated goal next to a UI anchor and reacts to gameplay signals with animations
 * and tweens. Start caches the skeleton and registers the listeners, and LateUpdate re-anchors the
 * goal whenever the camera aspect changes. OnWorldRescale sets the base scale and the random range
 * that RebuildGoal later uses. Crossbar hits flash an effect image and record the ball. Goal hits
 * then pick a hit animation by ball speed, skipping the last recorded ball and allowing one
 * animation per second.
 */
using DG.Tweening;
using SimpleSignals;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class GoalController : MonoBehaviour
    {
        public RectTransform PositionAnchor;

        public Transform CrossbarTransform;

        public Camera MainCamera;

        public Image HitFx;

        private float aspectRatio;

        private SkeletonAnimation skeletonAnimation;

        private float timeAnimationStarted;

        private BallController ballLastHitBy;

        float startGoalScale = 100;

        float startGoalMax = 30;

        void Start()
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();

            aspectRatio = MainCamera.aspect;

            AnchorPosition();

            HitFx.transform.localScale = Vector3.zero;

            GlobalContext.RegisterForSignals(this);
        }

        public void SetGoalSkin(string skinName)
        {
            skeletonAnimation.skeleton.SetSkin(skinName);
            // Resets bones and slots to the setup pose so the new skin's attachments show at once.
            skeletonAnimation.skeleton.SetToSetupPose();
        }

        public void RebuildGoal()
        {
            string scene = SceneManager.GetActiveScene().name;
            // In the tutorial scene nothing is rebuilt and no GoalCollapse signal is sent.
            if (scene != "Tutorial")
            {

                skeletonAnimation.state.SetAnimation(0, "collapse", false);
                skeletonAnimation.state.AddAnimation(0, "build", false, 0);
                skeletonAnimation.state.AddAnimation(0, "still", true, 0);
                skeletonAnimation.timeScale = 4.5f;

                // With the defaults this gives a scale from 100 to 130.
                float gscale = startGoalScale + Random.Range(0, startGoalMax);

                transform.DOScale(Vector3.one * gscale, 0.3f).SetDelay(0.2f);
                GlobalContext.SignalManager.Invoke<GoalCollapse>(this);
            }
        }

        [ListenTo(typeof(RescaleWorld), ListenerType.Every)]
        public void OnWorldRescale(int countryFanTotal)
        {
            // For example, countryFanTotal 10 gives a base scale of 87.4 and a random range of
            // 26.22.
            startGoalScale = 108.4f - countryFanTotal * 2.1f;
            startGoalMax = 32.52f - countryFanTotal * 0.63f;
            gameObject.transform.localScale = new Vector3(startGoalScale, startGoalScale, 1);
        }

        [ListenTo(typeof(BallHitCrossbarSignal), ListenerType.Every)]
        public void OnBallHitCrossbar(BallController ball)
        {
            HitFx.transform.position = CrossbarTransform.position;
            HitFx.transform.localScale = Vector3.one;

            Sequence fxSequence = DOTween.Sequence();
            fxSequence.AppendInterval(0.05f);
            // From() makes the effect start at zero rotation and ease back to its current
            // rotation.
            fxSequence.Join(HitFx.transform.DORotate(Vector3.zero, 0.3f).SetEase(Ease.OutCubic).From());
            // Shrinking starts at 0.1s, so the effect is hidden again by 0.3s.
            fxSequence.Insert(0.1f, HitFx.transform.DOScale(Vector3.zero, 0.2f));

            // Recording the ball here stops the same ball's next goal hit from playing a hit
            // animation.
            ballLastHitBy = ball;
        }

        [ListenTo(typeof(BallHitGoalSignal), ListenerType.Every)]
        public void OnBallHitGoal(BallController ball)
        {
            float ballVelocity = ball.RigidBody2D.velocity.magnitude;

            // Overrides the 4.5 speed set by RebuildGoal, even when no new animation starts.
            skeletonAnimation.timeScale = 2f;

            if (ball != ballLastHitBy)
            {
                ballLastHitBy = ball;

                // One-second cooldown; timeAnimationStarted starts at 0.
                if (Time.time - timeAnimationStarted > 1f)
                {
                    // For example, a speed of 12 plays hit2, and 16 or more plays hit3.
                    if (ballVelocity < 10)
                    {
                        skeletonAnimation.state.SetAnimation(0, "hit1", false);
                        timeAnimationStarted = Time.time;
                    }
                    else if (ballVelocity < 16)
                    {
                        skeletonAnimation.state.SetAnimation(0, "hit2", false);
                        timeAnimationStarted = Time.time;
                    }
                    else
                    {
                        skeletonAnimation.state.SetAnimation(0, "hit3", false);
                        timeAnimationStarted = Time.time;
                    }
                }
            }
        }


        void LateUpdate()
        {
            if (MainCamera.aspect != aspectRatio)
            {
                AnchorPosition();
                aspectRatio = MainCamera.aspect;
            }
        }

        void AnchorPosition()
        {
            Vector3 newPos = PositionAnchor.localPosition;
            // Keeps the goal's own x and takes the anchor's y, lowered by 7, and its z.
            newPos.x = transform.localPosition.x;
            newPos.y -= 7;
            transform.localPosition = newPos;
        }
    }
}
