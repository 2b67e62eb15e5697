using UnityEngine;

namespace CrossbarChallenge
{
	/// <summary>
	/// A player of the shop; Owned, Unlocked and InUse are PlayerPrefs keys.
	/// </summary>
	[CreateAssetMenu(fileName = "PlayerData", menuName = "CrossbarChallenge/PlayerData")]
	public class PlayerData : ScriptableObject
	{
		public string Name;
		public string Description;

		/// <summary>
		/// Shop and pack picture.
		/// </summary>
		public Sprite Player;

		/// <summary>
		/// Spine skin name.
		/// </summary>
		public string PlayerSkin;

		public int Price;
		public int Multiplier;

		public bool New;
		public bool Locked;
		public bool ComingSoon;

		public string ObjectiveDesription;

		public string Owned;
		public string Unlocked;
		public string InUse;
	}
}
