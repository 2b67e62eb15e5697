/*
 * Unlocks reward items once the stored global fan count reaches their thresholds, checked on Start
 * and on each enable. UnlockAt[i] is the threshold for item i: 0 is Item1, 1 is Item2, 2 is Item3,
 * and further entries do nothing. With UnlockAt {100, 500, 1000} and 600 fans, Item1 and Item2 are
 * marked owned and unlocked. Nothing is ever locked again here.
 */
using UnityEngine;

namespace CrossbarChallenge
{
    public class LockedItemsManager : MonoBehaviour
    {
        public BallData Item1;
        public BallData Item2;
        public PlayerData Item3;

        public int[] UnlockAt;

        private void Start()
        {
            CheckToUnlock();
        }

        private void OnEnable()
        {
            CheckToUnlock();
        }

        private void CheckToUnlock()
        {
            for (int i = 0; i < UnlockAt.Length; i++)
            {
                if (PlayerPrefs.GetInt(GameData.FansGlobal, 0) >= UnlockAt[i]) {
                    if (i == 0)
                    {
                        PlayerPrefs.SetString(Item1.Owned, "owned");
                        PlayerPrefs.SetString(Item1.Unlocked, "unlocked");
                    }
                    if (i == 1)
                    {
                        PlayerPrefs.SetString(Item2.Owned, "owned");
                        PlayerPrefs.SetString(Item2.Unlocked, "unlocked");
                    }
                    if (i == 2)
                    {
                        PlayerPrefs.SetString(Item3.Owned, "owned");
                        PlayerPrefs.SetString(Item3.Unlocked, "unlocked");
                    }
                }
            }
        }
    }
}
