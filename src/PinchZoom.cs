using UnityEngine;
using UnityEngine.UI;

public class PinchZoom : MonoBehaviour
{
	public Camera camera;
	
	public UIScrollView scrollView;
	
	private float perspectiveZoomSpeed = 0.01f;		// The rate of change of the field of view in perspective mode.
	private float orthoZoomSpeed = 0.01f;           // The rate of change of the orthographic size in orthographic mode.
	
	void Update()
	{
		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			
			// If the camera is orthographic...
			if (camera.orthographic)
			{
				// ... change the orthographic size based on the change in distance between the touches.
				camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				
				// Keep the orthographic size between 0.5 and 1.5.
				camera.orthographicSize = Mathf.Max(camera.orthographicSize, 0.5f);
				camera.orthographicSize = Mathf.Min(camera.orthographicSize, 1.5f);
			}
			else
			{
				// Otherwise change the field of view based on the change in distance between the touches.
				camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
				
				// Clamp the field of view to make sure it's between 0 and 180.
				camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 0.1f, 179.9f);
			}
			
			if (scrollView != null && scrollView.enabled)
			{
				scrollView.enabled = false;
			}
		}
		else
		{
			if (scrollView != null && !scrollView.enabled)
			{
				scrollView.enabled = true;
			}
		}
	}
}
