namespace CrossbarChallenge
{
	/// <summary>
	/// Which flying object a country spawns.
	/// </summary>
	public enum CountryFlyingObject
	{
		None,
		Bird1,
		Bird2,
		Bird3,
		UFO,
		Blimp
	}
}
