/*
 * Plays a short exclamation when a ball, tutorial ball or cup ball hits the crossbar. A random
 * sprite slides in from the right while fading in, holds briefly, then slides out to the left
 * while fading out. Start caches the Image and registers with GlobalContext so the three ListenTo
 * handlers receive their signals. Each handler runs the same tween sequence.
 */
using DG.Tweening;
using SimpleSignals;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class ExclamationController : MonoBehaviour
    {
        [Header("Exclamations")]
        private Image image;
        /// <summary>
        /// Must hold at least one sprite: Random.Range(0, 0) returns 0, and indexing an empty array
        /// throws.
        /// </summary>
        public Sprite[] exclamations;
        #region Lifecycle

        private void Start()
        {
            image = GetComponent<Image>();

            // Registration comes after caching the Image, so any handler that runs already has it.
            GlobalContext.RegisterForSignals(this); 
        }

        #endregion

        #region Signals
        [ListenTo(typeof(BallHitCrossbarSignal), ListenerType.Every)]
        public void OnBallHitCrossbarSignal(BallController ball)
        {
            image.sprite = exclamations[UnityEngine.Random.Range(0, exclamations.Length)];
            // Stops the last hit's tweens and resets the start to x=140 so a second hit
            // mid-animation restarts the slide instead of continuing from wherever it was.
            image.DOKill();
            image.rectTransform.DOKill();
            image.rectTransform.anchoredPosition = new Vector2(140, image.rectTransform.anchoredPosition.y);
            // Both in-tweens run from t=0 to t=0.3 s, ending at x=0; the snapping flag rounds
            // positions to whole units.
            image.DOFade(1, 0.3f);
            image.rectTransform.DOAnchorPosX(0, 0.3f, true);

            // Delays count from this call, so the out-tweens run from t=0.5 s to t=0.8 s, ending
            // at x=-140. The exclamation rests at x=0 for 0.2 s.
            image.DOFade(0, 0.3f).SetDelay(0.5f);
            image.rectTransform.DOAnchorPosX(-140, 0.3f, true).SetDelay(0.5f);
        }

        /// <summary>
        /// Overload for tutorial balls. It shares the method name and differs only by parameter
        /// type, and it plays the same animation.
        /// </summary>
        [ListenTo(typeof(TutorialBallHitCrossbarSignal), ListenerType.Every)]
        public void OnBallHitCrossbarSignal(TutorialBallController ball)
        {
            image.sprite = exclamations[UnityEngine.Random.Range(0, exclamations.Length)];
            image.DOKill();
            image.rectTransform.DOKill();
            image.rectTransform.anchoredPosition = new Vector2(140, image.rectTransform.anchoredPosition.y);
            image.DOFade(1, 0.3f);
            image.rectTransform.DOAnchorPosX(0, 0.3f, true);

            image.DOFade(0, 0.3f).SetDelay(0.5f);
            image.rectTransform.DOAnchorPosX(-140, 0.3f, true).SetDelay(0.5f);
        }

        /// <summary>
        /// Overload for cup balls, with the same animation as the others.
        /// </summary>
        [ListenTo(typeof(CupBallHitCrossbarSignal), ListenerType.Every)]
        public void OnBallHitCrossbarSignal(CupBallController ball)
        {
            image.sprite = exclamations[UnityEngine.Random.Range(0, exclamations.Length)];
            image.DOKill();
            image.rectTransform.DOKill();
            image.rectTransform.anchoredPosition = new Vector2(140, image.rectTransform.anchoredPosition.y);
            image.DOFade(1, 0.3f);
            image.rectTransform.DOAnchorPosX(0, 0.3f, true);

            image.DOFade(0, 0.3f).SetDelay(0.5f);
            image.rectTransform.DOAnchorPosX(-140, 0.3f, true).SetDelay(0.5f);
        }

        #endregion
    }
}
