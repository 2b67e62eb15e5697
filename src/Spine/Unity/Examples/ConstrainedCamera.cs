/*
 * Moves the camera toward the target plus offset, clamped per axis into the min–max box.
 */
using UnityEngine;

namespace Spine.Unity.Examples {
	public class ConstrainedCamera:MonoBehaviour
	{
		public Transform target;
		public Vector3 offset;
		public Vector3 min;
		public Vector3 max;
		public float smoothing = 5f;

		void LateUpdate()
		{
			Vector3 desiredPosition = target.position + offset;
			desiredPosition.x = Mathf.Clamp(desiredPosition.x, min.x, max.x);
			desiredPosition.y = Mathf.Clamp(desiredPosition.y, min.y, max.y);
			desiredPosition.z = Mathf.Clamp(desiredPosition.z, min.z, max.z);
			// With smoothing 5 at 60 fps, t is about 0.083, closing roughly 8% of the gap each
			// frame.
			transform.position = Vector3.Lerp(transform.position, desiredPosition, smoothing * Time.deltaTime);
		}
	}
}
