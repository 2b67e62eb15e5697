/*
 * Names the PlayerPrefs keys under which the saved game is stored, as string constants so every
 * read and write spells a key the same way; each constant's value is its own name.
 */
namespace CrossbarChallenge
{
	/// <summary>
	/// The PlayerPrefs keys of the saved game.
	/// </summary>
	public static class GameData
	{
		/// <summary>
		/// The value, not the constant's name, is the stored key: changing a value makes the game
		/// read and write a different entry, so values saved under the old key are no longer found.
		/// </summary>
		public const string BallCoinMultiplier = "BallCoinMultiplier";
		public const string BallInUse = "BallInUse";
		public const string BallSkinInUse = "BallSkinInUse";
		public const string BallTrail = "BallTrail";
		public const string CoinsGlobal = "CoinsGlobal";
		public const string FansGlobal = "FansGlobal";
		public const string FirstCupEntry = "FirstCupEntry";
		public const string FirstGameEntry = "FirstGameEntry";
		public const string FirstMainmenuEntry = "FirstMainmenuEntry";
		public const string FirstWorldmapEntry = "FirstWorldmapEntry";
		public const string Music = "Music";
		public const string NoAds = "NoAds";
		public const string PackUnlockTime = "PackUnlockTime";
		public const string PlayerCoinMultiplier = "PlayerCoinMultiplier";
		public const string PlayerInUse = "PlayerInUse";
		public const string PlayerSkinInUse = "PlayerSkinInUse";
		public const string ShopEntranceScene = "ShopEntranceScene";
		public const string Sound = "Sound";
		public const string TotalBalls = "TotalBalls";
		public const string TotalBicycle = "TotalBicycle";
		public const string TotalHit = "TotalHit";
		public const string TotalPlayers = "TotalPlayers";
		public const string TotalVolley = "TotalVolley";
	}
}
