using SimpleSignals;

namespace CrossbarChallenge
{
	// The game's signals. Each carries what its listeners take; extra arguments at an Invoke are ignored.

	/// <summary>Carries the scene that opened the shop (string).</summary>
	public class BackFromShop : Signal { }
	/// <summary>Carries the ball (BallController).</summary>
	public class BallHitBirdSignal : Signal { }
	/// <summary>Carries the ball (BallController).</summary>
	public class BallHitCrossbarSignal : Signal { }
	/// <summary>Carries the ball (BallController).</summary>
	public class BallHitGoalSignal : Signal { }
	/// <summary>Carries the ball (BallController).</summary>
	public class BallKickCompleteSignal : Signal { }
	/// <summary>Carries the ball (BallController).</summary>
	public class BallKickedSignal : Signal { }
	/// <summary>Carries the ball (BallController).</summary>
	public class BallResetSignal : Signal { }
	/// <summary>Carries the coins claimed (int).</summary>
	public class CoinsClaimed : Signal { }
	/// <summary>Carries nothing.</summary>
	public class CreateSuperFan : Signal { }
	/// <summary>Carries the ball (CupBallController).</summary>
	public class CupBallHitCrossbarSignal : Signal { }
	/// <summary>Carries the ball (CupBallController).</summary>
	public class CupBallHitGoalSignal : Signal { }
	/// <summary>Carries the ball (CupBallController).</summary>
	public class CupBallKickCompleteSignal : Signal { }
	/// <summary>Carries the ball (CupBallController).</summary>
	public class CupBallKickedSignal : Signal { }
	/// <summary>Carries the ball (CupBallController).</summary>
	public class CupBallResetSignal : Signal { }
	/// <summary>Carries the swipe (Vector2) and its duration (float).</summary>
	public class CupSwipeInputSignal : Signal { }
	/// <summary>Carries nothing.</summary>
	public class CupTapInputSignal : Signal { }
	/// <summary>Carries the streak (int).</summary>
	public class FanCheerSignal : Signal { }
	/// <summary>Carries nothing.</summary>
	public class GoalCollapse : Signal { }
	/// <summary>Carries the country (CountryData).</summary>
	public class LoadCountryData : Signal { }
	/// <summary>Carries the cup (CupData) and its index (int).</summary>
	public class LoadCupData : Signal { }
	/// <summary>Carries the loop name (string).</summary>
	public class PlayLoop : Signal { }
	/// <summary>Carries the sound name (string).</summary>
	public class PlaySound : Signal { }
	/// <summary>Carries the leaderboard id (string) and the score (int).</summary>
	public class ReportScore : Signal { }
	/// <summary>Carries the country's fan total (int).</summary>
	public class RescaleWorld : Signal { }
	/// <summary>Carries nothing.</summary>
	public class RetryCupChallenge : Signal { }
	/// <summary>Carries on or off (bool).</summary>
	public class SetInputEnabled : Signal { }
	/// <summary>Carries nothing.</summary>
	public class SetTrail : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartCup : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartCupSelection : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartCupSession : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartGameSession : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartGameplay : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartMainMenu : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartMenus : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartShop : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartTutorial : Signal { }
	/// <summary>Carries nothing.</summary>
	public class StartTutorialSession : Signal { }
	/// <summary>Carries the swipe (Vector2) and its duration (float).</summary>
	public class SwipeInputSignal : Signal { }
	/// <summary>Carries nothing.</summary>
	public class TapInputSignal : Signal { }
	/// <summary>Carries the next country's name (string).</summary>
	public class ThreeFirstDone : Signal { }
	/// <summary>Carries the ball (TutorialBallController).</summary>
	public class TutorialBallHitCrossbarSignal : Signal { }
	/// <summary>Carries the ball (TutorialBallController).</summary>
	public class TutorialBallHitGoalSignal : Signal { }
	/// <summary>Carries the ball (TutorialBallController).</summary>
	public class TutorialBallKickCompleteSignal : Signal { }
	/// <summary>Carries the ball (TutorialBallController).</summary>
	public class TutorialBallKickedSignal : Signal { }
	/// <summary>Carries the ball (TutorialBallController).</summary>
	public class TutorialBallResetSignal : Signal { }
	/// <summary>Carries the swipe (Vector2) and its duration (float).</summary>
	public class TutorialSwipeInputSignal : Signal { }
	/// <summary>Carries nothing.</summary>
	public class TutorialTapInputSignal : Signal { }
	/// <summary>Carries nothing.</summary>
	public class UnlockNextCup : Signal { }
	/// <summary>Carries nothing.</summary>
	public class UpdateCoins : Signal { }
}
