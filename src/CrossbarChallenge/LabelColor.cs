namespace CrossbarChallenge
{
	/// <summary>
	/// Colour of a country's labels: white, or dark brown on light backgrounds.
	/// </summary>
	public enum LabelColor
	{
		White,
		Brown
	}
}
