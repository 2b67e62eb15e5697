/*
 * Drifts a UI cloud toward target.x at a random speed while keeping its height. Start and
 * ResetCloud place it at a random on-screen spot. Update calls RebuildCloud once the target is
 * reached, which respawns the cloud at x 1800, so it loops.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class CloudController: MonoBehaviour
    {
        public Sprite[] cloudImages;
        public Vector2 target;
        private Image image;
        private RectTransform rectTransform;
        private float speed = 10;

        void Start()
        {
            image = gameObject.GetComponent<Image>();
            // Integer Random.Range excludes its maximum, so only cloudImages[0] or [1] is picked.
            image.sprite = cloudImages[Random.Range(0, 2)];
            rectTransform = gameObject.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(Random.Range(500f, 1000f), Random.Range(90f, 180f));
            rectTransform.anchoredPosition = new Vector2(Random.Range(-1300f, 1300f), Random.Range(620f, 350f));
            speed = Random.Range(12f, 7f);
        }

        void Update()
        {
            float step = speed * Time.deltaTime;

            // MoveTowards stops exactly on target.x, so the check below fires. For example, speed
            // 10 at 0.02 s per frame moves 0.2 units.
            rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition,
                new Vector2(target.x, rectTransform.anchoredPosition.y), step);

            if (rectTransform.anchoredPosition.x <= target.x)
            {
                RebuildCloud();
            }

        }
        void RebuildCloud()
        {
            image.sprite = cloudImages[Random.Range(0, 2)];
            rectTransform.sizeDelta = new Vector2(Random.Range(500f, 1000f), Random.Range(90f, 180f));
            rectTransform.anchoredPosition = new Vector2(1800, Random.Range(620f, 350f));
            speed = Random.Range(15f, 8f);
        }

        /// <summary>
        /// Unlike RebuildCloud, this scatters the cloud on screen; it needs Start to have cached
        /// image and rectTransform.
        /// </summary>
        public void ResetCloud()
        {
            image.sprite = cloudImages[Random.Range(0, 2)];
            rectTransform.sizeDelta = new Vector2(Random.Range(500f, 1000f), Random.Range(90f, 180f));
            rectTransform.anchoredPosition = new Vector2(Random.Range(-1300f, 1300f), Random.Range(620f, 350f));
            speed = Random.Range(15f, 8f);
        }

    }
}
