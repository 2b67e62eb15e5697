/*
 * Runs the reward screen after a cup is won. StartPackOpening shows the cup and then swaps it for
 * a pack button, OpenPack grants and reveals the reward on a timed sequence, and OnBackButton
 * returns to cup selection. cupName, set by StartPackOpening, picks both the cup sprite and the
 * reward, so it must be set before OpenPack. Timed steps use DOTween delays and Invoke calls by
 * method name, so the invoked public methods must keep their names.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TMPro;

namespace CrossbarChallenge
{
	public class CupPackOpening : MonoBehaviour
	{
		public Image background;

		public Image cup;

		public Button pack;

		public Image animatedPack;

		public Image rewardCard;

		public Image rewardBall;

		public Image rewardPlayer;

		public Image rewardCoins;

		public TextMeshProUGUI rewardCoinsText;

		public Button backButton;

		public CanvasGroup scrim;

		public GameObject cardTop;
		public ConfettiController confetti;

		public Camera gameplayCamera;

		public GameObject gameplayCanvas;

		public Sprite cup1Sprite;
		public Sprite cup2Sprite;
		public Sprite cup3Sprite;
		public Sprite cup4Sprite;

		public int coinsReward;

		public PlayerData playerReward1;
		public PlayerData playerReward2;

		string cupName;

		public BallData ballReward;

		void Start()
		{
			// Existing listeners are removed so each click runs only this handler.
			backButton.onClick.RemoveAllListeners();
			backButton.onClick.AddListener( OnBackButton );

			pack.onClick.RemoveAllListeners();
			pack.onClick.AddListener( OpenPack );
		}

		public void StartPackOpening( string cupNameWon )
		{
			cupName = cupNameWon;
			if (cupName == "CUP 1")
            {
				cup.sprite = cup1Sprite;
            }
			else if (cupName == "CUP 2")
            {
				cup.sprite = cup2Sprite;
			}
			else if (cupName == "CUP 3")
			{
				cup.sprite = cup3Sprite;
			}
			else
            {
				// Any name other than CUP 1 to CUP 3 shows the CUP 4 sprite.
				cup.sprite = cup4Sprite;
			}

			pack.gameObject.SetActive( false );
			cardTop.SetActive( true );
			backButton.gameObject.SetActive(false);
			animatedPack.gameObject.SetActive(false);

			animatedPack.transform.localScale = new Vector3(1f, 1f, 1f);

			pack.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

			rewardCard.gameObject.SetActive( false );

			background.gameObject.SetActive( true );

			// Zero-length tweens snap the cup and the pack to 0.2 scale before the cup grows to
			// full size over 0.5 s.
			cup.transform.DOScale( 0.2f, 0 );
			pack.transform.DOScale( 0.2f, 0 );

			cup.gameObject.SetActive( true );

			cup.transform.DOScale( 1f, 0.5f );

			// At 2 s the cup starts shrinking away. When that ends, the pack appears and grows to
			// full size, ready to be clicked.
			cup.transform.DOScale( 0, 0.5f ).SetDelay( 2f ).OnComplete( () =>
			{
				pack.gameObject.SetActive( true );
				pack.transform.DOScale( 1f, 0.5f );
				cup.gameObject.SetActive( false );

			} );

			confetti.PlayConfetti();

		}

		public void OpenPack()
		{
			GlobalContext.SignalManager.Invoke<PlaySound>( "ui2" );

			pack.gameObject.SetActive( false );

			animatedPack.gameObject.SetActive( true );

			// The reward is saved as soon as the pack opens, before the reveal finishes.
			calculateReward();

			// Timeline from the click: card top hidden at 0.5 s, card slides up from 0.5 to 1.0 s,
			// pack shrinks from 1.0 to 1.5 s, back button shown at 1.3 s. At 1.6 s the scrim
			// fades, confetti and the success sound play, and the card slides back to y 0,
			// arriving by 2.1 s.
			Invoke("disableCardTop", 0.5f);

			rewardCard.gameObject.SetActive( true );

			rewardCard.rectTransform.DOAnchorPosY( 1200f, 0.5f, true ).SetDelay( 0.5f );

			animatedPack.transform.DOScale( 0, 0.5f ).SetEase( Ease.Linear ).SetDelay( 1f );

			Invoke( "enableBackButton", 1.3f );

			scrim.DOFade( 0, 0.5f ).SetDelay( 1.6f );

			Invoke( "playConfetti", 1.6f);

			Invoke("playSuccessSound", 1.6f);

			rewardCard.rectTransform.DOAnchorPosY( 0f, 0.5f, true ).SetDelay( 1.6f );
		}
		
		public void calculateReward()
        {
			if ( cupName == "CUP 1" )
			{
				rewardBall.gameObject.SetActive( false );
				rewardPlayer.gameObject.SetActive( false );
				rewardCoins.gameObject.SetActive( true );
				rewardCoinsText.gameObject.SetActive( true );

				// Coins are added to the saved total; for example, 1200 saved plus a reward of 500
				// gives 1700.
				int coins = coinsReward;

				rewardCoinsText.text = "" + coins;

				int globalCoins = PlayerPrefs.GetInt( GameData.CoinsGlobal, 0 );

				PlayerPrefs.SetInt( GameData.CoinsGlobal, globalCoins + coins );
			}
			else if ( cupName == "CUP 2" )
			{
				rewardBall.gameObject.SetActive( true );
				rewardPlayer.gameObject.SetActive( false );
				rewardCoins.gameObject.SetActive( false );
				rewardCoinsText.gameObject.SetActive( false );

				rewardBall.sprite = ballReward.Ball;

				// The ball is marked both owned and unlocked.
				PlayerPrefs.SetString( ballReward.Owned, "owned" );
				PlayerPrefs.SetString( ballReward.Unlocked, "unlocked" );
			}
			else if ( cupName == "CUP 3" )
			{
				rewardBall.gameObject.SetActive( false );
				rewardPlayer.gameObject.SetActive( true );
				rewardCoins.gameObject.SetActive( false);
				rewardCoinsText.gameObject.SetActive( false );

				rewardPlayer.sprite = playerReward1.Player;

				PlayerPrefs.SetString( playerReward1.Owned, "owned" );
				PlayerPrefs.SetString( playerReward1.Unlocked, "unlocked" );
			}
			else if ( cupName == "CUP 4" )
			{
				rewardBall.gameObject.SetActive( false );
				rewardPlayer.gameObject.SetActive( true );
				rewardCoins.gameObject.SetActive( false );
				rewardCoinsText.gameObject.SetActive( false );

				rewardPlayer.sprite = playerReward2.Player;

				PlayerPrefs.SetString( playerReward2.Owned, "owned" );
				PlayerPrefs.SetString( playerReward2.Unlocked, "unlocked" );
			}
			else
            {
				// An unknown cup name falls back to the coin reward.
				rewardBall.gameObject.SetActive( false );
				rewardPlayer.gameObject.SetActive( false );
				rewardCoins.gameObject.SetActive( true );
				rewardCoinsText.gameObject.SetActive( true );

				int coins = coinsReward;

				rewardCoinsText.text = "" + coins;

				int globalCoins = PlayerPrefs.GetInt( GameData.CoinsGlobal, 0 );

				PlayerPrefs.SetInt( GameData.CoinsGlobal, globalCoins + coins );
			}

		}

		public void playSuccessSound()
        {
			GlobalContext.SignalManager.Invoke<PlaySound>( "success" );
		}

		public void disableCardTop()
        {
			cardTop.SetActive( false );
        }

		public void playConfetti()
        {
			confetti.PlayConfetti();
		}

		public void enableBackButton()
        {
			// The scrim is set back to opaque just before its fade begins at 1.6 s.
			scrim.alpha = 1;
			backButton.gameObject.SetActive( true );
		}

		public void OnBackButton()
        {
			background.gameObject.SetActive( false );
			// Restores normal time flow when leaving the screen.
			Time.timeScale = 1f;

			GlobalContext.SignalManager.Invoke<PlaySound>( "ui2" );
			GlobalContext.SignalManager.Invoke<PlayLoop>( "music" );

			gameplayCamera.enabled = false;
			gameplayCanvas.SetActive( false );

			// CupSelection must already be loaded, because GetSceneByName finds only loaded
			// scenes.
			Scene scene = SceneManager.GetSceneByName( "CupSelection" );

			SceneManager.SetActiveScene( scene );

			GlobalContext.SignalManager.Invoke<StartCupSelection>( this );
		}


	}
}
