using UnityEngine;

/// <summary>
/// Editor hint: shows a string field as a multi-line text box with a label and a size. No
/// runtime effect.
/// </summary>
public class LongStringAttribute : PropertyAttribute {
	public string label = string.Empty;
	public int size;

	public LongStringAttribute(string label)
	{
		this.label = label;
	}

	public LongStringAttribute(string label, int size)
	{
		this.label = label;
		this.size = size;
	}

	public LongStringAttribute(int size)
	{
		this.size = size;
	}
}
