/*
 * Tags fields with a string id and an optional main flag, then turns a type's tagged fields into a
 * tree of GdocField records through reflection. GetGdocFields reads public, non-public, instance
 * and static fields and keeps each field's first GdocFieldAttribute. When the id is "PROXY_FIELD",
 * it recurses into the field's declared type to fill childFields. StringFormattableList builds its
 * items from a semicolon-separated string, creating one new T per segment.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class GdocFieldAttribute : PropertyAttribute
{
	public static Color LINKED_FIELD = new Color(0f, 0.9f, 1f);
	public static Color LINKED_FIELD_MAIN = new Color(0.9f, 0.9f, 0f);

	public string name = string.Empty;
	public bool isMainParam = false;
	/// <summary>
	/// Compares against the same marker string as GdocField.ID_PROXY; GetGdocFields expands proxy
	/// fields into child fields.
	/// </summary>
	public bool isProxyField { get{return (name.CompareTo("PROXY_FIELD")==0)?true:false;}}

	public GdocFieldAttribute(string name)
	{
		this.name = name;
		isMainParam = false;
	}
	public GdocFieldAttribute(string name, bool isMainParam)
	{
		this.name = name;
		this.isMainParam = isMainParam;
	}
}


public class GdocField
{
	public const string ID_PROXY = "PROXY_FIELD";
	public bool isMainParam = false;
	public string id = string.Empty;
	public FieldInfo fieldInfo = null;
	public List<GdocField> childFields = new List<GdocField>();

	public GdocField(string name, bool isMainParam, FieldInfo info)
	{
		id = name;
		this.isMainParam = isMainParam;
		fieldInfo = info;
	}

	public bool isProxyParam { get{return (id.CompareTo(ID_PROXY)==0)?true:false;}}
}

[Serializable]
public class StringFormattableList<T> : List<T>, IStringFormattable where T : IStringFormattable
{
	public string ToString()
	{
		string result = string.Empty;
		foreach(IStringFormattable obj in this)
		{
			result += obj.ToString() + "-";
		}
		return result;
	}

	public IStringFormattable FromString(string str)
	{
		string[] members = str.Split(new Char [] {';'});
		foreach(string field in members)
		{
			// For "a;;b" the split gives "a", "" and "b"; the empty segment is skipped, so two
			// items are added.
			if(string.IsNullOrEmpty(field))
				continue;

			// T needs a public parameterless constructor, because Activator.CreateInstance builds
			// each item before FromString fills it.
			T proxy = (T)Activator.CreateInstance(typeof(T));
			proxy = (T)(object)proxy.FromString(field);
			this.Add(proxy);
		}

		return this;
	}
}



public class GdocHelpers
{
	public static List<GdocField> GetGdocFields(Type type)
	{
		FieldInfo[] allClassFields = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
		List<GdocField> goodList = new List<GdocField>();
		
		foreach(FieldInfo item in allClassFields)
		{
			// Inherited attributes are ignored, and only the first match is used.
			object[] attributes = item.GetCustomAttributes(typeof(GdocFieldAttribute), false);
			if(attributes.Length > 0)
			{
				GdocFieldAttribute attribute = attributes[0] as GdocFieldAttribute;
				if(attribute != null)
				{
					GdocField gdocItem = new GdocField(attribute.name, attribute.isMainParam, item);

					if(gdocItem.isProxyParam)
					{
						Type customType = item.FieldType;
						gdocItem.childFields = GetGdocFields(customType);
					}

					goodList.Add(gdocItem);
				}
			}
		}

		return goodList;
	}
}
