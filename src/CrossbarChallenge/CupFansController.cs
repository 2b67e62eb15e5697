/*
 * Shows the cheer sprite for half a second each time FanCheer is called, then switches back to the
 * default sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace CrossbarChallenge
{
	public class CupFansController : MonoBehaviour
	{
		public Image image;
		public Sprite DefaultSprite;
		public Sprite Cheer1Sprite;


		void Start()
		{
			image = gameObject.GetComponent<Image>();
		}

		public void FanCheer()
		{
			// Nothing runs unless both sprites are assigned, so the switch back never sets a
			// missing default.
			if(Cheer1Sprite != null && DefaultSprite != null)
            {
				StartCoroutine( ShowSprite( Cheer1Sprite ) );
			}
		}

		IEnumerator ShowSprite(Sprite sprite)
        {
			image.sprite = sprite;

			yield return new WaitForSeconds( 0.5f );

			image.sprite = DefaultSprite;
		}
	}
}
