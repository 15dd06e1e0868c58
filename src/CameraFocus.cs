/*
 * Drives a slow-motion focus effect. While focusObject is set, each frame pans and anchors the
 * camera to it, shrinks the orthographic size of affectedCameras toward focusSize, and lowers
 * Time.timeScale to focusSpeed. Once focusObject is cleared, it re-anchors to the player, zooms
 * back to the size recorded at Start, and restores time to 1. Zooms run as self-restarting
 * coroutines through CoroutineManager, and the shared zooming flag keeps a single chain advancing
 * at a time. DelayZoomout clears focusObject after timeZoomed seconds, unless it has meanwhile
 * changed to another actor.
 */
using UnityEngine;
using System.Collections;

public class CameraFocus : MonoBehaviour {

    public MovableActor focusObject = null;
    public float focusSize = 0.7f;
    public float focusSpeed = 0.5f;
    public float zoomSpeed = 1;
    public float timeZoomed = 1;
    public Camera[] affectedCameras;

    private static CameraFocus _instance = null;
    private float originalSize = 1;
    private bool zooming = false;

    #region Zoom Scripts
    /// <summary>
    /// Each step moves every camera by increment times deltaTime, but only the first camera is
    /// compared with the target. While it is still above the target, the coroutine waits a frame
    /// and starts a fresh copy with recursiveCall true, so the zooming guard lets the copy through.
    /// Example: with increment 1 at 60 fps, each step shrinks the size by about 0.0167.
    /// </summary>
    IEnumerator ZoomIn(Camera[] cameras, float size, float increment, bool recursiveCall = false)
    {
        if (!zooming || recursiveCall)
        {
            zooming = true;
            if (cameras != null && cameras.Length > 0)
            {
                foreach (Camera camera in cameras)
                {
                    camera.orthographicSize -= increment * Time.deltaTime;
                }

                if (cameras[0].orthographicSize > size)
                {
                    yield return new WaitForEndOfFrame();
                    CoroutineManager.Instance.StartCoroutine(ZoomIn(cameras, size, increment, true));
                }
                else
                {
                    // Snaps every camera to the exact target, because the last step can overshoot
                    // below it, then releases the guard.
                    foreach(Camera camera in cameras)
                    {
                        camera.orthographicSize = size;
                    }
                    zooming = false;
                }
            }
            else
            {
                zooming = false;
            }
        }
    }

    IEnumerator DelayZoomout()
    {
        // Captures the actor at start, so a later focus on a different actor is not cleared by
        // this older timer.
        MovableActor target = focusObject;
        yield return new WaitForSeconds(timeZoomed);
        if (focusObject == target)
        {
            focusObject = null;
        }
    }

    IEnumerator ZoomOut(Camera[] cameras, float size, float increment, bool recursiveCall = false)
    {
        if (!zooming || recursiveCall)
        {
            zooming = true;
            if (cameras != null && cameras.Length > 0)
            {
                foreach (Camera camera in cameras)
                {
                    camera.orthographicSize += increment * Time.deltaTime;
                }

                // Mirrors ZoomIn with the size growing toward the target, snapping exactly on the
                // final step.
                if (cameras[0].orthographicSize < size)
                {
                    yield return new WaitForEndOfFrame();
                    CoroutineManager.Instance.StartCoroutine(ZoomOut(cameras, size, increment, true));
                }
                else
                {
                    foreach (Camera camera in cameras)
                    {
                        camera.orthographicSize = size;
                    }
                    zooming = false;
                }
            }
            else
            {
                zooming = false;
            }
        }
    }
    #endregion 

    #region Instance
    public static CameraFocus SceneInstance
    {
        get
        {
            // With no instance yet, creates a GameObject carrying a CameraFocus and returns
            // through a second getter call, which now finds the stored instance.
            if (_instance == null)
            {
                GameObject cameraFocus = new GameObject();
                cameraFocus.name = "CameraFocus";
                CameraFocus newController = (CameraFocus)cameraFocus.AddComponent<CameraFocus>();

                _instance = newController;
                return SceneInstance;
            }
            else
            {
                return _instance;
            }
        }
        set
        {
            if (_instance == null)
            {
                _instance = value;
            }
        }
    }
    #endregion

    void Start()
    {
        // The setter only stores this when no instance exists, so an earlier registered or created
        // instance wins.
        SceneInstance = this;

        if (affectedCameras != null && affectedCameras.Length > 0)
        {
            // The first camera's starting size becomes the zoom-out target.
            originalSize = affectedCameras[0].orthographicSize;
        }
    }
    
	// Update is called once per frame
	void Update () {
        if (focusObject != null)
        {
            CameraManager.SceneInstance.Pan(focusObject.transform.position);
            CameraManager.SceneInstance.AnchorToActor(focusObject);
            // Started every frame while focused. Calls made while a chain is running return
            // immediately, because the zooming flag is still set.
            CoroutineManager.Instance.StartCoroutine(ZoomIn(affectedCameras, focusSize, zoomSpeed));
            Time.timeScale = focusSpeed;

            // A new delayed clear starts on each focused frame, and each compares against the
            // actor it captured.
            CoroutineManager.Instance.StartCoroutine(DelayZoomout());
        } 
        else
        {
            CameraManager.SceneInstance.AnchorToActor(GameManager.SceneInstance.playerController);
            CoroutineManager.Instance.StartCoroutine(ZoomOut(affectedCameras, originalSize, zoomSpeed));
            Time.timeScale = 1;
        }
    }
}
