/*
 * Reacts to each FanCheerSignal by briefly swapping the fan's sprite. When the streak is above
 * one, it also makes the fan jump. Start registers for signals and records the resting anchored
 * position that every jump settles back to. ShowSprite shows a cheer sprite for half a second,
 * then restores the default.
 */
using System.Collections;
using DG.Tweening;
using SimpleSignals;
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class FanController : MonoBehaviour
    {
        #region Fan

        /// <summary>
        /// Captured once in Start, so a jump cut short by DOKill(true) still lands on the same
        /// baseline rather than drifting.
        /// </summary>
        private Vector2 anchoredPosition;
        
        #endregion 

        [Header("Fan")]
        public Image Image;
        public Sprite DefaultSprite;
        public Sprite Cheer1Sprite;
        public Sprite Cheer2Sprite;

        #region Lifecycle

        private void Start()
        {
            GlobalContext.RegisterForSignals(this);

            anchoredPosition = transform.GetComponent<RectTransform>().anchoredPosition;
        }

        #endregion

        #region Signals

        [ListenTo(typeof(FanCheerSignal), ListenerType.Every)]
        public void OnFanCheer(int streakCount)
        {
            // A streak of 0 or 1 only shows Cheer1. A streak of 2 or more shows Cheer2 and also
            // jumps.
            if (streakCount > 1)
            {
                StartCoroutine(ShowSprite(Cheer2Sprite));
            
                int addedJumpPower = Random.Range(5, 30);
                
                // A jump still running is finished first; From() then starts 5 to 29 units above
                // the resting position and eases back down, so the fan drops into place.
                GetComponent<RectTransform>().DOKill(true);
                GetComponent<RectTransform>().DOAnchorPosY(anchoredPosition.y + addedJumpPower, 0.35f).SetEase(Ease.InCubic)
                    .From();
            }
            else
            {
                StartCoroutine(ShowSprite(Cheer1Sprite));
            }
        }

  
        #endregion

        #region Private Methods

        private IEnumerator ShowSprite(Sprite sprite)
        {
            Image.sprite = sprite;
            // Earlier coroutines keep running. For example, if two cheers arrive 0.2 s apart, the
            // first one restores DefaultSprite only 0.3 s after the second.
            yield return new WaitForSeconds(0.5f);
            Image.sprite = DefaultSprite;
        }

        #endregion
    }
}
