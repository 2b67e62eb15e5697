/*
 * Shows a quit dialog on the main menu. Escape opens it only when the options, splash and
 * pack-opening views are hidden, and closes it when it is open under the same conditions. Confirm
 * quits the application; cancel hides the dialog.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace CrossbarChallenge
{
public class ExitDialog : MonoBehaviour
{
    public Image dialog;
    public Button confirmButton;
    public Button cancelButton;

    public GameObject optionsDialog;
    public GameObject packOpeningDialog;
    public GameObject splashScreen;

    private void Start()
    {
        GlobalContext.RegisterForSignals(this);
        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(ConfirmExit);
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(CancelExit);
    }

    private void ConfirmExit()
    {
        Application.Quit();
    }

    private void CancelExit()
    {
        dialog.gameObject.SetActive(false);
    }

    private void Update()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if (SceneManager.GetActiveScene().name == "MainMenu" && optionsDialog.activeSelf == false && splashScreen.activeSelf == false && packOpeningDialog.activeSelf == false && dialog.gameObject.activeSelf == false)
            {
				GlobalContext.SignalManager.Invoke<PlaySound>("ui1");
				dialog.gameObject.SetActive(true);
				// The dialog starts at half size and scales to full in 0.1 s.
				dialog.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				dialog.transform.DOScale(1f, 0.1f).SetEase(Ease.Linear);
			}
			else if (SceneManager.GetActiveScene().name == "MainMenu" && optionsDialog.activeSelf == false && splashScreen.activeSelf == false && packOpeningDialog.activeSelf == false && dialog.gameObject.activeSelf == true)
			{
                dialog.gameObject.SetActive(false);
			}
		}
    }
}
}
