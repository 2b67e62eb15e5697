/*
 * Shows one cup on the selection screen from its CupData and PlayerPrefs, as the playable cup with
 * its objective cards, a locked icon, or a ticked colored icon. The asset named "CUP 1" always
 * counts as unlocked. A finished "CUP 4" stays playable and shows a coin-reward label. Whenever
 * the cup is playable, its data is given to cupSelection and each card is filled from the
 * objective at the same index.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CrossbarChallenge
{
	public class CupIcon : MonoBehaviour
	{
		public GameObject cup;

		public Image icon;

		public GameObject tick;

		public GameObject locker;

		public CupCardController[] CardControllers;

		public Sprite colorIcon;

		public CupSelection cupSelection;

		public TextMeshProUGUI BottomLabel;

		public void Populate(CupData cupData)
        {
			if(PlayerPrefs.GetString(cupData.unlockFlag, string.Empty) == "unlocked"
				|| cupData.name == "CUP 1")
            {
				if(PlayerPrefs.GetString(cupData.AllDone, string.Empty) != "done")
                {
					cup.SetActive( true );
					icon.gameObject.SetActive( false );

					cupSelection.CupDataToLoad = cupData;

					// Cards and objectives are paired by index, so Objectives needs at least as
					// many entries as CardControllers.
					for ( int i = 0; i < CardControllers.Length; i++ )
					{
						CardControllers[i].Populate( cupData.Objectives[i], i );
					}

					BottomLabel.text = cupData.BottomLabel;
				}

			}

			// The open case above needs the cup unfinished, so these three cases never overlap it.
			// Locked comes first, then a finished cup other than CUP 4, then a finished CUP 4.
			if(PlayerPrefs.GetString(cupData.unlockFlag, string.Empty) != "unlocked"
				&& cupData.name != "CUP 1")
			{
				cup.SetActive( false );
				icon.gameObject.SetActive( true );
				tick.SetActive( false );
				locker.SetActive( true );

			}
			else if(PlayerPrefs.GetString(cupData.AllDone, string.Empty) == "done"
					&& cupData.name != "CUP 4")
            {
				cup.SetActive( false );
				icon.gameObject.SetActive( true );

				icon.sprite = colorIcon;
				tick.SetActive( true );
				locker.SetActive( false );
			}
			else if(PlayerPrefs.GetString(cupData.AllDone, string.Empty) == "done"
						&& cupData.name == "CUP 4")
            {
				cup.SetActive( true );
				icon.gameObject.SetActive( false );

				cupSelection.CupDataToLoad = cupData;

				for ( int i = 0; i < CardControllers.Length; i++ )
				{
					CardControllers[i].Populate( cupData.Objectives[i], i );
				}

				BottomLabel.text = "RECEIVE 5000 COINS FOR RE-WINNING THE CUP";

			}

		}
	}
}
