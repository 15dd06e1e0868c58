using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The player's settings, saved to their own xml file beside PlayerData's. Volumes are mixer
/// levels in dB (0 is full volume).
/// </summary>
[XmlRoot("Options")]
public class Options {
	public float musicVolume;
	public float soundFXVolume;
	public bool vibrationOn;
	public bool autoLootOn;
	public bool simpleControlsOverlay;
	public bool fullscreenControlsOverlay;
	public string activeControlScheme;

	/// <summary>
	/// The path to the xml file with the file extension included.
	/// </summary>
	public static string FullPath {
		get { return Application.persistentDataPath + "/" + FileName; }
	}

	/// <summary>
	/// The name of the xml file with the file extension.
	/// </summary>
	public static string FileName {
		get { return typeof(Options).ToString() + ".xml"; }
	}

	/// <summary>
	/// Create a completely new xml, and save to disk.
	/// </summary>
	public static Options CreateXML()
	{
		Logger.Log("Creating new " + FileName);
		Options serializable = new Options();
		serializable.Initialize();
		serializable.SaveXML();
		return serializable;
	}

	/// <summary>
	/// Load the xml from local storage. Null when there is no file; an unreadable file is replaced
	/// with new defaults.
	/// </summary>
	public static Options LoadXML()
	{
		if (!File.Exists(FullPath)) {
			Logger.LogWarning(FileName + " Loading Failed: file does not exist.");
			return null;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(Options));
		try {
			using (FileStream readStream = new FileStream(FullPath, FileMode.Open)) {
				return (Options)serializer.Deserialize(readStream);
			}
		}
		catch {
			Logger.LogError("ERROR: Failed to deserialize " + FileName + ". Creating new XML file...");
			return CreateXML();
		}
	}

	/// <summary>
	/// Save the xml to local storage.
	/// </summary>
	public void SaveXML()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(Options));
		using (FileStream writeStream = new FileStream(FullPath, FileMode.Create)) {
			serializer.Serialize(writeStream, this);
		}
		Debug.Log("Saved " + FileName + " to local storage.");
	}

	/// <summary>
	/// Sets brand new default values: full volume, vibration on, auto-loot off (the first
	/// level's tutorial turns it on), no control overlays, control scheme "TypeA".
	/// </summary>
	public void Initialize()
	{
		musicVolume = 0f;
		soundFXVolume = 0f;
		vibrationOn = true;
		autoLootOn = false;
		simpleControlsOverlay = false;
		fullscreenControlsOverlay = false;
		activeControlScheme = "TypeA";
	}
}
