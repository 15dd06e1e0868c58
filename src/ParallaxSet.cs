using System;
using UnityEngine;

/// <summary>
/// One parallax layer: CameraManager moves parallaxObject by the camera's movement times
/// parallaxScale.
/// </summary>
[Serializable]
public class ParallaxSet {
	public Transform parallaxObject;
	public float parallaxScale = 1f;
}
