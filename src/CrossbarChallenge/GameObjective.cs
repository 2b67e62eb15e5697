namespace CrossbarChallenge
{
	/// <summary>
	/// One country objective; CanClaim and Claimed are PlayerPrefs keys.
	/// </summary>
	[System.Serializable]
	public class GameObjective
	{
		public ObjectiveType ObjectiveType;

		public int Count;

		public string CanClaim;

		public string Claimed;
	}
}
