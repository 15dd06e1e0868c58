using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed list of values kept in the save files. XmlSerializer writes its entries with each
/// value's type, so every concrete value type must be known to the serializer (PlayerData.extraTypes).
/// With auto-created entries on, GetValue stores a new value under a missing key; the lists whose
/// keys mean "owned" turn it off. The setting is itself an entry, so it survives the save.
/// </summary>
[Serializable]
public class KeyValueList : List<KeyValueList.Entry>
{
	public const string KEY_AUTO_CREATE = "Auto Create Entries";

	[Serializable]
	public class Entry
	{
		public string Key;
		public object Value;

		public Entry()
		{
		}

		public Entry(string key, object value)
		{
			Key = key;
			Value = value;
		}

		public static implicit operator KeyValuePair<string, object>(Entry entry)
		{
			return new KeyValuePair<string, object>(entry.Key, entry.Value);
		}

		public static implicit operator Entry(KeyValuePair<string, object> pair)
		{
			return new Entry(pair.Key, pair.Value);
		}
	}

	public KeyValueList()
	{
	}

	public KeyValueList(bool autoCreateEntries)
	{
		Add(KEY_AUTO_CREATE, autoCreateEntries);
	}

	private bool AutoCreateEntries {
		get {
			Entry entry = GetEntry(KEY_AUTO_CREATE);
			return entry == null || (bool)entry.Value;
		}
	}

	private Entry GetEntry(string key)
	{
		return Find(x => x.Key == key);
	}

	public bool Contains(string key)
	{
		return key != null && GetEntry(key) != null;
	}

	/// <summary>
	/// Appends the entry. The auto-create setting stays a single entry: adding it again replaces its
	/// value (XmlSerializer adds the saved one to a list whose constructor already added it).
	/// </summary>
	public new void Add(Entry entry)
	{
		Entry setting = entry.Key == KEY_AUTO_CREATE ? GetEntry(KEY_AUTO_CREATE) : null;
		if (setting != null) {
			setting.Value = entry.Value;
		}
		else {
			base.Add(entry);
		}
	}

	public void Add(string key, object value)
	{
		Add(new Entry(key, value));
	}

	public void SetValue(string key, object value)
	{
		Entry entry = GetEntry(key);
		if (entry != null) {
			entry.Value = value;
		}
		else {
			Add(key, value);
		}
	}

	public bool Remove(string key)
	{
		Entry entry = GetEntry(key);
		return entry != null && Remove(entry);
	}

	/// <summary>
	/// A missing key gives default(T); when entries are auto-created it gives and stores a new T
	/// instead (default(T) for a type without a parameterless constructor, such as string). A null
	/// key gives default(T) and stores nothing.
	/// </summary>
	public T GetValue<T>(string key)
	{
		if (key == null) {
			return default(T);
		}
		Entry entry = GetEntry(key);
		if (entry == null) {
			T value = default(T);
			if (AutoCreateEntries) {
				Type type = typeof(T);
				if (type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) {
					value = Activator.CreateInstance<T>();
				}
				Add(key, value);
			}
			return value;
		}
		return entry.Value == null ? default(T) : (T)entry.Value;
	}

	/// <summary>
	/// A missing key gives defaultValue, stored when entries are auto-created.
	/// </summary>
	public T GetValue<T>(string key, T defaultValue)
	{
		if (key == null) {
			return defaultValue;
		}
		Entry entry = GetEntry(key);
		if (entry == null) {
			if (AutoCreateEntries) {
				Add(key, defaultValue);
			}
			return defaultValue;
		}
		return entry.Value == null ? default(T) : (T)entry.Value;
	}
}
