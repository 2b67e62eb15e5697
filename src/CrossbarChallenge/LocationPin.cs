/*
 * Runs one clickable map pin: a click plays a sound, punches the pin's scale, plays optional
 * particles and opens its card through the shared WorldMapScreen, which hides the other cards and
 * records this pin as current. The fan label shows the PlayerPrefs count under the FanAmount key
 * against MaxFans, set in Start and refreshed on each StartMenus signal once Start has registered
 * this object.
 */
using DG.Tweening;
using SimpleSignals;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class LocationPin : MonoBehaviour
    {
        /// <summary>
        /// Searches the scene on first use and caches the result; it stays null while no
        /// WorldMapScreen exists.
        /// </summary>
        public WorldMapScreen WorldMapScreen
        {
            get
            {
                if (worldMapScreen == null)
                {
                    worldMapScreen = FindObjectOfType<WorldMapScreen>();
                }

                return worldMapScreen;
            }
        }

        public CanvasGroup Card;

        public Button Pin;

        public ParticleSystem Particles;

        [FormerlySerializedAs("FanCount")]
        public TextMeshProUGUI FanCountLabel;

        public string AssetBundleName;

        public int MaxFans;
        public string FanAmount;
        public string UnlockFlag;

        private WorldMapScreen worldMapScreen;

        private void Start()
        {
            Pin.onClick.RemoveAllListeners();
            Pin.onClick.AddListener(OnPinClicked);

            if (FanCountLabel != null)
            {
                // With a stored count of 3 and MaxFans of 10 the label reads "3/10"; an unset key
                // shows 0.
                FanCountLabel.text = string.Format("{0}/{1}", PlayerPrefs.GetInt(FanAmount, 0), MaxFans);
            }

            GlobalContext.RegisterForSignals(this);
        }

        [ListenTo(typeof(StartMenus), SimpleSignals.ListenerType.Every)]
        public void OnStartMenus()
        {
            if (FanCountLabel != null)
            {
                FanCountLabel.text = string.Format("{0}/{1}", PlayerPrefs.GetInt(FanAmount, 0), MaxFans);
            }
        }

        public void ShowCard()
        {
            WorldMapScreen.HideAllLocationCards();
            WorldMapScreen.CurrentLocation = this;

            if (Card != null)
            {
                Card.DOFade(1f, 0.2f).SetDelay(0.1f);
                // From() runs the scale from 0.75 up to the card's current scale.
                Card.transform.DOScale(0.75f, 0.2f).From().SetDelay(0.1f).SetEase(Ease.OutBack);
            }
        }

        private void OnPinClicked()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
            // Killing running tweens without completing them and resetting to scale one makes each
            // click punch from rest, so rapid clicks don't compound the size.
            Pin.transform.DOKill(false);
            Pin.transform.localScale = Vector3.one;
            Pin.transform.DOPunchScale(Vector3.one * 0.25f, 0.6f, 6, 0f);

            ShowCard();

            if (Particles != null)
            {
                Particles.Play();
            }
        }
    }
}
