using UnityEngine;

namespace CrossbarChallenge
{
	/// <summary>
	/// A ball of the shop; Owned, Unlocked and InUse are PlayerPrefs keys.
	/// </summary>
	[CreateAssetMenu(fileName = "BallData", menuName = "CrossbarChallenge/BallData")]
	public class BallData : ScriptableObject
	{
		/// <summary>
		/// Shop and pack icon.
		/// </summary>
		public Sprite Ball;

		/// <summary>
		/// Sprite of the ball in play.
		/// </summary>
		public Sprite BallSkin;

		public int Price;
		public int Multiplier;
		public int TrailIndex;

		public bool New;
		public bool Locked;
		public bool ComingSoon;

		public string ObjectiveDesription;

		public string Owned;
		public string Unlocked;
		public string InUse;
	}
}
