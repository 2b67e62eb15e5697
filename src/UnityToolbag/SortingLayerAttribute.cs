/*
 * An empty PropertyAttribute that carries no data; it only marks fields.
 */
using UnityEngine;

namespace UnityToolbag
{
	public class SortingLayerAttribute : PropertyAttribute {}
}
