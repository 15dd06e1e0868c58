/// <summary>
/// The NGUI event a GUIButton reacts to.
/// </summary>
public enum NGUIEventType {
	ONCLICK,
	ONDOUBLECLICK,
	ONPRESS,
	ONRELEASE,
	ONLONGPRESS,
	ONSELECT
}
