/*
 * Editor-set data for one cup objective: its text, its PlayerPrefs keys for done and unlock state,
 * and a duration in seconds.
 */
using UnityEngine;

namespace CrossbarChallenge
{
	[System.Serializable]
	public class CupObjective
	{
		public ObjectiveType ObjectiveType;

		public string ObjectiveText;

		public string Done;

		public int Count;

		public float duration;

		public string unlockFlag;

		public Sprite timer;
	}
}
