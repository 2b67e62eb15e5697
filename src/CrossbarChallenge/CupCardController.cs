/*
 * Sets up one objective card on the cup screen from a CupObjective and its position in the list.
 * PlayerPrefs strings decide whether the card looks open, locked or completed. The first card
 * (index 0) is treated as unlocked whatever its flag says.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CrossbarChallenge
{
	public class CupCardController : MonoBehaviour
	{
		public Image card;

		public Image timer;

		public GameObject locker;

		public GameObject tick;

		public TextMeshProUGUI time;

		public TextMeshProUGUI objective;

		public Button playNow;

		public GameObject done;

		public Sprite plainCard;
		public Sprite mainCard;


		public void Populate( CupObjective obj, int index )
		{
			// Open look: the objective is not done yet, and it is either unlocked or the first
			// card.
			if(PlayerPrefs.GetString(obj.Done, string.Empty) != "done")
            {
				if(PlayerPrefs.GetString(obj.unlockFlag, string.Empty) == "unlocked"
					|| index == 0)
                {
					card.sprite = mainCard;

					timer.gameObject.SetActive( true );
					timer.sprite = obj.timer;

					time.gameObject.SetActive( true );
					// The duration is shown as minutes:seconds; for example, 95 gives 01:35.
					time.text = ((int)obj.duration / 60).ToString( "00" ) + ":" + ((int)obj.duration % 60).ToString( "00" );

					locker.SetActive( false );

					tick.SetActive( false );

					objective.gameObject.SetActive( true );
					objective.text = obj.ObjectiveText;

					playNow.gameObject.SetActive( true );

					done.SetActive( false );
                }
			}

			// This check runs after the open case. A card that is neither unlocked nor first shows
			// locked even if it is marked done. Otherwise, a done card hides its time text and
			// shows the tick and the done marker.
			if ( PlayerPrefs.GetString( obj.unlockFlag, string.Empty ) != "unlocked" && index != 0 )
			{
				card.sprite = plainCard;

				timer.gameObject.SetActive( false );

				time.gameObject.SetActive( false );

				locker.SetActive( true );

				tick.SetActive( false );

				objective.gameObject.SetActive( false );

				playNow.gameObject.SetActive( false );

				done.SetActive( false );
			}
			else if(PlayerPrefs.GetString( obj.Done, string.Empty ) == "done")
            {
				card.sprite = mainCard;

				timer.gameObject.SetActive( true );

				timer.sprite = obj.timer;

				time.gameObject.SetActive( false );

				locker.SetActive( false );

				tick.SetActive( true );

				objective.gameObject.SetActive( false );

				playNow.gameObject.SetActive( false );

				done.SetActive( true );
			}

		}
	}
}
