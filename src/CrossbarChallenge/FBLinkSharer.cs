/*
 * Opens a web share page in the browser, passing the game's store listing link as the shared URL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CrossbarChallenge
{
public class FBLinkSharer : MonoBehaviour {

	public void PostToFB()
	{
        string linkURL = "https://play.google.com/store/apps/details?id=com.pelvinogames.crossbar";
		Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?u=" + linkURL);
	}
}
}
