/*
 * Runs the cup selection screen: it shows and hides the cup camera and canvas in response to
 * signals, fills the cup icons and hands control to a cup session or back to the main menu. A
 * scrim CanvasGroup fades over the transitions and blocks input while it is raised. Choosing a cup
 * raises the scrim, then a coroutine signals the session start, waits 0.3 s, sends the cup data
 * with the chosen index and hides this screen.
 */
using DG.Tweening;
using SimpleSignals;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CrossbarChallenge
{
    public class CupSelection : MonoBehaviour
    {
        [SerializeField]
        public Camera cupCamera;
        [SerializeField] public CanvasGroup Scrim;
        [SerializeField]
        public GameObject cupCanvas;
        [SerializeField] public CupData CupDataToLoad;
        [SerializeField] public Button BackButton;
        [SerializeField] public CupIcon[] CupIcons;
        [SerializeField] public CupData[] CupDatas;
        [SerializeField] public Image raysOfLight;
        [SerializeField] public GameObject cupFirstEntry;
        private void Start()
        {
            GlobalContext.RegisterForSignals(this);
            Scrim.alpha = 0;
            Scrim.blocksRaycasts = Scrim.interactable = false;
            BackButton.onClick.RemoveAllListeners();
            BackButton.onClick.AddListener(OnBackButtonClicked);
            // Because the tween is speed-based, 10 means 10 degrees per second, so the rays take
            // 36 s per full turn and loop forever.
            raysOfLight.transform.DORotate(new Vector3(0, 0, -360), 10, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear)
                .SetSpeedBased();
        }        

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape)){
                // Escape acts as the back button only while this scene is the active one; both
                // playing and going back make another scene active.
                if (SceneManager.GetActiveScene().name == "CupSelection")
                {
                    OnBackButtonClicked();
                }
            }
        }
        public void OnPlayClicked(int index)
        {
            // The scrim is raised before the load starts so further clicks are blocked;
            // LoadLevelAssetBundle returns at once because the work runs in a coroutine.
            Scrim.blocksRaycasts = Scrim.interactable = true;
            LoadLevelAssetBundle(CupDataToLoad, index);
            Scrim.DOFade(1, 0.3f);
            Scene cupScene = SceneManager.GetSceneByName("Cup");
            SceneManager.SetActiveScene(cupScene);
        }        

        private void OnBackButtonClicked()
        {
            GlobalContext.SignalManager.Invoke<PlaySound>("ui2");
            cupCamera.enabled = false;
            cupCanvas.gameObject.SetActive(false);
            Scene mainMenuScene = SceneManager.GetSceneByName("MainMenu");
            SceneManager.SetActiveScene(mainMenuScene);
            GlobalContext.SignalManager.Invoke<StartMainMenu>(this);
        }

        [ListenTo(typeof(StartCupSelection))]
        public void OnStartCupSelection()
        {
            cupCamera.enabled = true;
            cupCanvas.gameObject.SetActive(true);
            // Icons and data are paired by index, so CupDatas needs at least as many entries as
            // CupIcons.
            for (int i = 0; i < CupIcons.Length; i++)
            {
                CupIcons[i].Populate(CupDatas[i]);
            }
            Scrim.alpha = 1;
            Scrim.DOFade(0, 0.3f).OnComplete(() => {
                // The flag stored in PlayerPrefs means the first-entry panel shows only once.
                if (PlayerPrefs.GetString(GameData.FirstCupEntry, "yes") == "yes")
                {
                    PlayerPrefs.SetString(GameData.FirstCupEntry, "no");
                    cupFirstEntry.SetActive(true);
                }
            });
            Scrim.interactable = Scrim.blocksRaycasts = false;
        }

        [ListenTo(typeof(UnlockNextCup))]
        public void OnUnlockNextCup()
        {

            // Unlocks the first cup in order whose AllDone flag is not "done", and only that cup;
            // if every cup is done, nothing changes.
            for (int i = 0; i < CupDatas.Length; i++)
            {

                if (PlayerPrefs.GetString(CupDatas[i].AllDone, "") != "done")
                {
                    PlayerPrefs.SetString(CupDatas[i].unlockFlag, "unlocked");
                    break;
                }
            }
        }

        public void LoadLevelAssetBundle(CupData data, int index)
        {
            StartCoroutine(LoadLevelAssetBundleAsync(data, index));
        }

        private System.Collections.IEnumerator LoadLevelAssetBundleAsync(CupData data, int index)
        {
            // StartCupSession is sent before the 0.3 s wait, which matches the scrim fade, and
            // LoadCupData is sent after it.
            GlobalContext.SignalManager.Invoke<StartCupSession>(this);
            yield return new WaitForSeconds(0.3f);
            GlobalContext.SignalManager.Invoke<LoadCupData>(data, index);
            cupCanvas.gameObject.SetActive(false);
            cupCamera.enabled = false;
        }
    }
}
