/*
 * Connects to Google Play Games. Start activates the platform and tries to sign in 4 s later; the
 * button opens the leaderboard, or retries sign-in when signed out. ReportScore signals post a
 * score to the named leaderboard, and results of sign-in and posting are only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using SimpleSignals;
using GooglePlayGames;

namespace CrossbarChallenge
{
    public class GPGames : MonoBehaviour
    {
        public Button GPGamesButton;

        private void Start()
        {
            GlobalContext.RegisterForSignals(this);

			GooglePlayGames.PlayGamesPlatform.Activate();

			Invoke("LogIn", 4f);

            GPGamesButton.onClick.RemoveAllListeners();
            GPGamesButton.onClick.AddListener(OnShowLeaderBoard);
        }

		public void LogIn()
		{
			if (!Social.localUser.authenticated)
			{
				Social.localUser.Authenticate((bool success) =>
				   {
					   if (success)
					   {
						   Debug.Log("Login Sucess");
					   }
					   else
					   {
						   Debug.Log("Login failed");
					   }
				   });
			}
		}

        public void OnShowLeaderBoard()
        {
            if (Social.localUser.authenticated)
            {
                ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
            }
            else
            {
                LogIn();
            }
        }

        [ListenTo(typeof(ReportScore))]
        public void OnAddScoreToLeaderBoard(string leaderboard, int score)
        {
			// Scores that arrive while the player is signed out are dropped, not queued.
			if (Social.localUser.authenticated)
            {
				Social.ReportScore(score, leaderboard, (bool success) =>
				{
					if (success)
					{
						Debug.Log("Update Score Success");
					}
					else
					{
						Debug.Log("Update Score Fail");
					}
				});
            }
        }
    }
}
