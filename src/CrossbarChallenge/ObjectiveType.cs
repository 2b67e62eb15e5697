namespace CrossbarChallenge
{
	/// <summary>
	/// What an objective counts, for cups and countries alike.
	/// </summary>
	public enum ObjectiveType
	{
		HitCount,
		StreakCount,
		FanCount,
		VolleyCount,
		BicycleCount,
		BalloonCount,
		BalloonBicycleCount,
		BuyBallCount,
		BicycleStreakCount,
		BirdCount,
		CollapseCount,
		BuyPlayerCount,
		VolleyStreakCount
	}
}
