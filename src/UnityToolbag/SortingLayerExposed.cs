/*
 * An empty component, listed in the Add Component menu under UnityToolbag.
 */
using UnityEngine;

namespace UnityToolbag
{
	[AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
	public class SortingLayerExposed : MonoBehaviour {
		
	}
}
