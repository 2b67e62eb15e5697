/*
 * Places a Spine-animated goal just below a UI anchor and places it again whenever the camera
 * aspect changes. When a ball hits the crossbar, it flashes a hit effect. When a ball hits the
 * goal, it plays a hit animation chosen by the ball's speed. The two handlers share ballLastHitBy:
 * a ball recorded by either one plays no later goal animation. A one-second cooldown also limits
 * how often animations start. RebuildGoal, outside the "Tutorial" scene, plays collapse, build and
 * still, rescales the goal and raises GoalCollapse.
 */
using UnityEngine;
using Spine.Unity;

using SimpleSignals;
using DG.Tweening;

using UnityEngine.UI;


namespace CrossbarChallenge {
public class TutorialGoalController : MonoBehaviour
{
    public RectTransform PositionAnchor;
    public Transform CrossbarTransform;
    public Camera MainCamera;
    public Image HitFx;
    /// <summary>
    /// Last camera aspect seen; LateUpdate compares against it to detect a change.
    /// </summary>
    private float aspectRatio;
    private SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// Time the last hit animation began; it starts at 0, so the first hit after one second is
    /// never blocked.
    /// </summary>
    private float timeAnimationStarted;

    private TutorialBallController ballLastHitBy;

   

    void Start() {
       
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        aspectRatio = MainCamera.aspect;
        AnchorPosition();
        // The hit effect stays hidden at zero scale until the first crossbar hit.
        HitFx.transform.localScale = Vector3.zero;
        GlobalContext.RegisterForSignals(this);
    }


 
    public void SetGoalSkin(string skinName) {
        skeletonAnimation.skeleton.SetSkin(skinName);
        skeletonAnimation.skeleton.SetToSetupPose();
    }

    public void RebuildGoal() {
        // In the "Tutorial" scene this method does nothing.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Tutorial") {
            skeletonAnimation.state.SetAnimation(0, "collapse", false);
            skeletonAnimation.state.AddAnimation(0, "build", false, 0f);
            skeletonAnimation.state.AddAnimation(0, "still", true, 0f);
            // All three queued animations play at 4.5 times normal speed.
            skeletonAnimation.timeScale = 4.5f;

            // The uniform scale is picked between 100 and 130.
            float goalScale = 100f + UnityEngine.Random.Range(0f, 30f);
            transform.DOScale(Vector3.one * goalScale, 0.3f).SetDelay(0.2f);
            GlobalContext.SignalManager.Invoke<GoalCollapse>(this);
        }
}

    [ListenTo(typeof(TutorialBallHitCrossbarSignal), ListenerType.Every)]
    public void OnBallHitCrossbar(TutorialBallController ball) {
        HitFx.transform.position = CrossbarTransform.position;
        HitFx.transform.localScale = Vector3.one;
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.05f);
            seq.Join(
            HitFx.transform.DORotate(Vector3.zero, 0.3f).SetEase(Ease.OutCubic).From()
            );
        // The shrink starts at 0.1 s and lasts 0.2 s, so the effect is gone about 0.3 s after the
        // hit.
        seq.Insert(0.1f, HitFx.transform.DOScale(Vector3.zero, 0.2f));
        // Recording the ball here means a goal hit by the same ball afterwards plays no animation.
        ballLastHitBy = ball;
    }

    [ListenTo(typeof(TutorialBallHitGoalSignal), ListenerType.Every)]
    public void OnBallHitGoal(TutorialBallController ball) {
        
        float kickSpeed = ball.RigidBody2D.velocity.magnitude;
        skeletonAnimation.timeScale = 2f;
        // ballLastHitBy is updated even when the cooldown below then blocks the animation.
        if(ball != ballLastHitBy) {
            ballLastHitBy = ball;
            if(Time.time - timeAnimationStarted > 1f) {
                // Speeds below 10 give hit1, 10 up to 16 give hit2, and 16 or more give hit3. For
                // example, 12 plays hit2.
                if(kickSpeed < 10) {
                    skeletonAnimation.state.SetAnimation(0, "hit1", false);
                    timeAnimationStarted = Time.time;
                }
                else if(kickSpeed < 16) {
                    skeletonAnimation.state.SetAnimation(0, "hit2", false);
                    timeAnimationStarted = Time.time;
                }
                else {
                    skeletonAnimation.state.SetAnimation(0, "hit3", false);
                    timeAnimationStarted = Time.time;
                }
                
            }
        }
    }

   

    void LateUpdate() {
        // This is an exact float comparison, so any change at all triggers re-anchoring.
        if(MainCamera.aspect != aspectRatio ) {
            AnchorPosition();
            aspectRatio = MainCamera.aspect;
        }
    }

    private void AnchorPosition() {
        // The goal keeps its own x and takes the anchor's local y minus 7. An anchor at y 50 puts
        // the goal at 43.
        Vector3 pos = PositionAnchor.localPosition;
        pos.x = transform.localPosition.x;
        pos.y -= 7f;
        transform.localPosition = pos;
    }
}
}
