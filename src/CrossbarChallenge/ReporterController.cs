/*
 * Slides a reporter speech panel up to anchored y 0 to show a message, and back down to -400 to
 * hide it, using DOTween. speeking marks a timed message on screen; a second TimedMessage while it
 * is set is queued for later instead of replacing the text.
 */
namespace CrossbarChallenge
{
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ReporterController : MonoBehaviour
    {
        public TextMeshProUGUI speech;
        /// <summary>
        /// TimedMessage sets it, and ShowMessage's hide tween clears it on completion. The delayed
        /// and long variants never change it.
        /// </summary>
        private bool speeking = false;

        /// <summary>
        /// display reporter text
        /// </summary>
        private void ShowMessage(string report, float fontSize)
        {
            speech.text = report;
            speech.fontSize = fontSize;
            // The panel rises over 0.5 s and starts falling 3 s later; snapping rounds positions
            // to whole values.
            gameObject.GetComponent<Image>().rectTransform.DOAnchorPosY(0, 0.5f, true);
            gameObject.GetComponent<Image>().rectTransform
                .DOAnchorPosY(-400, 0.5f, true)
                .SetDelay(3)
                .OnComplete(() =>
                {
                    speeking = false;
                });
        }

        // display a timed message
        public void TimedMessage(string report, float fontSize)
        {
            if (speeking == false)
            {
                ShowMessage(report, fontSize);
                speeking = true;
            }
            else
            {   // delay the show message
                // The queued message rises 4 s later, after the current message's 3.5 s show. Its
                // text is applied only when that tween starts.
                TimedMessage(report, fontSize, 4);
            }
        }

        /// <summary>
        /// show a delayed reporter message for a timed show
        /// </summary>
        public void TimedMessage(string report, float fontSize, float delay)
        {
            gameObject.GetComponent<Image>().rectTransform.DOAnchorPosY(0, 0.5f, true).SetDelay(delay).OnStart(() =>
            {
                speech.text = report;
                speech.fontSize = fontSize;
            });
            gameObject.GetComponent<Image>().rectTransform.DOAnchorPosY(-400, 0.5f, true).SetDelay(delay + 3);
        }
        /// <summary>
        /// show a report that stays on screen
        /// </summary>
        public void LongMessage(string report, float fontSize)
        {
            speech.text = report;
            speech.fontSize = fontSize;
            // There is no hide tween, so the panel stays up until HideReporter or another message
            // moves it.
            gameObject.GetComponent<Image>().rectTransform.DOAnchorPosY(0, 0.5f, true);

        }
        /// <summary>
        /// hide the reporter in the level loading
        /// </summary>
        public void HideReporter()
        {
            // Moves the panel down instantly, with no tween, and keeps its x.
            gameObject.GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(
                gameObject.GetComponent<Image>().rectTransform.anchoredPosition.x,
                -400);
        }
    }
}
