#region Using

using UnityEngine;
using System;
using System.Collections.Generic;

#endregion // Using


/// <summary>
/// Static read-only accessors for device fields; each backing field is filled once from SystemInfo
/// or Application when the class is first touched.
/// </summary>
public class DeviceData : MonoBehaviour {
	
	#region Singleton
	public DeviceData() {}
	#endregion // Singleton
	
	#region Properties
	private static string _device_name = SystemInfo.deviceName; // MIGHT BE A PRIVACY ISSUE!!!
	public static string DeviceName {
		get { return _device_name; }
		private set { _device_name = value; }
	}
	
	private static string _device_type = Application.platform.ToString(); 
	public static string DeviceType {
		get { return _device_type; }
		private set { _device_type = value; }
	}

	private static string _device_os = SystemInfo.operatingSystem; 
	public static string DeviceOS {
		get
		{
			// The raw OS string is filtered to letters and spaces on every read, because TrimOS
			// never sets isOSTrimmed; re-filtering is harmless since the result already passes the
			// filter.
			if(!isOSTrimmed)
				DeviceOS = TrimOS( _device_os );
			
			return _device_os;
		}
		
		private set { _device_os = value; }
	}
	
	/// <summary>
	/// Starts from the same full OS string as _device_os; only the trimming step differs, keeping
	/// digits and dots here.
	/// </summary>
	private static string _device_os_version = SystemInfo.operatingSystem; 
	public static string DeviceOSVersion {
		get
		{
			// Trimmed once: TrimOSVersion sets isOSVersionTrimmed, so later reads return the
			// stored result.
			if(!isOSVersionTrimmed)
				DeviceOSVersion = TrimOSVersion(_device_os_version);
			
			return _device_os_version;
		}
		
		private set { _device_os_version = value; }
	}
	
	private static string _device_unique_id = SystemInfo.deviceUniqueIdentifier; 
	public static string DeviceUID {
		get { return _device_unique_id; }
		private set { _device_unique_id = value; }
	}
	#endregion // Properties
	
	#region Methods
	//////////////////////////////
	//
	// Operating System version strings have varying formats
	// as far as I can tell. Some end with "" while some end
	// with "()". They may also contain letters inbetween. This
	// method will sift the string to retain any digits and '.'
	// //
	private static bool isOSVersionTrimmed = false;
	/// <summary>
	/// Keeps only digits and '.', in order. Example: "iPhone OS 8.1.2" gives "8.1.2"; a string with
	/// no digits gives an empty string.
	/// </summary>
	private static string TrimOSVersion(string operating_system_version)
	{
		string os_version = string.Empty;
		
		for( int i = 0; i < operating_system_version.Length; ++i )
		{
			if( Char.IsDigit(operating_system_version[i]) || operating_system_version[i] == '.' ) // is a digit
				os_version += operating_system_version[i].ToString();
		} 
		
		isOSVersionTrimmed = true;
		
		return os_version;
	}
	
	/////////////////////////////
	//
	// Similar to Operating System trimming, I need to isolate
	// the OS the device is using. This method will sift the string
	// to retain any letters and spaces.
	// //
	private static bool isOSTrimmed = false;
	/// <summary>
	/// Keeps only letters and spaces, so digits and punctuation vanish but spaces around them stay.
	/// Example: "iPhone OS 8.1.2" gives "iPhone OS " with a trailing space.
	/// </summary>
	private static string TrimOS(string operating_system)
	{
		string os = string.Empty;
		
		for( int i = 0; i < operating_system.Length; ++i )
		{
			if( Char.IsLetter(operating_system[i]) || operating_system[i] == ' ') // is a letter
				os += operating_system[i].ToString();
		} 
		
		return os;
	}
	
	///////////////////////////////////
	//
	// used to compare the versions of two entities.
	// returns true if every version mark of 1 equals that of 2. ex. v1=2.0.1  v2 = 2.0.1
	// returns true; v1=2.0.1 v2=2.0.0 returns false;
	// //
	private static bool IsVersionsEqual(string version1, string version2, char seperator)
	{
		string temp = string.Empty;
		
		List<int> v1 = new List<int> ();
		List<int> v2 = new List<int> ();
		
		// will return true if equal...
		bool result = false;
		
		// A segment is stored when a separator follows it or the string ends. Example: "2.0.1"
		// yields [2, 0, 1].
		for( int i = 0; i < version1.Length; ++i )
		{
			if( Char.IsDigit(version1[i])) // parse the data from string to int
				temp += version1[i];
			else if( version1[i] == seperator ) // if it's a period (counting versions)
			{
				// Two separators in a row leave temp empty, ParseInt returns -1, and the whole
				// comparison returns false.
				int digit = ParseInt( temp ); // try to get the int value
				if( digit != -1 ) // parsed
				{
					v1.Add( digit );
					temp = string.Empty;
				}	
				else
				{
					Logger.Log("Could not compare...");
					return false;
				}
			}
		}
		if( temp.Length > 0 )
			v1.Add( ParseInt( temp ) );
		
		temp = string.Empty;
		for( int i = 0; i < version2.Length; ++i )
		{
			if( Char.IsDigit(version2[i])) // parse the data from string to int
				temp += version2[i];
			else if( version2[i] == seperator ) // if it's a period (counting versions)
			{
				int digit = ParseInt( temp ); // try to get the int value
				if( digit != -1 ) // parsed
				{
					v2.Add( digit );
					temp = string.Empty;
				}	
				else
				{
					Logger.Log("Could not compare...");
					return false;
				}
			}
		}
		if( temp.Length > 0 )
			v2.Add( ParseInt( temp ) );
		
		// compare version counts...
		// for loops will add '0's to ensure lists are the same length...
		while ( v1.Count != v2.Count)
		{
			if ( v1.Count > v2.Count ) // count can now be evenly comapred
			{
				int difference = v1.Count - v2.Count;
				
				for ( int i = 0; i < difference; i++ )
				{
					v2.Add(0);
				}
			}
			if ( v1.Count < v2.Count )
			{
				int difference = v2.Count - v1.Count;
				
				for (int i = 0; i < difference; i++)
				{
					v1.Add (0);
				}
			}
		}
		
		// Scan the lists for differences is OS version...
		if (v1.Count == v2.Count)
		{
			// Two empty lists skip this loop and leave result false, so versions with no digits
			// never compare as equal.
			for (int i = 0; i < v1.Count; i++)
			{
				if(v1[i] == v2[i])
					result = true;
				else
				{
					result = false;
					break;
				}
			}
		}
		
		return result;
	}
	
	/////////////////////////////////////
	//
	// used to compare the versions of two entities.
	// returns true if version 1 is greater than version 2. ex. v1=2.5.7  v2 = 2.0.1
	// returns true; v1=2.0.0 v2=2.0.1 returns false (due to lesser mark);
	// //
	private static bool IsVersionOneGreater(string version1, string version2, char seperator)
	{
		string temp = string.Empty;
		
		List<int> v1 = new List<int> ();
		List<int> v2 = new List<int> ();
		
		// will return false if equal...
		bool result = false;
		
		for( int i = 0; i < version1.Length; ++i )
		{
			if( Char.IsDigit(version1[i])) // parse the data from string to int
				temp += version1[i];
			else if( version1[i] == seperator ) // if it's a period (counting versions)
			{
				int digit = ParseInt( temp ); // try to get the int value
				if( digit != -1 ) // parsed
				{
					v1.Add( digit );
					temp = string.Empty;
				}	
				else
				{
					Logger.Log("Could not compare...");
					return false;
				}
			}
		}
		if( temp.Length > 0 )
			v1.Add( ParseInt( temp ) );
		
		temp = string.Empty;
		for( int i = 0; i < version2.Length; ++i )
		{
			if( Char.IsDigit(version2[i])) // parse the data from string to int
				temp += version2[i];
			else if( version2[i] == seperator ) // if it's a period (counting versions)
			{
				int digit = ParseInt( temp ); // try to get the int value
				if( digit != -1 ) // parsed
				{
					v2.Add( digit );
					temp = string.Empty;
				}	
				else
				{
					Logger.Log("Could not compare...");
					return false;
				}
			}
		}
		if( temp.Length > 0 )
			v2.Add( ParseInt( temp ) );
		
		// compare version counts...
		// for loops will add '0's to ensure lists are the same length...
		while ( v1.Count != v2.Count)
		{
			if ( v1.Count > v2.Count ) // count can now be evenly comapred
			{
				int difference = v1.Count - v2.Count;
				
				for ( int i = 0; i < difference; i++ )
				{
					v2.Add(0);
				}
			}
			if ( v1.Count < v2.Count )
			{
				int difference = v2.Count - v1.Count;
				
				for (int i = 0; i < difference; i++)
				{
					v1.Add (0);
				}
			}
		}
		
		// Scan the lists for differences is OS version...
		if (v1.Count == v2.Count)
		{
			// The first differing segment decides; if every segment is equal the result stays
			// false.
			for (int i = 0; i < v1.Count; i++)
			{
				if(v1[i] == v2[i])
					continue; // do nothing
				
				else if (v1[i] < v2[i])
				{
					result = false;
					break;
				}
				
				// else (v1[i] > v2[i])
				result = true;
				break;
			}
		}
		
		return result;
	}

	///////////////////////////////
	//
	// Attempts to parse an int out of a string...
	// returns -1 if failed (invalid int...), otherwise, returns the int that was naturally there
	// //
	private static int ParseInt(string stringInt)
	{
		// -1 marks failure, so an actual "-1" input cannot be told apart from a parse error.
		int result = -1;
		
		try {
			result = Int32.Parse( stringInt );
		}catch( Exception e ) {
			Logger.Log("An error occured when parsing..." + e.StackTrace);
		}
		
		return result;
	}
	#endregion // Methods
}
