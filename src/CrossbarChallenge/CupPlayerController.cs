/*
 * Drives the player character in the cup mini-game: it plays Spine animations, spawns balls and
 * turns tap and swipe signals into kicks on the active ball. Start registers for signals, records
 * the ball anchor's position and the ball's scale, then hides the scene ball and clears the
 * reference; ActivateBall later clones the Ball template using those recorded values. LateUpdate
 * watches the camera size and reruns AnchorPosition, which moves the player, recomputes the swipe
 * limits and spawns a new ball. A tap gives a lift kick; a swipe picks a ground kick, volley or
 * bicycle kick from the ball's height above its start, and WaitToKickBall applies the force and
 * flashes KickFx. isActiveBallInPosition gates both kinds of input between a ball arriving and
 * being kicked.
 */
using System.Collections;
using DG.Tweening;
using SimpleSignals;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class CupPlayerController : MonoBehaviour
    {
        [SerializeField] public RectTransform PositionAnchor;
        [SerializeField] public RectTransform BallPositionAnchor;
        [SerializeField] public Camera MainCamera;

        [SerializeField] public Image KickFx;
        [SerializeField] public CupBallController ActiveBall;
        [SerializeField] public CupBallController Ball;
        [SerializeField] public Image PlayerShadowImage;
        [SerializeField] public float TipForce = 350f;
        [SerializeField] public float KickForceScaler = 1.5f;
        [SerializeField] public float MaxSwipeLength = 340f;
        [SerializeField] public float MinDistance = 25f;
        [SerializeField] public float MinDuration = 0.1f;
        [SerializeField] public float MinSpeed = 40f;
        [SerializeField] public float MaxSpeed = 1400f;
        [SerializeField] public float DistanceForBicycleKick = 65f;

        private SignalManager signalManager;
        private Vector2 startBallPosition;
        private Vector3 startBallScale;
        private float aspectRatio;
        private float speedDivisor;
        private float pixelWidth;
        private float pixelHeight;
        private SkeletonAnimation skeletonAnimation;
        /// <summary>
        /// Set true when a new ball's slide-in tween completes and false in WaitToKickBall when a
        /// kick is applied; both input handlers ignore input while it is false.
        /// </summary>
        private bool isActiveBallInPosition;
        /// <summary>
        /// Stops a second tap from queuing another lift kick during the 0.2 s before the first lift
        /// force is applied.
        /// </summary>
        private bool isLiftKicking;

        private void Start()
        {
            GlobalContext.RegisterForSignals(this);
            startBallPosition = BallPositionAnchor.transform.localPosition;
            // Read before ActiveBall is cleared below, so the inspector must assign it;
            // ActivateBall gives every clone this scale.
            startBallScale = ActiveBall.transform.localScale;
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            KickFx.transform.localScale = Vector3.zero;
            ActiveBall.gameObject.SetActive(false);
            // With ActiveBall null, the null check in AnchorPosition skips ResetBall until
            // ActivateBall has spawned a ball.
            ActiveBall = null;
            skeletonAnimation.skeleton.SetSkin(PlayerPrefs.GetString(GameData.PlayerSkinInUse, "skin1"));
            skeletonAnimation.skeleton.SetToSetupPose();
            // Only when no WorldMapScreen exists does the player run in at start, and without a
            // ball; OnStartCup does both the run-in and the ball.
            if (FindObjectOfType<WorldMapScreen>() == null)
            {
                RunWithBall(0.4f);
            }
        }

        [ListenTo(typeof(StartCup))]
        public void OnStartCup()
        {
            RunWithBall(0.4f);
            ActivateBall(0.4f);
        }

        private void RunWithBall(float delay)
        {
            // Destroys every active object tagged "ball", so a new run begins without leftover
            // balls.
            GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
            foreach (GameObject ball in balls)
            {
                Destroy(ball);
            }

            skeletonAnimation.timeScale = 3f;
            skeletonAnimation.state.SetAnimation(0, "idle3", true);
            // This replaces "idle3" on track 0 straight away, so the walk loop plays at triple
            // speed for the run-in.
            skeletonAnimation.state.SetAnimation(0, "walk", true);
            skeletonAnimation.skeleton.SetSkin(PlayerPrefs.GetString(GameData.PlayerSkinInUse, "skin1"));
            skeletonAnimation.skeleton.SetToSetupPose();
            // From() makes the tween start at local x -1450 and end at the current x, so the
            // player slides in from the left over 1 s after the delay; input is enabled only when
            // the slide finishes.
            transform.DOLocalMoveX(-1450f, 1f)
                .From()
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    skeletonAnimation.timeScale = 4.5f;
                    skeletonAnimation.state.SetAnimation(0, "idle3", true);
                    GlobalContext.SignalManager.Invoke<SetInputEnabled>(true);

                });

            // The shadow gets the same tween so it stays under the player.
            PlayerShadowImage.transform.DOLocalMoveX(-1450f, 1f)
                .From()
                .SetDelay(delay);
        }

        public void ActivateBall(float delay)
        {
            // Clones the Ball template under the same parent and resets it to the position and
            // scale recorded in Start or by AnchorPosition.
            ActiveBall = Instantiate(Ball, Ball.transform.position, Quaternion.identity).GetComponent<CupBallController>();
            ActiveBall.transform.SetParent(Ball.transform.parent);
            ActiveBall.transform.localScale = startBallScale;
            ActiveBall.transform.localPosition = startBallPosition;
            ActiveBall.gameObject.SetActive(true);
            ActiveBall.UpdateSkin();
            // Random.value lies between 0 and 1, so the ball turns 720 to 990 degrees clockwise as
            // it rolls in; for example, 0.5 gives -855.
            var spin = UnityEngine.Random.value;
            spin *= 270f;
            ActiveBall.transform
                .DORotate(new Vector3(0f, 0f, -(720f + spin)), 0.5f, RotateMode.FastBeyond360)
                .SetEase(Ease.OutCubic)
                .SetDelay(delay + .2f);
            // The ball slides in from x -1450, 0.2 s after the given delay, and it can be kicked
            // only once this tween completes.
            ActiveBall.transform.DOLocalMoveX(-1450, 0.5f)
                .From()
                .SetEase(Ease.OutCubic)
                .SetDelay(delay + .2f)
                .OnComplete(() =>
                {
                    isActiveBallInPosition = true;
                });
        }
        private void RecycleBall(CupBallController ball)
        {
            Destroy(ball.gameObject);
        }

        private void LateUpdate()
        {
            // The cached sizes start at zero, so this also fires on the first frame; after that it
            // fires whenever the camera's aspect or pixel size changes.
            if ((MainCamera.aspect != aspectRatio || pixelWidth != MainCamera.pixelWidth ||
                 pixelHeight != MainCamera.pixelHeight))
            {
                // Cancels an earlier AnchorPosition that is still waiting for its frame, so only
                // the latest layout is applied.
                StopAllCoroutines();
                StartCoroutine(AnchorPosition());
                aspectRatio = MainCamera.aspect;
            }
        }

        private IEnumerator AnchorPosition()
        {
            // The y comes from PositionAnchor, lowered by 7, while the player keeps its own x.
            Vector3 pos = PositionAnchor.localPosition;
            pos.x = transform.localPosition.x;
            pos.y -= 7;
            transform.localPosition = pos;
            if (ActiveBall != null)
            {
                ActiveBall.ResetBall();
            }

            yield return 0;
            // The pixel sizes are cached only after the one-frame wait, and the ball anchor is
            // read again at that point.
            pixelHeight = MainCamera.pixelHeight;
            pixelWidth = MainCamera.pixelWidth;
            startBallPosition = BallPositionAnchor.transform.localPosition;
            Vector2 screenPoint = MainCamera.WorldToScreenPoint(BallPositionAnchor.transform.position);
            float centerScreen = MainCamera.pixelWidth * 0.5f;
            // Replaces the serialized value with the pixel distance from the ball anchor to the
            // screen centre; for example, a 1080-wide screen with the anchor at x 200 gives 540 -
            // 200 = 340.
            MaxSwipeLength = centerScreen - screenPoint.x;
            // The swipe speed divisor; MaxSpeed stays the cap on a kick's speed. On portrait
            // screens it is scaled down, for example 21 * 0.5625 ≈ 11.8 at 9:16.
            speedDivisor = 21f;
            if (MainCamera.aspect < 1f)
            {
                speedDivisor *= MainCamera.aspect;
            }

            Debug.Log("Pixel Width:" + MainCamera.pixelWidth + " MaxSpeed:" + MaxSpeed +
                      " Aspect Ratio:" + MainCamera.aspect);
            // A fresh ball is spawned after every layout change; the earlier ball was reset above,
            // not destroyed.
            ActivateBall(0.2f);
           
        }

        [ListenTo(typeof(CupTapInputSignal))]
        public void OnTapInputSignal()
        {
            // A lift needs a ball that has arrived, has no kick in progress (KickType None), and
            // no lift already pending.
            if (isActiveBallInPosition && ActiveBall.KickType == KickType.None && !isLiftKicking)
            {
                isLiftKicking = true;
                skeletonAnimation.state.SetAnimation(0, "kick1", false);
                skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);
                Sequence s = DOTween.Sequence();
                s.AppendInterval(0.2f);
                s.AppendCallback(() =>
                {
                    // A straight-up force of TipForce is applied 0.2 s after the kick animation
                    // starts, and the pose is reset 0.3 s after that.
                    ActiveBall.Kick(new Vector2(0, TipForce), KickType.Lift);
                    isLiftKicking = false;
                });
                s.AppendInterval(0.3f);
                s.AppendCallback(() =>
                {
                    skeletonAnimation.Skeleton.SetToSetupPose();
                });
            }
        }

        [ListenTo(typeof(CupBallResetSignal))]
        public void OnBallReset(CupBallController ball)
        {
            RecycleBall(ball);
        }

        [ListenTo(typeof(CupBallKickCompleteSignal))]
        public void OnBallKickComplete(CupBallController ball)
        {
            // The next ball spawns as soon as a kick completes; the old ball is destroyed only
            // when the reset signal arrives.
            ActivateBall(0f);
        }

        [ListenTo(typeof(CupSwipeInputSignal))]
        public void OnSwipeInputSignal(Vector2 swipe, float time)
        {
            // This is how far the ball has risen above its resting anchor, and it decides which
            // kick is used below.
            float ballHeight = ActiveBall.transform.localPosition.y - startBallPosition.y;
            Debug.Log("Swipe Vector:" + swipe + " magnitude:" + swipe.magnitude + " time:" + time + " ballHeight:" +
                      ballHeight);
            // Only forward swipes (positive x) lasting longer than MinDuration, made while a ball
            // is in place, produce a kick.
            if (time > MinDuration && swipe.x > 0 
                                   && isActiveBallInPosition
               )
            {
                float distance = Mathf.Min(swipe.magnitude, MaxSwipeLength);

                // The clamped swipe length is divided by speedDivisor and by the duration. For
                // example, 340 / 21 / 0.2 ≈ 81, which after the 1.2 boost becomes about 97.
                // MinSpeed is applied last, so slow swipes still get at least 40.
                float speed = distance / speedDivisor / time;
                // MaxSpeed caps the speed before the 1.2 boost, so the final speed can reach 1.2 ×
                // MaxSpeed.
                speed = Mathf.Min(speed, MaxSpeed);
                speed *= 1.2f; // to allow harsher swipes a bit more of the max range
                Debug.Log("speed:" + speed + " swipe.x=" + swipe.x + " swipe.y=" + swipe.y);
                speed = Mathf.Max(speed, MinSpeed);
                // Only the swipe's direction is kept; the force's size comes from speed.
                swipe.Normalize();

                // A ball near rest (under 5 units up) with no kick in progress gets a ground kick
                // after a 0.2 s windup.
                if (ballHeight < 5 && ActiveBall.KickType == KickType.None)
                {
                    skeletonAnimation.state.SetAnimation(0, "kick2", false);
                    skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);

                    Vector2 force2Add = new Vector2(swipe.x * speed, swipe.y * speed);
                    StartCoroutine(WaitToKickBall(force2Add, KickType.Kick, 0.2f));
                }

                else if (ballHeight > DistanceForBicycleKick)
                {
                    Vector3 position = transform.localPosition;
                    skeletonAnimation.state.SetAnimation(0, "kick4", false);
                    skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);

                    Vector2 force2Add = new Vector2(swipe.x * speed * 1.1f, swipe.y * speed);
                    StartCoroutine(WaitToKickBall(force2Add, KickType.Bicycle, 0f));
                    skeletonAnimation.Skeleton.FlipX = !skeletonAnimation.Skeleton.FlipX;
                    Sequence s = DOTween.Sequence();
                    // The player jumps to local y (ball y + rest y) / 2, halfway between the ball
                    // and its anchor, while turning -60 degrees. It then returns to the saved
                    // position over 0.3 s and turns +60; the flip is undone at 0.2 s and the
                    // rotation reset at the end.
                    s.Append(transform.DOLocalMoveY(ActiveBall.transform.localPosition.y - ballHeight * 0.5f, 0.2f)
                        .SetEase(Ease.OutQuad));
                    s.Join(transform.DORotate(new Vector3(0, 0, -60f), 0.2f, RotateMode.FastBeyond360));
                    s.Append(transform.DOLocalMove(position, 0.3f).SetEase(Ease.InQuad));
                    s.Join(transform.DORotate(new Vector3(0, 0, 60), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad));
                    s.InsertCallback(0.2f, () => { skeletonAnimation.Skeleton.FlipX = !skeletonAnimation.Skeleton.FlipX; });
                    s.AppendCallback(() => { transform.rotation = Quaternion.identity; });
                    s.Play();
                }
                else
                {
                    // Covers balls between 5 units and DistanceForBicycleKick, as well as low
                    // balls that already have a kick in progress.
                    skeletonAnimation.state.SetAnimation(0, "kick3", false);
                    skeletonAnimation.state.AddAnimation(0, "idle3", true, 0f);

                    // The ball's current forces are cleared so the volley replaces its motion.
                    ActiveBall.ResetForces();
                    // A downward volley uses half the speed, and its vertical part is then scaled
                    // by 1.5; for example, speed 100 with direction (0.8, -0.6) gives (40, -45).
                    if (swipe.y < 0)
                    {
                        speed = speed * 0.5f;
                    }

                    Vector2 force2Add = new Vector2(swipe.x * speed * 1f, swipe.y * speed * 1.5f);
                    StartCoroutine(WaitToKickBall(force2Add, KickType.Volley, 0f));
                    Sequence s = DOTween.Sequence();
                    s.AppendInterval(.5f);
                    s.AppendCallback(() => { skeletonAnimation.Skeleton.SetToSetupPose(); });
                }
            }
        }

        IEnumerator WaitToKickBall(Vector2 kickVector, KickType kickType, float delay)
        {
            yield return new WaitForSeconds(delay);
            isActiveBallInPosition = false;
            // KickFx appears at full scale over the ball, holds for 0.1 s and then shrinks to zero
            // over 0.2 s.
            KickFx.transform.localPosition = ActiveBall.transform.localPosition;
            KickFx.transform.localScale = Vector3.one;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.1f);
            seq.Append(KickFx.transform.DOScale(Vector3.zero, 0.2f));
            ActiveBall.Kick(kickVector, kickType);
        }
    }
}
