using UnityEngine;
using TMPro;

namespace CrossbarChallenge
{
	/// <summary>
	/// Share pop-up shown after a purchase or an unlock.
	/// </summary>
	public class SocialDialog : MonoBehaviour
	{
		public TextMeshProUGUI Message;

		public void SetMessage(string message)
		{
			Message.text = message;
		}
	}
}
