using UnityEngine;

/// <summary>
/// Moves this object along the XP slider so it sits at the fill point: a 300-wide widget at value
/// 0.5 places it at local x 150.
/// </summary>
public class ParticleFollow : MonoBehaviour {

    public UISlider slidingXP;
    public UIWidget sliderWidget;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Debug.Log(sliderWidget.width);
        Debug.Log(slidingXP.value);
        // Only x changes; y and z keep their current local values.
        transform.localPosition = new Vector3(
            sliderWidget.width * slidingXP.value,
            transform.localPosition.y,
            transform.localPosition.z);
	}
}
