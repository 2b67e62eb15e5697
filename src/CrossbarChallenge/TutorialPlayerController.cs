/*
 * Runs the tutorial player in from off-screen and rolls in balls cloned from the Ball template. It
 * turns tap and swipe signals into kicks. A tap lifts the ball straight up. A swipe picks a ground
 * kick, bicycle kick or volley from how high the ball sits above its start point.
 * isActiveBallInPosition gates every swipe kick and tap lift. It turns true when a ball's roll-in
 * tween ends and false when WaitToKickBall fires. A reset signal destroys a ball and a
 * kick-complete signal spawns the next one. Screen size changes re-anchor the player and recompute
 * MaxSwipeLength and speedDivisor before spawning a ball.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

using SimpleSignals;
using DG.Tweening;


using UnityEngine.UI;

namespace CrossbarChallenge {

public class TutorialPlayerController : MonoBehaviour
{
  
    public float TipForce = 350;
    public float KickForceScaler = 1.5f;
    /// <summary>
    /// AnchorPosition overwrites this, so the inspector value holds only until then.
    /// </summary>
    public float MaxSwipeLength = 340f; 
    public float MinDistance = 25f; 
    public float MinDuration = 0.1f; 
    public float MinSpeed = 40f; 
    public float MaxSpeed = 1400f;
    /// <summary>
    /// Ball height above its start position beyond which a swipe becomes a bicycle kick.
    /// </summary>
    public float DistanceForBicycleKick =65f;
    public RectTransform PositionAnchor;
    public RectTransform BallPositionAnchor;
    public Camera MainCamera;
    public Image KickFx;
    private SignalManager signalManager;

    private Vector2 startBallPosition;
    private Vector3 startBallScale;

    private float aspectRatio;
    /// <summary>
    /// Set only in AnchorPosition, after its one-frame wait.
    /// </summary>
    private float speedDivisor;
    private float pixelWidth;
    private float pixelHeight;
    private SkeletonAnimation skeletonAnimation;
    private bool isActiveBallInPosition;
    /// <summary>
    /// Blocks a second tap until the pending lift kick has been applied.
    /// </summary>
    private bool isLiftKicking;
    public TutorialBallController ActiveBall;
    public TutorialBallController Ball;
    public Image PlayerShadowImage;


    void Start() {
        GlobalContext.RegisterForSignals(this);
        startBallPosition = BallPositionAnchor.transform.localPosition;
        // The scale is read from the scene's ball before that ball is hidden and cleared; later
        // balls are copies of Ball.
        startBallScale = ActiveBall.transform.localScale;
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        KickFx.transform.localScale = Vector3.zero;
        ActiveBall.gameObject.SetActive(false);
        ActiveBall = null;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Tutorial")
        {
            skeletonAnimation.skeleton.SetSkin(PlayerPrefs.GetString(GameData.PlayerSkinInUse, "skin1"));
            skeletonAnimation.skeleton.SetToSetupPose();
        }
        else {
            skeletonAnimation.skeleton.SetSkin("skin1");
            skeletonAnimation.skeleton.SetToSetupPose();
        }
        // The player runs in here only when no WorldMapScreen exists.
        if(FindObjectOfType<WorldMapScreen>() == null)
            RunWithBall(0.4f);
    }

    [ListenTo(typeof(StartTutorial), ListenerType.Every)]
    public void OnStartTutorial() {
        RunWithBall(0.4f);
        // The ball's tweens wait 0.2 s longer than the player's run-in.
        ActivateBall(0.4f);
    }

    private void RunWithBall(float delay) {
        // Every object tagged "ball" is destroyed before the run-in.
        var objs = GameObject.FindGameObjectsWithTag("ball");
        foreach(var obj in objs) {
            Destroy(obj);
        }
        skeletonAnimation.timeScale = 3f;
        skeletonAnimation.state.SetAnimation(0, "idle3", true);
        // This replaces idle3 on track 0 at once, so walk is what plays.
        skeletonAnimation.state.SetAnimation(0, "walk", true);
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Tutorial")
        {
            skeletonAnimation.skeleton.SetSkin(PlayerPrefs.GetString(GameData.PlayerSkinInUse, "skin1"));
            skeletonAnimation.skeleton.SetToSetupPose();
        }
        else {
            skeletonAnimation.skeleton.SetSkin("skin1");
            skeletonAnimation.skeleton.SetToSetupPose();
        }
            
        // From() moves the player from x -1450 to its current x. When the move ends, the player
        // idles and input is enabled.
        transform.DOLocalMoveX(-1450, 1f).From().SetDelay(delay).OnComplete(() => {
            skeletonAnimation.timeScale = 4.5f;
            skeletonAnimation.state.SetAnimation(0, "idle3", true);
            GlobalContext.SignalManager.Invoke<SetInputEnabled>(true);
        });
        // The shadow gets the same tween so it stays under the player.
        PlayerShadowImage.transform.DOLocalMoveX(-1450, 1f).From().SetDelay(delay);
    }

    public void ActivateBall(float delay) {
        ActiveBall = Instantiate(Ball, Ball.transform.position, Quaternion.identity).GetComponent<TutorialBallController>();
        ActiveBall.transform.SetParent(Ball.transform.parent);
        ActiveBall.transform.localScale = startBallScale;
        ActiveBall.transform.localPosition = startBallPosition;
        ActiveBall.gameObject.SetActive(true);
        // The ball spins between 720 and 990 degrees clockwise; a random value of 0.5 gives 855.
        float addAngle = UnityEngine.Random.value;
        addAngle *= 270;
        ActiveBall.transform.DORotate(new Vector3(0,0, -(720 + addAngle)), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic).SetDelay(delay+0.2f);
        ActiveBall.transform.DOLocalMoveX(-1450, 0.5f).From().SetEase(Ease.OutCubic).SetDelay(delay + 0.2f).OnComplete(() => {
            isActiveBallInPosition = true;
        });
    }
    
    private void RecycleBall(TutorialBallController ball) {    
      
        Destroy(ball.gameObject);
    }

    void LateUpdate() {
        // StopAllCoroutines also cancels any pending WaitToKickBall on this component.
        if(MainCamera.aspect != aspectRatio || pixelWidth != MainCamera.pixelWidth || pixelHeight != MainCamera.pixelHeight) {
            StopAllCoroutines();
            StartCoroutine(AnchorPosition());
            aspectRatio = MainCamera.aspect;
        }
    }

    IEnumerator AnchorPosition() {
        Vector3 pos = PositionAnchor.localPosition;
        pos.x = transform.localPosition.x;
        pos.y -= 7f;
        transform.localPosition = pos;
        if(ActiveBall != null)
            ActiveBall.ResetBall();
        // Everything below runs one frame later.
        yield return 0;
        pixelHeight = MainCamera.pixelHeight;
        pixelWidth = MainCamera.pixelWidth;

        startBallPosition = BallPositionAnchor.transform.localPosition;
        Vector2 screenPoint = MainCamera.WorldToScreenPoint(BallPositionAnchor.transform.position);
        float centerScreen = MainCamera.pixelWidth * 0.5f;
        // The swipe cap is the pixel distance from the ball anchor to screen center. A 1080 px
        // wide screen with the anchor at x 200 gives 340.
        MaxSwipeLength = centerScreen - screenPoint.x;
        speedDivisor = 21f;
        // On portrait screens, where aspect is below 1, the divisor is scaled down by the aspect. At
        // aspect 0.5 it drops from 21 to 10.5.
        if(MainCamera.aspect < 1f) {
            speedDivisor *= MainCamera.aspect;
        }
        
        
        Debug.Log("Pixel Width:" + MainCamera.pixelWidth+" MaxSpeed:"+MaxSpeed+" Aspect Ratio:"+MainCamera.aspect);
        // Each re-anchor spawns a fresh ball.
        ActivateBall(0.2f);
    }

    [ListenTo(typeof(TutorialTapInputSignal), ListenerType.Every)]
    public void OnTapInputSignal() {
        if(isActiveBallInPosition && ActiveBall.KickType == KickType.None && isLiftKicking==false)  {
            isLiftKicking = true;
            skeletonAnimation.state.SetAnimation(0, "kick1", false);
            skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);
            var seqKick = DOTween.Sequence();
            seqKick.AppendInterval(0.2f);
            seqKick.AppendCallback(() => {
                // After 0.2 s the ball is kicked straight up with TipForce; the pose resets 0.3 s
                // later.
                ActiveBall.Kick(new Vector2(0, TipForce), KickType.Lift);
                isLiftKicking = false;
            });
            seqKick.AppendInterval( 0.3f );
            seqKick.AppendCallback(() => {
                skeletonAnimation.Skeleton.SetToSetupPose();
            });

           
        }
    }

    [ListenTo(typeof(TutorialBallResetSignal), ListenerType.Every)]
    public void OnBallReset(TutorialBallController ball) {
        RecycleBall(ball);
    }

    [ListenTo(typeof(TutorialBallKickCompleteSignal), ListenerType.Every)]
    public void OnBallKickComplete(TutorialBallController ball) {
        // The new ball has no extra delay, but its roll-in tweens still wait 0.2 s.
        ActivateBall(0f);
    }

    [ListenTo(typeof(TutorialSwipeInputSignal), ListenerType.Every)]
    public void OnSwipeInputSignal(Vector2 swipe, float time) {
        // Height is measured in local units from the ball's start position.
        float height = ActiveBall.transform.localPosition.y - startBallPosition.y;
        Debug.Log("Swipe Vector:" + swipe + " magnitude:"+ swipe.magnitude + " time:" + time+ " ballHeight:"+ height);

        
      
        
        // A swipe counts only if it lasts longer than MinDuration, moves rightward and the ball is
        // ready.
        if(time > MinDuration && swipe.x > 0 && isActiveBallInPosition) {
           
            float speed = Mathf.Min(swipe.magnitude, MaxSwipeLength);
            speed = Mathf.Min(speed / speedDivisor / time, MaxSpeed);
            speed *= 1.2f;
            // The swipe is capped at MaxSwipeLength, divided by speedDivisor and the swipe time, then
            // capped at MaxSpeed and raised by 20%. With the divisor 21, a 210 px swipe over 0.5 s
            // gives 210/21/0.5 = 20, which becomes 24.
            Debug.Log("speed:" + speed+" swipe.x="+swipe.x + " swipe.y=" + swipe.y);
            
            // IF SPEED IS BELOW CLAMP IT
            speed = Mathf.Max(speed, MinSpeed);

            // Only the direction is kept; speed supplies the magnitude.
            swipe.Normalize();

            
           
            // The 0.2 s delay lets the kick2 animation reach contact before force is applied.
            if(height < 5f && ActiveBall.KickType == KickType.None){// Default Kick
                skeletonAnimation.state.SetAnimation(0, "kick2", false);
                skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);
                Vector2 force = new Vector2(swipe.x * speed, swipe.y * speed);
                StartCoroutine(WaitToKickBall(force, KickType.Kick, 0.2f));
            }
            else if(height > DistanceForBicycleKick) {// Bicycle Kick
                var myPos = transform.localPosition;
                skeletonAnimation.state.SetAnimation(0, "kick4", false);
                skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);
                Vector2 force = new Vector2(swipe.x * speed * 1.1f, swipe.y * speed);
                StartCoroutine(WaitToKickBall(force, KickType.Bicycle, 0f));
                // The skeleton is flipped for the first 0.2 s of the jump and flipped back by the
                // callback below.
                skeletonAnimation.Skeleton.FlipX = !skeletonAnimation.Skeleton.FlipX;
                Sequence seqJump = DOTween.Sequence();
                // The player rises to the ball's y minus half its height, which is midway between
                // the start height and the ball.
                seqJump.Append(transform.DOLocalMoveY(ActiveBall.transform.localPosition.y-height*0.5f, 0.2f).SetEase(Ease.OutQuad));
                // The player tilts -60 degrees going up and +60 coming down; the final callback
                // then sets rotation to identity.
                seqJump.Join(transform.DORotate(new Vector3(0, 0, -60), 0.2f, RotateMode.LocalAxisAdd));
                seqJump.Append(transform.DOLocalMove(myPos, 0.3f).SetEase(Ease.InQuad));
                seqJump.Join(transform.DORotate(new Vector3(0, 0, 60), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad));
                seqJump.InsertCallback(0.2f, () => {
                    skeletonAnimation.Skeleton.FlipX = !skeletonAnimation.Skeleton.FlipX;
                });
                seqJump.AppendCallback(() => {
                    transform.rotation = Quaternion.identity;
                });
                seqJump.Play();
            }
            else { //Volley
                skeletonAnimation.state.SetAnimation(0, "kick3", false);
                skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);
                ActiveBall.ResetForces();
                // Downward volleys use half the speed.
                if(swipe.y < 0)
                    speed = speed * 0.5f;
                // The vertical component is boosted 1.5 times. Speed 40 with direction (0.8, 0.6)
                // gives (32, 36).
                Vector2 force = new Vector2(swipe.x * speed * 1f, swipe.y * speed * 1.5f);
                StartCoroutine(WaitToKickBall(force, KickType.Volley, 0f));

                var seq = DOTween.Sequence();
                seq.AppendInterval( 0.5f );
                seq.AppendCallback(() => {
                    skeletonAnimation.Skeleton.SetToSetupPose();

                });
            }


        }

    }

    /// <summary>
    /// After the delay, the ball is marked not ready and the kick effect flashes at the ball,
    /// shrinking after 0.1 s over 0.2 s. Then the kick is applied.
    /// </summary>
    IEnumerator WaitToKickBall(Vector2 kickVector, KickType kickType, float delay) {
        yield return new WaitForSeconds(delay);
        isActiveBallInPosition = false;
        KickFx.transform.localPosition = ActiveBall.transform.localPosition;
        KickFx.transform.localScale = Vector3.one;
        var seq = DOTween.Sequence();
        seq.AppendInterval( 0.1f );
        seq.Append( KickFx.transform.DOScale( Vector3.zero , 0.2f ) );
        ActiveBall.Kick(kickVector, kickType);
    }

  
}
}
