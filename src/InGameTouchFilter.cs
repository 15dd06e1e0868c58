using UnityEngine;

public class InGameTouchFilter : MonoBehaviour {

    public LayerMask NGUILayer;
    private Camera uICamera;

    private void Start()
    {
        // Requires an NGUI camera that renders the HUD layer to exist when Start runs.
        uICamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("HUD")).GetComponent<Camera>();
        // Replaces the global filter, so only one filter is active at a time.
        FingerGestures.GlobalTouchFilter = ShouldProcessTouch;
    }

    private bool ShouldProcessTouch(int fingerIndex, Vector2 position)
    {

        // Create a ray from the camera to the touch location, then
        // if the ray hits anything in the NGUI Layer - return false
        // otherwise - return true.

        Ray ray = uICamera.ScreenPointToRay(position);

        // Touches that hit NGUI widgets are rejected, so taps on the HUD do not also become game
        // gestures.
        return !Physics.Raycast(ray, Mathf.Infinity, NGUILayer);
    }
}
