/*
 * Drives the on-screen footballer. It spawns the ball, turns tap and swipe signals into lift,
 * ground, volley and bicycle kicks, and plays the matching Spine animations and DOTween moves.
 * Handlers registered in Start react to game events: StartGameplay runs the player in with a new
 * ball, BallKickCompleteSignal spawns the next ball, BallResetSignal destroys a ball, and
 * RescaleWorld changes sizes. isActiveBallInPosition gates all kicks; ActivateBall sets it once
 * the ball has slid into place, and WaitToKickBall clears it when a kick fires. LateUpdate re-runs
 * the layout coroutine whenever the camera size changes, which recomputes the swipe limits and
 * also spawns a fresh ball.
 */
namespace CrossbarChallenge
{
    using System.Collections;
    using DG.Tweening;
    using SimpleSignals;
    using Spine.Unity;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class PlayerController : MonoBehaviour
    {
        // how much force to add when tapping and idle
        public float TipForce = 350f;
        public float KickForceScaler = 1.5f;
        // How long to make a swipe
        public float MaxSwipeLength = 340f;
        public float MinDistance = 25;

        public float MinDuration = 0.1f;

        // Min kick speed of ball
        public float MinSpeed = 40f;

        // absolute max speed allowed for a kick
        public float MaxSpeed = 1400f;

        /// <summary>
        /// Ball height, in local units above the spawn point, above which a swipe becomes a bicycle
        /// kick. Heights from 5 up to this value give a volley.
        /// </summary>
        public float DistanceForBicycleKick = 65f;

        public RectTransform PositionAnchor;
        public RectTransform BallPositionAnchor;

        public Camera MainCamera;

        public Image KickFx;

        /// <summary>
        /// ActiveBall is the ball currently in play and Ball is the template cloned by
        /// ActivateBall. Start hides the object first held in ActiveBall and sets the field to
        /// null, so it stays null until the first ActivateBall.
        /// </summary>
        public BallController ActiveBall;
        public BallController Ball;

        public Image PlayerShadowImage;

        private SignalManager signalManager;
        /// <summary>
        /// Local position where new balls are placed, and the zero point for ballHeight in swipes;
        /// AnchorPosition refreshes it from BallPositionAnchor.
        /// </summary>
        private Vector2 startBallPosition;
        private Vector3 startBallScale;

        /// <summary>
        /// Last seen camera aspect and pixel size. They start at 0, so the first LateUpdate always
        /// runs the layout.
        /// </summary>
        private float aspectRatio;
        /// <summary>
        /// Divides swipe length in the speed formula; AnchorPosition sets it, and it is 0 before
        /// then.
        /// </summary>
        private float speedDivisor;
        private float pixelWidth;
        private float pixelHeight;

        private SkeletonAnimation skeletonAnimation;

        /// <summary>
        /// Set while a tap's lift kick is pending, so further taps are ignored until the kick
        /// fires.
        /// </summary>
        private bool isActiveBallInPosition = false;
        private bool isLiftKicking = false;

        private void Start()
        {
            // Registers the ListenTo-tagged handlers below with the signal system.
            GlobalContext.RegisterForSignals(this);

            startBallPosition = BallPositionAnchor.transform.localPosition;
            startBallScale = ActiveBall.transform.localScale;

            skeletonAnimation = this.GetComponent<SkeletonAnimation>();

            KickFx.transform.localScale = Vector3.zero;

            ActiveBall.gameObject.SetActive(false);
            ActiveBall = null;

            // The Tutorial scene always uses skin1; other scenes use the saved skin, falling back
            // to skin1.
            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                skeletonAnimation.skeleton.SetSkin(PlayerPrefs.GetString(GameData.PlayerSkinInUse, "skin1"));
                skeletonAnimation.skeleton.SetToSetupPose();
            }
            else
            {
                skeletonAnimation.skeleton.SetSkin("skin1");
                skeletonAnimation.skeleton.SetToSetupPose();
            }

            // When a WorldMapScreen is present, the run-in waits for the StartGameplay signal
            // instead.
            if (GameObject.FindObjectOfType<WorldMapScreen>() == null)
            {
                RunWithBall(0.4f);
            }
        }

        [ListenTo(typeof(StartGameplay))]
        public void OnStartGameplay()
        {
            RunWithBall(0.4f);
            ActivateBall(0.4f);
        }

        private void RunWithBall (float delay)
        {
            // Check for leftover balls from any previous attempts (eg: if they paused the game and retried)
            GameObject[] playerBalls = GameObject.FindGameObjectsWithTag("ball");
            foreach(GameObject ball in playerBalls)
            {
                Destroy(ball);
            }

            // The player walks at 3x animation speed while sliding in from x -1450 over 1 s. On
            // arrival it switches to idle at 4.5x and enables input through SetInputEnabled(true).
            skeletonAnimation.timeScale = 3f;
            skeletonAnimation.state.SetAnimation(0, "idle3", true);
            skeletonAnimation.state.SetAnimation(0, "walk", true);

            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                skeletonAnimation.skeleton.SetSkin(PlayerPrefs.GetString(GameData.PlayerSkinInUse, "skin1"));
                skeletonAnimation.skeleton.SetToSetupPose();
            }
            else
            {
                skeletonAnimation.skeleton.SetSkin("skin1");
                skeletonAnimation.skeleton.SetToSetupPose();
            }

            // run to ball
            transform.DOLocalMoveX(-1450f, 1f).From().SetDelay(delay).OnComplete(() => 
            {
                skeletonAnimation.timeScale = 4.5f;
                skeletonAnimation.state.SetAnimation(0, "idle3", true);
                GlobalContext.SignalManager.Invoke<SetInputEnabled>(true);
            });

            // The shadow gets the same from-tween, so it travels with the player.
            PlayerShadowImage.transform.DOLocalMoveX(-1450f, 1f).From().SetDelay(delay);
        }

        public void ActivateBall (float delay)
        {
            // Each play ball is a clone of the template, placed under the template's parent and
            // then given the stored scale and start position.
            ActiveBall = Instantiate(Ball, Ball.transform.position, Quaternion.identity).GetComponent<BallController>();

            ActiveBall.transform.SetParent(Ball.transform.parent);
            ActiveBall.transform.localScale = startBallScale;

            // Reset it's position
            ActiveBall.transform.localPosition = startBallPosition;

            ActiveBall.gameObject.SetActive(true);

            ActiveBall.UpdateSkin();

            // Random.value in 0..1 adds 0–270 degrees. For example, 0.5 adds 135, so the ball
            // spins -855 degrees over 0.5 s while sliding in, starting 0.2 s after the given
            // delay.
            float spin = Random.value;
            spin = spin * 270f;
            ActiveBall.transform.DORotate(new Vector3(0, 0, -(720f + spin)), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.OutCubic).SetDelay(delay + 0.2f);

            ActiveBall.transform.DOLocalMoveX(-1450f, 0.5f).From().SetEase(Ease.OutCubic).SetDelay(delay + 0.2f).OnComplete(() =>
            {   
                // Taps and swipes can kick only once this flag is set.
                isActiveBallInPosition = true;
            });
        }

        private void RecycleBall(BallController ball)
        {
            Destroy(ball.gameObject);
        }

        private void LateUpdate()
        {
            // Any change in aspect or pixel size restarts the layout. StopAllCoroutines also
            // cancels any WaitToKickBall kick that is still waiting.
            if (MainCamera.aspect != aspectRatio || pixelWidth != MainCamera.pixelWidth || pixelHeight != MainCamera.pixelHeight)
            {
                StopAllCoroutines();
                StartCoroutine(AnchorPosition());
                // The aspect is stored now, but the pixel size is stored only after the
                // coroutine's one-frame wait.
                aspectRatio = MainCamera.aspect;
            }
        }

        private IEnumerator AnchorPosition()
        {
            // The player keeps its x position and takes the anchor's y minus 7.
            Vector3 pos = PositionAnchor.localPosition;
            pos.x = transform.localPosition.x;
            pos.y = pos.y - 7f;

            transform.localPosition = pos;

            if (ActiveBall != null)
            {
                ActiveBall.ResetBall();
            }

            // Waits one frame before reading the camera and anchor values below.
            yield return 0;

            pixelHeight = MainCamera.pixelHeight;
            pixelWidth = MainCamera.pixelWidth;

            startBallPosition = BallPositionAnchor.transform.localPosition;

            Vector2 screenPoint = MainCamera.WorldToScreenPoint(BallPositionAnchor.transform.position);

            float centerScreen = MainCamera.pixelWidth * 0.5f;
            // The swipe cap is the pixel distance from the ball anchor to the screen centre, e.g.
            // 960 − 400 = 560 on a 1920-pixel-wide screen with the anchor at x 400.
            MaxSwipeLength = centerScreen - screenPoint.x;

            // 21 is the divisor used in the swipe speed formula; MaxSpeed stays the cap on a kick's
            // speed.
            speedDivisor = 21f;

            // At an aspect of 0.5625 the divisor becomes about 11.81, so the same swipe gives a
            // faster kick in portrait.
            if (MainCamera.aspect < 1f)
            {
                // portrait, scale down the divisor
                speedDivisor *= MainCamera.aspect;
            }

            Debug.Log("Pixel Width:" + MainCamera.pixelWidth + " MaxSpeed:" + MaxSpeed + " Aspect Ratio:" + MainCamera.aspect);

            // Every layout pass ends by spawning a new ball 0.2 s later.
            ActivateBall(0.2f);
        }

        [ListenTo(typeof(TapInputSignal))]
        public void OnTapInputSignal()
        {
            // A lift needs the ball in place, the ball not yet kicked, and no lift already
            // pending.
            if(isActiveBallInPosition && ActiveBall.KickType == KickType.None && !isLiftKicking)
            {
                // Play tap animation and disable future tap kicks until anim is over
                isLiftKicking = true;

                skeletonAnimation.state.SetAnimation(0, "kick1", false);
                skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);
                
                Sequence sequence = DOTween.Sequence();

                sequence.AppendInterval(0.2f);
                sequence.AppendCallback(() =>
                {
                    // After 0.2 s the ball is kicked straight up with TipForce. The lift does not
                    // clear isActiveBallInPosition, so a swipe can follow it.
                    ActiveBall.Kick(new Vector2(0, TipForce), KickType.Lift);

                    isLiftKicking = false;
                });

                sequence.AppendInterval(0.3f);
                sequence.AppendCallback(() =>
                {
                    // The pose resets 0.5 s after the tap.
                    skeletonAnimation.Skeleton.SetToSetupPose();
                });

            }
        }

        [ListenTo(typeof(RescaleWorld))]
        public void OnWorldRescale(int countryFanTotal)
        {
            // With countryFanTotal 4, the ball scale is 110 and the player scale 120.08. The ball
            // size applies at the next ActivateBall; the player size applies at once.
            float ballScale = 119.2f - countryFanTotal * 2.3f;
            startBallScale = new Vector3(ballScale, ballScale, 1f);

            float playerScale = 130.08f - countryFanTotal * 2.5f;
            gameObject.transform.localScale = new Vector3(playerScale, playerScale, 1f);
        }

        [ListenTo(typeof(BallResetSignal))]
        public void OnBallReset(BallController ball)
        {
            this.RecycleBall(ball);
        }

        [ListenTo(typeof(BallKickCompleteSignal))]
        public void OnBallKickComplete(BallController ball)
        {
            // The next ball spawns with no delay; the kicked ball is not destroyed here.
            ActivateBall(0.0f);
        }

        [ListenTo(typeof(SwipeInputSignal))]
        public void OnSwipeInputSignal(Vector2 swipe, float time)
        {
            // Height of the ball above its spawn point, in local units.
            float ballHeight = ActiveBall.transform.localPosition.y - startBallPosition.y;

            Debug.Log("Swipe Vector:" + swipe + " magnitude:" + swipe.magnitude + " time:" + time + " ballHeight:" + ballHeight);

            // Only rightward swipes that last longer than MinDuration count, and only while the
            // ball is in position.
            if (time > MinDuration && swipe.x > 0 && isActiveBallInPosition)
            {
                float distance = Mathf.Min(swipe.magnitude, MaxSwipeLength);
                // Example: 300 px in 0.5 s with the divisor 21 gives 300/21/0.5 ≈ 28.6, times 1.2 ≈
                // 34.3, then raised to MinSpeed 40.
                float speed = distance / speedDivisor / time;

                // clamp speed to max speed
                speed = Mathf.Min(speed, MaxSpeed);
                // The cap is applied before this factor, so the final speed can reach 1.2 ×
                // MaxSpeed, which is 1680 with the defaults. The MinSpeed floor that follows
                // guarantees at least 40.
                speed = speed * 1.2f; // multiplier feeling adjust

                Debug.Log("speed:" + speed + " swipe.x=" + swipe.x + " swipe.y=" + swipe.y);

                // Limit min speed:
                speed = Mathf.Max(speed, MinSpeed);

                // After normalising, the swipe gives only the direction, which is then scaled by
                // speed.
                swipe.Normalize();

                // A ground kick also needs KickType None, so a ball already kicked cannot be hit
                // again from the ground.
                if (ballHeight < 5f && ActiveBall.KickType == KickType.None)
                {
                    // The ground kick fires after 0.2 s.
                    skeletonAnimation.state.SetAnimation(0, "kick2", false);
                    skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);

                    // Ball is on ground, do a normal kick
                    Vector2 kickVector = new Vector2(swipe.x * speed, swipe.y * speed);
                    StartCoroutine(WaitToKickBall(kickVector, KickType.Kick, 0.2f));
                }
                else if (ballHeight > DistanceForBicycleKick)
                {
                    // Ball is high in the air, do a Bicycle
                    // get the position before we move him
                    Vector3 backPos = this.transform.localPosition;

                    // This branch does not check KickType, so a high ball can be bicycled after an
                    // earlier kick.
                    skeletonAnimation.state.SetAnimation(0, "kick4", false);
                    skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);

                    // Horizontal power gets an extra 10%, and the kick fires at once.
                    Vector2 kickVector = new Vector2(swipe.x * speed * 1.1f, swipe.y * speed);
                    StartCoroutine(WaitToKickBall(kickVector, KickType.Bicycle, 0.0f));

                    // The skeleton is flipped for the first 0.2 s, and the callback at 0.2 s flips
                    // it back.
                    skeletonAnimation.Skeleton.FlipX = !skeletonAnimation.Skeleton.FlipX;

                    Sequence sequence = DOTween.Sequence();
                    // The player rises toward the ball while turning -60 degrees over 0.2 s, then
                    // returns to backPos while turning back over 0.3 s. For a ballHeight of 80,
                    // the target y is the ball's y minus 40.
                    sequence.Append(transform.DOLocalMoveY(ActiveBall.transform.localPosition.y - ballHeight * 0.5f, 0.2f)
                        .SetEase(Ease.OutQuad));

                    sequence.Join(transform.DORotate(new Vector3(0f, 0f, -60), 0.2f, RotateMode.LocalAxisAdd));

                    sequence.Append(transform.DOLocalMove(backPos, 0.3f)
                        .SetEase(Ease.InQuad));

                    sequence.Join(transform.DORotate(new Vector3(0f, 0f, 60), 0.3f, RotateMode.LocalAxisAdd)
                        .SetEase(Ease.OutQuad));

                    sequence.InsertCallback(0.2f, () =>
                    {
                        skeletonAnimation.Skeleton.FlipX = !skeletonAnimation.Skeleton.FlipX;
                    });

                    sequence.AppendCallback(() => 
                    {   // reset rotation
                        // Any leftover angle from the two rotations is cleared at the end.
                        transform.rotation = Quaternion.identity;
                    });

                    sequence.Play();
                }
                else
                {
                    // ball is in the air but not high enough for a bicycle
                    skeletonAnimation.state.SetAnimation(0, "kick3", false);
                    // Reached for heights from 5 up to DistanceForBicycleKick, and also for a ball
                    // below 5 whose KickType is no longer None.
                    skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);

                    // do a volley
                    ActiveBall.ResetForces();

                    // For example, a speed of 100 on a downward swipe becomes 50 before the
                    // vertical boost.
                    if (swipe.y < 0)
                    {   
                        // Reduce speed on downward volley (it feels better)
                        speed *= 0.5f;
                    }

                    // The volley's vertical part is weighted 1.5x, so a speed of 50 gives a y of
                    // 75 times the normalised swipe y.
                    Vector2 kickVector = new Vector2(swipe.x * speed * 1f, swipe.y * speed * 1.5f);
                    StartCoroutine(WaitToKickBall(kickVector, KickType.Volley, 0.0f));

                    Sequence sequence = DOTween.Sequence();

                    sequence.AppendInterval(0.5f);
                    sequence.AppendCallback(() =>
                    {
                        skeletonAnimation.Skeleton.SetToSetupPose();
                    });
                }
            }
        }

        private IEnumerator WaitToKickBall (Vector2 kickVector, KickType kickType, float delay)
        {
            yield return new WaitForSeconds(delay);

            // Clearing the flag blocks taps and swipes until the next ball finishes sliding in.
            isActiveBallInPosition = false;

            KickFx.transform.localPosition = ActiveBall.transform.localPosition;
            // The flash sits at the ball at full size for 0.1 s, then shrinks to zero over 0.2 s.
            KickFx.transform.localScale = Vector3.one;

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.1f);
            seq.Append(KickFx.transform.DOScale(Vector3.zero, 0.2f));

            ActiveBall.Kick(kickVector, kickType);
        }
    }
}
