/*
 * Fills the three stat labels from stored PlayerPrefs totals each time the dialog is enabled, so
 * reopening it shows current counts, with 0 for any unset key.
 */
using TMPro;
using UnityEngine;

namespace CrossbarChallenge
{
    public class StatsDialog : MonoBehaviour
    {
        public TextMeshProUGUI hits;
        public TextMeshProUGUI volleys;
        public TextMeshProUGUI bicycles;

        private void OnEnable()
        {
            hits.text = "" + PlayerPrefs.GetInt(GameData.TotalHit);
            volleys.text = "" + PlayerPrefs.GetInt(GameData.TotalVolley);
            bicycles.text = "" + PlayerPrefs.GetInt(GameData.TotalBicycle);
        }
    }
}
