/*
 * Every frame, including in edit mode, scales this transform uniformly to the camera's
 * orthographic size.
 */
using UnityEngine;


[ExecuteInEditMode]
public class OrthographicSizeFollower : MonoBehaviour {

	public Camera camera;

	void LateUpdate()
	{
		if (camera != null && camera.orthographicSize != 0.0f) {
			transform.localScale = Vector3.one * camera.orthographicSize;
		}
	}
}
