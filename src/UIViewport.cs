using UnityEngine;

/// <summary>
/// Attaching this script to a camera makes it clip to the specified area.
/// As an added bonus, it makes scaling contents of the scroll view MUCH easier.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = GetComponent<Camera>();

		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 temp = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 c = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so bottomRight gives the rect's bottom and height is top
			// minus bottom. Example: on a 1000x800 screen, corners at (100,600) and (500,200) give
			// rect (0.1, 0.25, 0.4, 0.5).
			Rect r = new Rect(temp.x / Screen.width, c.y / Screen.height,
				(c.x - temp.x) / Screen.width, (temp.y - c.y) / Screen.height);

			// Size tracks rect height, so content keeps its on-screen scale as the area changes.
			float ratio = fullSize * r.height;

			if (r != mCam.rect) mCam.rect = r;
			if (mCam.orthographicSize != ratio) mCam.orthographicSize = ratio;
		}
	}
}
