/*
 * Asset holding one cup's art, its objectives and the PlayerPrefs keys (AllDone, unlockFlag) that
 * CupIcon reads to decide whether the cup is open, locked or finished.
 */
using UnityEngine;
using TMPro;


namespace CrossbarChallenge
{
	[CreateAssetMenu(fileName = "CupData", menuName = "CrossbarChallenge/CupData", order = 9)]
	public class CupData : ScriptableObject
	{
		public Sprite defaultFanSprite;
		public Sprite cheerFanSprite;

		public Sprite BackgroundImage;

		public Sprite CupIcon;

		public CupObjective[] Objectives;

		public string GoalSkin;

		public string AllDone;

		public string unlockFlag;

		public string BottomLabel;

	}
}
