using UnityEngine;

namespace CrossbarChallenge
{
	/// <summary>
	/// A World Tour country, loaded from its asset bundle. The string fields after NextCountryName
	/// are PlayerPrefs keys.
	/// </summary>
	[CreateAssetMenu(fileName = "CountryData", menuName = "CrossbarChallenge/CountryData")]
	public class CountryData : ScriptableObject
	{
		public string Name;

		public Sprite BackgroundImage;
		public Sprite BannerImage;
		public Sprite[] CloudImages;

		public string GoalSkin;

		public LabelColor labelColor;

		public CountryFlyingObject FlyingObjectType;

		public int MaxFans;
		public FanController[] FanList;
		public int[] FanUnlocksAt;
		public FanController SuperFan;

		public GameObjective[] Objectives;

		/// <summary>
		/// Message shown when the first three objectives unlock the next country.
		/// </summary>
		public string NextCountry;
		public string NextCountryName;

		public int ThirdObjectivePrice;

		public string FirstThreeDone;
		public string CanSuperFanAppear;
		public string FanAmount;
		public string BestStreak;
		public string HitAmount;
		public string BicycleAmount;
		public string VolleyAmount;
		public string BalloonAmount;
		public string BalloonBicycleAmount;
		public string BicycleStreakAmount;
		public string VolleyStreakAmount;
		public string CollapseAmount;
		public string BirdAmount;
	}
}
