/*
 * Keeps a set of game databases in step with worksheets of a spreadsheet web service, using HTTP
 * GET URLs that carry the spreadsheet id, sheet, password and action. Every exchange becomes a
 * GdocRequest in a FIFO queue, which the UpdateQueues coroutine drains: uploads may start only
 * while no download or sheet-management request is active, and downloads and management requests
 * only run alone. A download leaves its parsed rows in the shared ssObjects array.
 * _UpdateLocalDatabase reads that array once its request has left both queues and turns the rows
 * into records through reflection. UpdateGdocsDatabase queues a clear, one upload per record and a
 * sort, while UpdateAllLocalDatabases first fetches the Versions sheet and then queues a download
 * for each database whose remote version is newer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Linq;
using LitJson_GSFU;

/// <summary>
/// The queue is drained only by the coroutine that Start launches, so requests queued before Start
/// wait in pendingRequests until then.
/// </summary>
public class UnityDataConnector : MonoBehaviour {
	
	// base url of webservice
	public string webServiceUrl = string.Empty;
	// spreadsheet id of spreadsheet to load
	public string spreadsheetId = string.Empty;
	// password
	public string password = string.Empty;
	// max time to wait for an http request to return
	public float maxWaitTime = 10.0f;
	
	// keys for each spreadsheet
	public Dictionary<string, string> worksheets = new Dictionary<string, string>();
	/// <summary>
	/// Together with worksheets, keyed by the DATABASETYPE type names and VERSIONS. worksheets
	/// gives the sheet name put into every URL, and this one gives the sortcollumn value for
	/// ManageData's sort request. Initialize replaces both with fresh dictionaries, so any entries
	/// added before it runs are lost.
	/// </summary>
	public Dictionary<string, string> sortParams = new Dictionary<string, string>();
	
	// Actions serverside
	private const string ACTION_GET_CHARACTER_DATA = "GetData";
	/// <summary>
	/// Every download uses the same server action, so downloads of different databases differ only
	/// in the sheet parameter of the URL.
	/// </summary>
	private const string ACTION_GET_ITEM_DATA = "GetData";
	private const string ACTION_GET_KILL_COMBO_DATA = "GetData";
	private const string ACTION_GET_LOOT_DATA = "GetData";
	private const string ACTION_GET_SKILL_DATA = "GetData";
	private const string ACTION_GET_TIP_DATA = "GetData";
	private const string ACTION_GET_WEAPON_DATA = "GetData";
	private const string ACTION_GET_ZOMBIE_DATA = "GetData";
	private const string ACTION_GET_LEVEL_DATA = "GetData";
	private const string ACTION_GET_VERSION_DATA = "GetData";
	
	/// <summary>
	/// Uploads name a different action per database, which GetAction picks from the database key.
	/// </summary>
	private const string ACTION_SET_CHARACTER_DATA = "SetCharacterData";
	private const string ACTION_SET_ITEM_DATA = "SetItemData";
	private const string ACTION_SET_KILL_COMBO_DATA = "SetKillComboData";
	private const string ACTION_SET_LOOT_DATA = "SetLootData";
	private const string ACTION_SET_SKILL_DATA = "SetSkillData";
	private const string ACTION_SET_TIP_DATA = "SetTipData";
	private const string ACTION_SET_WEAPON_DATA = "SetWeaponData";
	private const string ACTION_SET_ZOMBIE_DATA = "SetZombieData";
	private const string ACTION_SET_LEVEL_DATA = "SetLevelData";
	
	/// <summary>
	/// Sheet-management actions: ManageData sends the sort with a sortcollumn value and the clear
	/// with none.
	/// </summary>
	private const string ACTION_MANAGE_SORT = "SortSheet";
	private const string ACTION_MANAGE_CLEAR = "ClearSheet";
	
	/// <summary>
	/// Scheduling categories stored in GdocRequest.requestType; UpdateQueues uses them to decide
	/// which requests may run together.
	/// </summary>
	private const string ACTIONTYPE_UPLOAD = "Upload";
	private const string ACTIONTYPE_DOWNLOAD = "Download";
	private const string ACTIONTYPE_MANAGE = "General";
	
	/// <summary>
	/// The keys are the types' full names from ToString, so they include any namespace. They are
	/// static fields rather than constants because typeof is not a compile-time constant, which is
	/// why GetAction compares against them with if chains instead of case labels.
	/// </summary>
	private static string DATABASETYPE_CHARACTER = typeof(CharacterDatabase).ToString();
	private static string DATABASETYPE_ITEM = typeof(ItemDatabase).ToString();
	private static string DATABASETYPE_KILL_COMBO = typeof(KillComboDatabase).ToString();
	private static string DATABASETYPE_LOOT = typeof(LootDatabase).ToString();
	private static string DATABASETYPE_SKILL = typeof(SkillDatabase).ToString();
	private static string DATABASETYPE_TIP = typeof(TipDatabase).ToString();
	private static string DATABASETYPE_WEAPON = typeof(WeaponDatabase).ToString();
	private static string DATABASETYPE_ZOMBIE = typeof(ZombieDatabase).ToString();
	private static string DATABASETYPE_LEVEL = typeof(LevelDatabase).ToString();
	/// <summary>
	/// Key of the version sheet, which has no database type; GetAction gives it a download action
	/// but no upload action.
	/// </summary>
	private static string VERSIONS = "Versions";
	
	/// <summary>
	/// Progress text set by the request coroutines; each request overwrites it when it starts.
	/// </summary>
	private string currentStatus;
	
	/// <summary>
	/// Requests wait here in FIFO order. UpdateQueues only ever looks at the head, so a request
	/// that cannot start yet also holds back everything queued behind it.
	/// </summary>
	private Queue<GdocRequest> pendingRequests = new Queue<GdocRequest>();
	/// <summary>
	/// Requests that have been dequeued but whose coroutine has not finished. Each request
	/// coroutine removes its own entry on every exit path, and that removal is how waiters and the
	/// scheduling checks learn the request is done.
	/// </summary>
	private List<GdocRequest> activeRequests = new List<GdocRequest>();
	
	/// <summary>
	/// Parsed rows of the most recent download, one JsonData per sheet row. _GetData writes it and
	/// _UpdateLocalDatabase reads it; UpdateQueues lets only one download be active at a time.
	/// </summary>
	private JsonData[] ssObjects;
	
	// remote versions from the last version check, applied to each database once its download succeeds
	private VersionCheck pendingVersions;
	
	/// <summary>
	/// Guards Initialize, which is called both by Start and by every _UpdateLocalDatabase, so the
	/// dictionaries are built only once.
	/// </summary>
	private bool _initialized = false;
	
	//Bools for update checks
	public bool UpdateSkills = false;
	/// <summary>
	/// CheckDatabaseVersions sets each flag when the local versionID is lower than the remote one,
	/// and UpdateAllLocalDatabases reads them. Only the next check resets them; a finished download
	/// does not.
	/// </summary>
	public bool UpdateItems = false;
	public bool UpdateTips = false;
	public bool UpdateCharacters = false;
	public bool UpdateKillCombos = false;
	public bool UpdateLoot = false;
	public bool UpdateWeapons = false;
	public bool UpdateZombies = false;
	public bool UpdateLevels = false;
	
	// options for the on-screen GUI
	private Rect guiBoxRect;
	private Rect guiButtonRect;
	private Rect guiButtonRect2;
	private Rect guiButtonRect3;
	
	/// <summary>
	/// requestType holds an ACTIONTYPE constant and drives scheduling, actionType holds the server
	/// action that is also embedded in the URL, and connectionString is the complete request URL.
	/// Equals is not overridden, so the queue lookups compare instances by reference and each
	/// instance stands for one send.
	/// </summary>
	public class GdocRequest
	{
		public string requestType;
		public string actionType;
		public string connectionString;
		
		public GdocRequest(string requestType, string actionType, string connectionString)
		{
			this.requestType = requestType;
			this.actionType = actionType;
			this.connectionString = connectionString;
		}
		
		public override string ToString ()
		{
			return "Request Type: " + requestType + ", Action: " + actionType + ", Connection: " + connectionString;
		}
	}
	
	public bool debugMode = false;
	
	/// <summary>
	/// Always true inside the editor, so request and response logging runs there whatever debugMode
	/// says; in a build it follows debugMode.
	/// </summary>
	public bool DebugMode
	{
		get
		{
			if(Application.isEditor)
			{
				return true;
			}
			return debugMode;
		}
	}
	
	/// <summary>
	/// True while anything is queued or running. Callers of UpdateAllLocalDatabases or
	/// UpdateGdocsDatabase can poll it to learn when all the work they started has finished.
	/// </summary>
	public bool Working
	{
		get
		{
			if(Downloading || Uploading || Managing
				|| pendingRequests.Count > 0 || activeRequests.Count > 0)
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Each of these three properties scans activeRequests for a request of one category;
	/// UpdateQueues uses them to decide whether the head of the queue may start.
	/// </summary>
	private bool Downloading
	{
		get
		{
			return activeRequests.Find(x => x.requestType == ACTIONTYPE_DOWNLOAD ) != null;
		}
	}
	
	private bool Uploading
	{
		get
		{
			return activeRequests.Find(x => x.requestType == ACTIONTYPE_UPLOAD ) != null;
		}
	}
	
	private bool Managing
	{
		get
		{
			return activeRequests.Find(x => x.requestType == ACTIONTYPE_MANAGE ) != null;
		}
	}
	
	// sets up the worksheet lookups and starts processing the request queue
	void Start () 
	{
		Initialize();

		StartCoroutine(UpdateQueues());
	}

	/// <summary>
	/// Runs its body only on the first call, from Start or from the first download, so the tables
	/// exist before any URL is built. The Versions key gets a sheet name but no sort column.
	/// </summary>
	public void Initialize()
	{
		if(!_initialized)
		{
			_initialized = true;
			currentStatus = "Offline";
			worksheets = new Dictionary<string, string>();
			worksheets.Add(DATABASETYPE_CHARACTER, "Characters");
			worksheets.Add(DATABASETYPE_ITEM, "Items");
			worksheets.Add(DATABASETYPE_KILL_COMBO, "KillCombos");
			worksheets.Add(DATABASETYPE_LOOT, "Loot");
			worksheets.Add(DATABASETYPE_SKILL, "Skills");
			worksheets.Add(DATABASETYPE_TIP, "Tips");
			worksheets.Add(DATABASETYPE_WEAPON, "Weapons");
			worksheets.Add(DATABASETYPE_ZOMBIE, "Zombies");
			worksheets.Add(DATABASETYPE_LEVEL, "Levels");
			worksheets.Add(VERSIONS, "Versions");
			
			sortParams = new Dictionary<string, string>();
			sortParams.Add(DATABASETYPE_CHARACTER, "1");
			sortParams.Add(DATABASETYPE_ITEM, "1");
			sortParams.Add(DATABASETYPE_KILL_COMBO, "1");
			sortParams.Add(DATABASETYPE_LOOT, "1");
			sortParams.Add(DATABASETYPE_SKILL, "1");
			sortParams.Add(DATABASETYPE_TIP, "1");
			sortParams.Add(DATABASETYPE_WEAPON, "1");
			sortParams.Add(DATABASETYPE_ZOMBIE, "1");
			sortParams.Add(DATABASETYPE_LEVEL, "1");
		}
	}
	
	/// <summary>
	/// Runs for the object's lifetime and starts at most one request per pass, always the head of
	/// the queue. Uploads and management requests are awaited before the loop continues, so they
	/// run one at a time. A download is started without waiting, and while it is active the
	/// Downloading checks keep every other request from starting.
	/// </summary>
	IEnumerator UpdateQueues()
	{
		while(true)
		{
			if(pendingRequests.Count > 0)
			{
				// Peek rather than Dequeue, so a request leaves the queue only once it can start;
				// this keeps the send order equal to the queue order.
				GdocRequest request = pendingRequests.Peek();
				
				switch(request.requestType)
				{
				case ACTIONTYPE_UPLOAD:
					// No Uploading check is needed, because only this loop activates requests and
					// it awaits each upload, so none is active when the loop reaches this point.
					if(!Downloading && !Managing)
					{
						pendingRequests.Dequeue();
						activeRequests.Add(request);
						if(DebugMode)
						{
							Debug.Log("Sending request: " + request.requestType + ", Action: " + request.actionType);
						}
						// Awaited, so by the time the loop resumes, the request has already
						// removed itself from activeRequests.
						yield return StartCoroutine(_SendData(request));
					}
					break;
					
				case ACTIONTYPE_DOWNLOAD:
					if(!Downloading && !Uploading && !Managing)
					{
						pendingRequests.Dequeue();
						activeRequests.Add(request);
						if(DebugMode)
						{
							Debug.Log("Sending request: " + request.requestType + ", Action: " + request.actionType);
						}
						// Not awaited here; _UpdateLocalDatabase waits on the result instead, by
						// watching for this request to leave activeRequests.
						StartCoroutine(_GetData(request));
					}
					break;
					
				case ACTIONTYPE_MANAGE:
					if(!Downloading && !Uploading && !Managing)
					{
						pendingRequests.Dequeue();
						activeRequests.Add(request);
						if(DebugMode)
						{
							Debug.Log("Sending request: " + request.requestType + ", Action: " + request.actionType);
						}
						yield return StartCoroutine(_ManageData(request));
					}
					break;
				}
			}
			// One pass per frame. A head request whose conditions fail is retried on the next
			// frame and stays at the head.
			yield return null;
		}
	}
	
	/// <summary>
	/// Maps an ACTIONTYPE and a database key to the server action name. Download covers the nine
	/// databases and Versions, and upload covers only the nine databases. Any other pair, including
	/// every ACTIONTYPE_MANAGE call, returns an empty string, which is then sent as an empty action
	/// parameter.
	/// </summary>
	public string GetAction(string actionType, string context)
	{
		switch(actionType)
		{
		case ACTIONTYPE_UPLOAD:
			if(context == DATABASETYPE_CHARACTER)
			{
				return ACTION_SET_CHARACTER_DATA;
			}
			else if(context == DATABASETYPE_ITEM)
			{
				return ACTION_SET_ITEM_DATA;
			}
			else if(context == DATABASETYPE_KILL_COMBO)
			{
				return ACTION_SET_KILL_COMBO_DATA;
			}
			else if(context == DATABASETYPE_LOOT)
			{
				return ACTION_SET_LOOT_DATA;
			}
			else if(context == DATABASETYPE_SKILL)
			{
				return ACTION_SET_SKILL_DATA;
			}
			else if(context == DATABASETYPE_TIP)
			{
				return ACTION_SET_TIP_DATA;
			}
			else if(context == DATABASETYPE_WEAPON)
			{
				return ACTION_SET_WEAPON_DATA;
			}
			else if(context == DATABASETYPE_ZOMBIE)
			{
				return ACTION_SET_ZOMBIE_DATA;
			}
			else if(context == DATABASETYPE_LEVEL)
			{
				return ACTION_SET_LEVEL_DATA;
			}
			return string.Empty;
			
		case ACTIONTYPE_DOWNLOAD:
			if(context == DATABASETYPE_CHARACTER)
			{
				return ACTION_GET_CHARACTER_DATA;
			}
			else if(context == DATABASETYPE_ITEM)
			{
				return ACTION_GET_ITEM_DATA;
			}
			else if(context == DATABASETYPE_KILL_COMBO)
			{
				return ACTION_GET_KILL_COMBO_DATA;
			}
			else if(context == DATABASETYPE_LOOT)
			{
				return ACTION_GET_LOOT_DATA;
			}
			else if(context == DATABASETYPE_SKILL)
			{
				return ACTION_GET_SKILL_DATA;
			}
			else if(context == DATABASETYPE_TIP)
			{
				return ACTION_GET_TIP_DATA;
			}
			else if(context == DATABASETYPE_WEAPON)
			{
				return ACTION_GET_WEAPON_DATA;
			}
			else if(context == DATABASETYPE_ZOMBIE)
			{
				return ACTION_GET_ZOMBIE_DATA;
			}
			else if(context == DATABASETYPE_LEVEL)
			{
				return ACTION_GET_LEVEL_DATA;
			}
			else if(context == VERSIONS)
			{
				return ACTION_GET_VERSION_DATA;
			}
			return string.Empty;
			
		default:
			return string.Empty;
		}
	}
	
	// utility method for replacing URL-conflicting characters with safe alternatives. Names and
	// descriptions are escaped where they are added, so their %XX codes are left as they are.
	public string FormatURL(string url)
	{
		// Only spaces are replaced, so "Big Axe" becomes "Big%20Axe"; every other character passes
		// through unchanged.
		url = url.Replace(" ", "%20");
		return url;
	}
	
	/// <summary>
	/// Converts one JSON cell into the declared type of the target field, testing FieldType in the
	/// written order: the two enums, primitives, vectors, IStringFormattable types, arrays, then
	/// lists. Most branches parse the cell's text; bool.Parse ignores case, while Enum.Parse,
	/// int.Parse and float.Parse throw on text they cannot read. Nothing is caught here, so an
	/// exception ends the calling _UpdateLocalDatabase coroutine before it replaces the database
	/// arrays, although records already matched may have been changed in place.
	/// </summary>
	public object ExtractTypedValue(GdocField field, JsonData data)
	{
		object value = null;
		if(field.fieldInfo.FieldType == typeof(ItemType))
		{
			value = Enum.Parse(typeof(ItemType), data.ToString());
		}
		else if(field.fieldInfo.FieldType == typeof(SkillType))
		{
			value = Enum.Parse(typeof(SkillType), data.ToString());
		}
		else if(field.fieldInfo.FieldType == typeof(string))
		{
			value = data.ToString();
		}
		else if(field.fieldInfo.FieldType == typeof(int))
		{
			value = int.Parse(data.ToString());
		}
		else if(field.fieldInfo.FieldType == typeof(bool))
		{
			value = bool.Parse(data.ToString());
		}
		else if(field.fieldInfo.FieldType == typeof(float))
		{
			value = float.Parse(data.ToString());
		}
		else if(field.fieldInfo.FieldType == typeof(Vector2))
		{
			value = ConvertStringToVector2(data.ToString());
		}
		else if(field.fieldInfo.FieldType == typeof(Vector3))
		{
			value = ConvertStringToVector3(data.ToString());
		}
		else if(new List<Type>((field.fieldInfo.FieldType).GetInterfaces ()).Contains(typeof(IStringFormattable)))
		{
			
			// The instance comes from the parameterless constructor, and the value of FromString
			// is what gets stored, so FromString must return the parsed object rather than only
			// fill in the instance.
			IStringFormattable resultStringFormattable = null;
			ConstructorInfo ctor = field.fieldInfo.FieldType.GetConstructor (Type.EmptyTypes);
			if (ctor != null)
			{
				resultStringFormattable = (IStringFormattable)Activator.CreateInstance (field.fieldInfo.FieldType);
			}

			value = resultStringFormattable.FromString(data.ToString());
		}
		else if(field.fieldInfo.FieldType.IsArray)
		{
			// Arrays are filled only when the element type implements IStringFormattable. The text
			// is parsed by a StringFormattableList of that element type, which is reached through
			// reflection because the element type is known only at run time, and its ToArray
			// result becomes the value. An array of any other element type leaves value null, so
			// the field is set to null.
			Type type = field.fieldInfo.FieldType.GetElementType();
			if(new List<Type>((type).GetInterfaces ()).Contains(typeof(IStringFormattable)))
			{
				Type stringFormattableListType = typeof(StringFormattableList<>).MakeGenericType(type);
				object formattableList = Activator.CreateInstance(stringFormattableListType);
				
				MethodInfo fromStringMethodInfo = stringFormattableListType.GetMethod("FromString", new Type[]{typeof(string)});
				MethodInfo toArrayMethodInfo = stringFormattableListType.GetMethod("ToArray");
				
				fromStringMethodInfo.Invoke(formattableList, new object[]{data.ToString()});
				Type arrayType = type.MakeArrayType();
				Array array = Array.CreateInstance(arrayType, 0);
				array = (Array)toArrayMethodInfo.Invoke(formattableList, new object[]{});
				value = array;
			}
		}
		else if(field.fieldInfo.FieldType == typeof(List<string>))
		{
			value = SplitStringArray(data.ToString());
		}
		else if(field.fieldInfo.FieldType == typeof(List<SkillType>))
		{
			value = ConvertStringArrayToSkillTypeArray(data.ToString());
		}
		else
		{
			// Every other field type gets Convert.ChangeType applied to the JsonData object itself
			// rather than to its text.
			value = Convert.ChangeType(data, field.fieldInfo.FieldType);
		}
		
		return value;
	}

	/// <summary>
	/// Wraps an array in a StringFormattableList; UpdateGdocsDatabase hands the list's ToString
	/// output to ConvertFormattableStringToUrlString for skill and character ranks.
	/// </summary>
	public StringFormattableList<T> ConvertArrayToFormattableList<T>(T[] array) where T:IStringFormattable
	{
		StringFormattableList<T> list = new StringFormattableList<T>();
		list.AddRange(array);
		return list;
	}

	/// <summary>
	/// Writes each element followed by ';', so [1, 2] gives "1;2;" and an empty array gives an
	/// empty string; SplitStringArray reads this form back.
	/// </summary>
	public string ConvertArrayToString<T>(T[] array)
	{
		string s = string.Empty;
		foreach(T t in array)
		{
			s += t.ToString() + ";";
		}
		return s;
	}

	/// <summary>
	/// Splits on ';' and drops empty pieces, so trailing or doubled separators add nothing: "a;;b;"
	/// gives [a, b], and "" gives an empty list.
	/// </summary>
	public List<string> SplitStringArray(string stringArray)
	{
		string[] stringList = stringArray.Split(';');
		List<string> resultList = new List<string>();
		foreach(string s in stringList)
		{
			if(s != string.Empty)
			{
				resultList.Add(s);
			}
		}
		return resultList;
	}

	/// <summary>
	/// Each piece must be a SkillType member name or number, matched with case; Enum.Parse throws
	/// on anything else.
	/// </summary>
	public List<SkillType> ConvertStringArrayToSkillTypeArray(string stringArray)
	{
		List<string> stringList = SplitStringArray(stringArray);
		List<SkillType> typeList = new List<SkillType>();
		foreach(string s in stringList)
		{
			if(s != string.Empty)
			{
				typeList.Add((SkillType)Enum.Parse(typeof(SkillType), s));
			}
		}

		return typeList;
	}

	/// <summary>
	/// Joins the components with '-', so (1, 2.5, 3) gives "1-2.5-3"; ConvertStringToVector3 splits
	/// on the same character.
	/// </summary>
	public string ConvertVector3ToString(Vector3 v)
	{
		return v.x + "-" + v.y + "-" + v.z;
	}

	/// <summary>
	/// Reads the first three '-'-separated parts. Fewer than three parts throws
	/// IndexOutOfRangeException, and extra parts are ignored.
	/// </summary>
	public Vector3 ConvertStringToVector3(string s)
	{
		Vector3 v = new Vector3();
		string[] split = s.Split('-');
		v.x = Convert.ToSingle(split[0]);
		v.y = Convert.ToSingle(split[1]);
		v.z = Convert.ToSingle(split[2]);
		return v;
	}

	public string ConvertVector2ToString(Vector2 v)
	{
		return v.x + "-" + v.y;
	}

	/// <summary>
	/// Two-component form of the same format, used for loot sizes: "2-3" gives (2, 3).
	/// </summary>
	public Vector2 ConvertStringToVector2(string s)
	{
		Vector2 v = new Vector2();
		string[] split = s.Split('-');
		v.x = Convert.ToSingle(split[0]);
		v.y = Convert.ToSingle(split[1]);
		return v;
	}

	/// <summary>
	/// Always emits exactly size keys, named urlKey plus an index, so every row sends the same
	/// columns. Values come from list in order and the rest are left blank. With list [a, b], key
	/// "wpn" and size 3, the result is "&amp;wpn0=a&amp;wpn1=b&amp;wpn2=". A null list gives three
	/// blank values, and entries past size are dropped. Values are appended without escaping.
	/// </summary>
	public string ConvertListToUrlString<T>(List<T> list, string urlKey, int size)
	{
		string urlListString = string.Empty;
		for(int i = 0; i < size; ++i)
		{
			urlListString += "&" + urlKey + i + "=";
			if(list != null && i < list.Count)
			{
				urlListString += list[i];
			}
		}
		
		return urlListString;
	}
	
	/// <summary>
	/// Flattens a grid into query keys. The text is split on '-' and read listSize values per row,
	/// then emitted as maxSize rows of urlKeys[0..listSize-1], each key suffixed with the row
	/// index; rows at or past numLists get blank values. For example, "1-10-5-2-20-6" with keys
	/// rnk, gldcst and mod, numLists 2, listSize 3 and maxSize 5 gives
	/// "&amp;rnk0=1&amp;gldcst0=10&amp;mod0=5&amp;rnk1=2&amp;gldcst1=20&amp;mod1=6", followed by
	/// blank rnk2 through mod4. An empty string blanks every value.
	/// </summary>
	public string ConvertFormattableStringToUrlString(string list, string[] urlKeys, int numLists, int listSize, int maxSize)
	{
		string urlListString = string.Empty;
		string[] listArray;
		if(list != string.Empty)
		{
			listArray = list.Split('-');
		}
		else
		{
			listArray = null;
		}
		
		for(int i = 0; i < maxSize; ++i)
		{
			for(int j = 0; j < listSize; j++)
			{
				urlListString += "&" + urlKeys[j] + i + "=";
				if(listArray != null && i < numLists)
				{
					urlListString += listArray[i*listSize+j];
				}
			}
		}
		
		return urlListString;
	}

	/// <summary>
	/// Same layout as ConvertFormattableStringToUrlString, but the text is split on '_'. The weapon
	/// upload joins its ranks with '_', so each rank's ToString must itself contribute listSize
	/// '_'-separated values for row i to start at part i times listSize.
	/// </summary>
	public string ConvertFormattableStringToUrlString2(string list, string[] urlKeys, int numLists, int listSize, int maxSize)
	{
		string urlListString = string.Empty;
		string[] listArray;
		if(list != string.Empty)
		{
			listArray = list.Split('_');
		}
		else
		{
			listArray = null;
		}
		
		for(int i = 0; i < maxSize; ++i)
		{
			for(int j = 0; j < listSize; j++)
			{
				urlListString += "&" + urlKeys[j] + i + "=";
				if(listArray != null && i < numLists)
				{
					urlListString += listArray[i*listSize+j];
				}
			}
		}
		
		return urlListString;
	}
	
	/// <summary>
	/// Recomputes every Update flag from scratch against a freshly downloaded VersionCheck. A flag
	/// is set only when the local versionID is strictly lower: local 3 against remote 4 triggers a
	/// download, while 4 against 4, or 5 against 4, does not. It is a coroutine so that
	/// _UpdateLocalDatabase can await it, and it finishes after one frame.
	/// </summary>
	public IEnumerator CheckDatabaseVersions(VersionCheck vCheck)
	{
		UpdateSkills = false;
		UpdateItems = false;
		UpdateTips = false;
		UpdateCharacters = false;
		UpdateKillCombos = false;
		UpdateLoot = false;
		UpdateWeapons = false;
		UpdateZombies = false;
		UpdateLevels = false;
		
		// The local versionID is raised to the remote value only after that sheet's download
		// succeeds, so a failed download leaves the sheet to be fetched again.
		pendingVersions = vCheck;
		if(SkillDatabase.Asset.versionID < vCheck.skillsVersionID)
		{
			UpdateSkills = true;
		}
		
		if(ItemDatabase.Asset.versionID < vCheck.itemsVersionID)
		{
			UpdateItems = true;
		}
		
		if(TipDatabase.Asset.versionID < vCheck.tipsVersionID)
		{
			UpdateTips = true;
		}
		
		if(CharacterDatabase.Asset.versionID < vCheck.charactersVersionID)
		{
			UpdateCharacters = true;
		}
		
		if(KillComboDatabase.Asset.versionID < vCheck.killCombosVersionID)
		{
			UpdateKillCombos = true;
		}
		
		if(LootDatabase.Asset.versionID < vCheck.lootVersionID)
		{
			UpdateLoot = true;
		}
		
		if(WeaponDatabase.Asset.versionID < vCheck.weaponsVersionID)
		{
			UpdateWeapons = true;
		}
		
		if(ZombieDatabase.Asset.versionID < vCheck.zombiesVersionID)
		{
			UpdateZombies = true;
		}
		
		if(LevelDatabase.Asset.versionID < vCheck.levelsVersionID)
		{
			UpdateLevels = true;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Zeroes every local versionID, so the next version check flags each database whose remote
	/// version is above zero. The Update flags themselves are not touched.
	/// </summary>
	public void ResetDatabaseVersions()
	{
		SkillDatabase.Asset.versionID = 0;
		ItemDatabase.Asset.versionID = 0;
		TipDatabase.Asset.versionID = 0;
		CharacterDatabase.Asset.versionID = 0;
		KillComboDatabase.Asset.versionID = 0;
		LootDatabase.Asset.versionID = 0;
		WeaponDatabase.Asset.versionID = 0;
		ZombieDatabase.Asset.versionID = 0;
		LevelDatabase.Asset.versionID = 0;
	}
	
	/// <summary>
	/// Downloads the Versions sheet and awaits the check, then starts one download per flagged
	/// database without waiting for it. Each of those downloads is queued immediately, in the order
	/// written, and they then run one after another. The routine ends as soon as they are queued,
	/// not when the data arrives, so callers that need the new data should wait for Working to turn
	/// false.
	/// </summary>
	public IEnumerator UpdateAllLocalDatabases()
	{
		yield return StartCoroutine(_UpdateLocalDatabase(VERSIONS));
		
		// If the Versions download fails, CheckDatabaseVersions never runs and the flags keep
		// their values from the previous check.
		int changes = 0;
		if(UpdateSkills)
		{
			UpdateLocalDatabase(typeof(SkillDatabase).ToString());
			changes++;
		}
		
		if(UpdateItems)
		{
			UpdateLocalDatabase(typeof(ItemDatabase).ToString());
			changes++;
		}
		
		if(UpdateTips)
		{
			UpdateLocalDatabase(typeof(TipDatabase).ToString());
			changes++;
		}
		
		if(UpdateCharacters)
		{
			UpdateLocalDatabase(typeof(CharacterDatabase).ToString());
			changes++;
		}
		
		if(UpdateKillCombos)
		{
			UpdateLocalDatabase(typeof(KillComboDatabase).ToString());
			changes++;
		}
		
		if(UpdateLoot)
		{
			UpdateLocalDatabase(typeof(LootDatabase).ToString());
			changes++;
		}
		
		if(UpdateWeapons)
		{
			UpdateLocalDatabase(typeof(WeaponDatabase).ToString());
			changes++;
		}
		
		if(UpdateZombies)
		{
			UpdateLocalDatabase(typeof(ZombieDatabase).ToString());
			changes++;
		}
		
		if(UpdateLevels)
		{
			UpdateLocalDatabase(typeof(LevelDatabase).ToString());
			changes++;
		}
		
		if(changes > 0)
		{
			while(pendingRequests.Count == 0)
			{
				yield return null;
			}
		}
		
		Debug.Log ("Updating " + changes + " databases.");
	}
	
	/// <summary>
	/// Starts the download without waiting for it; the caller gets no completion signal other than
	/// Working turning false.
	/// </summary>
	public void UpdateLocalDatabase(string databaseName)
	{
		StartCoroutine(_UpdateLocalDatabase(databaseName));
	}

	/// <summary>
	/// Rebuilds one worksheet from the local asset by queuing a clear, one upload per record, and a
	/// sort. ManageData enqueues the clear straight away, the uploads collect in a list and join
	/// the queue after the switch, and the sort comes last, so the FIFO order is clear, uploads,
	/// sort. Each record becomes one GET URL with its columns as query parameters, and free-text
	/// values are escaped with Uri.EscapeDataString.
	/// </summary>
	public void UpdateGdocsDatabase(string databaseName)
	{
		List<GdocRequest> requests = new List<GdocRequest>();
		
		// The literal case labels must equal the keys callers pass, which elsewhere come from
		// typeof(...).ToString(); this holds only while the database types are in no namespace.
		switch(databaseName)
		{
		case "SkillDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);
			
			foreach(SkillData skill in SkillDatabase.Asset.skillDatas)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				// Perk ranks become up to five rows of rnk, gldcst and mod keys. The bare ranks
				// parameter just before them is sent with an empty value.
				string[] urlKeys = {"rnk", "gldcst", "mod"};
				
				string connectionString = webServiceUrl
					+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&id=" + skill.skillType.ToString()
						+ "&name=" + Uri.EscapeDataString(skill.displayName)
						+ "&purchasable=" + skill.isPurchasable.ToString()
						+ "&description=" + Uri.EscapeDataString(skill.description)
						+ "&killsrequired=" + skill.progressionData.killsNeeded.ToString()
						+ "&ranks=" + ConvertFormattableStringToUrlString( ConvertArrayToFormattableList(skill.perkRanks).ToString(), urlKeys, skill.perkRanks.Length, urlKeys.Length, 5)
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "ItemDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);
			
			// Loot and consumable items go to the same sheet, and the download separates them
			// again by itemType.
			foreach(ItemData item in ItemDatabase.Asset.loot)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&id=" + item.itemName
						+ "&itemtype=" + item.itemType.ToString()
						+ "&name=" + Uri.EscapeDataString(item.displayName)
						+ "&unique=" + item.unique.ToString()
						+ "&purchasable=" + item.isPurchasable.ToString()
						+ "&price=" + item.goldCost.ToString()
						+ "&description=" + Uri.EscapeDataString(item.description)
						+ "&killsrequired=" + item.progressionData.killsNeeded.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			
			foreach(ItemData item in ItemDatabase.Asset.consumables)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&id=" + item.itemName
						+ "&itemtype=" + item.itemType.ToString()
						+ "&name=" + Uri.EscapeDataString(item.displayName)
						+ "&unique=" + item.unique.ToString()
						+ "&purchasable=" + item.isPurchasable.ToString()
						+ "&price=" + item.goldCost.ToString()
						+ "&description=" + Uri.EscapeDataString(item.description)
						+ "&killsrequired=" + item.progressionData.killsNeeded.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "TipDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);

			foreach(TipData tip in TipDatabase.Asset.tips)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&tipname=" + Uri.EscapeDataString(tip.tipName)
						+ "&tipcontent=" + Uri.EscapeDataString(tip.tipContent)
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "CharacterDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);

			foreach(CharacterData character in CharacterDatabase.Asset.characterDatas)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				// Character ranks fill up to ten rows of four keys each. The unique weapon, level
				// 1 to 3 combo and perk lists are padded to 10, 3, 3, 3 and 5 keys, so every row
				// has the same columns, and the player progression columns are sent blank on
				// character rows.
				string[] urlKeys = {"rnk", "gldcst", "maxhp", "weightcap"};
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&name=" + Uri.EscapeDataString(character.name)
						+ "&walkspeed=" + character.walkSpeedPx.ToString()
						+ "&runspeed=" + character.runSpeedPx.ToString()
						+ "&description=" + Uri.EscapeDataString(character.description)
						+ "&purchasable=" + character.isPurchasable.ToString()
						+ "&wpns="
						+ "&lvl1cmbs="
						+ "&lvl2cmbs="
						+ "&lvl3cmbs="
						+ "&perks="
						+ "&ranks="
						+ "&playerprog="
						+ ConvertListToUrlString(character.uniqueWeapons, "wpn", 10)
						+ ConvertListToUrlString(character.uniqueLevel1Combos, "lvl1cmb", 3)
						+ ConvertListToUrlString(character.uniqueLevel2Combos, "lvl2cmb", 3)
						+ ConvertListToUrlString(character.uniqueLevel3Combos, "lvl3cmb", 3)
						+ ConvertListToUrlString(character.uniquePerks, "perk", 5)
						+ ConvertFormattableStringToUrlString( ConvertArrayToFormattableList(character.characterRanks).ToString(), urlKeys, character.characterRanks.Length, urlKeys.Length, 10)
						+ "&playerprog0="
						+ "&playerprog1="
						+ "&playerprog2="
						+ "&playerprog3="
						+ "&playerprog4="
						+ "&playerprog5="
						+ "&playerprog6="
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			
			// here we create our player progress data, which should be in 7 lots of string formattables
			{
				// One extra row follows all the characters. Every character column is sent blank,
				// and only playerprog0 to playerprog6 carry values, taken one per key from the
				// '-'-split text of GetPlayerProgressionData. The download treats the last sheet
				// row as this row, so it has to stay last.
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				string[] urlKeys = {"playerprog"};
				
				string connectionString = webServiceUrl
					+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&name="
						+ "&walkspeed="
						+ "&runspeed="
						+ "&description="
						+ "&purchasable="
						+ "&wpns="
						+ "&lvl1cmbs="
						+ "&lvl2cmbs="
						+ "&lvl3cmbs="
						+ "&perks="
						+ "&ranks="
						+ "&playerprog="
						+ "&wpn0="
						+ "&wpn1="
						+ "&wpn2="
						+ "&wpn3="
						+ "&wpn4="
						+ "&wpn5="
						+ "&wpn6="
						+ "&wpn7="
						+ "&wpn8="
						+ "&wpn9="
						+ "&lvl1cmb0="
						+ "&lvl1cmb1="
						+ "&lvl1cmb2="
						+ "&lvl2cmb0="
						+ "&lvl2cmb1="
						+ "&lvl2cmb2="
						+ "&lvl3cmb0="
						+ "&lvl3cmb1="
						+ "&lvl3cmb2="
						+ "&perk0="
						+ "&perk1="
						+ "&perk2="
						+ "&perk3="
						+ "&perk4="
						+ "&rnk0="
						+ "&gldcst0="
						+ "&maxhp0="
						+ "&weightcap0="
						+ "&rnk1="
						+ "&gldcst1="
						+ "&maxhp1="
						+ "&weightcap1="
						+ "&rnk2="
						+ "&gldcst2="
						+ "&maxhp2="
						+ "&weightcap2="
						+ "&rnk3="
						+ "&gldcst3="
						+ "&maxhp3="
						+ "&weightcap3="
						+ "&rnk4="
						+ "&gldcst4="
						+ "&maxhp4="
						+ "&weightcap4="
						+ "&rnk5="
						+ "&gldcst5="
						+ "&maxhp5="
						+ "&weightcap5="
						+ "&rnk6="
						+ "&gldcst6="
						+ "&maxhp6="
						+ "&weightcap6="
						+ "&rnk7="
						+ "&gldcst7="
						+ "&maxhp7="
						+ "&weightcap7="
						+ "&rnk8="
						+ "&gldcst8="
						+ "&maxhp8="
						+ "&weightcap8="
						+ "&rnk9="
						+ "&gldcst9="
						+ "&maxhp9="
						+ "&weightcap9="
						+ ConvertFormattableStringToUrlString( CharacterDatabase.Asset.GetPlayerProgressionData().ToString(), urlKeys, 7, 1, 7)
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "KillComboDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);

			foreach(KillComboData combo in KillComboDatabase.Asset.comboDatas)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&id=" + combo.killComboName
						+ "&name=" + Uri.EscapeDataString(combo.displayName)
						+ "&combolevel=" + combo.comboLevel.ToString()
						+ "&goldcost=" + combo.goldCost.ToString()
						+ "&purchasable=" + combo.isPurchasable.ToString()
						+ "&description=" + Uri.EscapeDataString(combo.description)
						+ "&killsneeded=" + combo.progressionData.killsNeeded.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "LevelDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);
			
			foreach(LevelData level in LevelDatabase.Asset.levelDatas)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
					+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&id=" + level.levelName
						+ "&name=" + Uri.EscapeDataString(level.displayName)
						+ "&lvlindex=" + level.levelIndex.ToString()
						+ "&unlckillcnt=" + level.unlockKillCount.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "LootDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);

			// Consumable drops, item drops and weapon drops all go into one sheet. The download
			// splits them back by lootType, and sizes travel as "w-h" text.
			foreach(LootData loot in LootDatabase.Asset.lootDatasConsumableDrops)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&name=" + loot.lootName
						+ "&type=" + loot.lootType.ToString()
						+ "&size=" + ConvertVector2ToString(loot.lootSize)
						+ "&killsneeded=" + loot.progressionData.killsNeeded.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}

			foreach(LootData loot in LootDatabase.Asset.lootDatasItems)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&name=" + loot.lootName
						+ "&type=" + loot.lootType.ToString()
						+ "&size=" + ConvertVector2ToString(loot.lootSize)
						+ "&killsneeded=" + loot.progressionData.killsNeeded.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}

			foreach(LootData loot in LootDatabase.Asset.lootDatasWeapons)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&name=" + loot.lootName
						+ "&type=" + loot.lootType.ToString()
						+ "&size=" + ConvertVector2ToString(loot.lootSize)
						+ "&killsneeded=" + loot.progressionData.killsNeeded.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "WeaponDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);
			
			foreach(WeaponData weapon in WeaponDatabase.Asset.weaponDatas)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				// Weapon ranks use twelve keys per row, up to six rows. They are joined with '_'
				// rather than '-' and split again by ConvertFormattableStringToUrlString2.
				string[] urlKeys = {"rnk", "gldcst", "mindmg", "maxdmg", "critrate", "mincritdmg", "maxcritdmg", "rng", "spd", "ammo", "kb", "acc"};
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&id=" + weapon.weaponName
						+ "&name=" + Uri.EscapeDataString(weapon.displayName)
						+ "&isdefault=" + weapon.isDefaultWeapon.ToString()
						+ "&special=" + weapon.isSpecialWeapon.ToString()
						+ "&player=" + weapon.isPlayerWeapon.ToString()
						+ "&melee=" + weapon.isMeleeWeapon.ToString()
						+ "&heavy=" + weapon.isHeavyWeapon.ToString()
						+ "&uber=" + weapon.isUberWeapon.ToString()
						+ "&purchasable=" + weapon.isPurchasable.ToString()
						+ "&mintargets=" + weapon.minNumTargets.ToString()
						+ "&maxtargets=" + weapon.maxNumTargets.ToString()
						+ "&weight=" + weapon.weight.ToString()
						+ "&description=" + Uri.EscapeDataString(weapon.description)
						+ "&hiddendescription=" + Uri.EscapeDataString(weapon.hiddenDescription)
						+ "&killsneeded=" + weapon.progressionData.killsNeeded.ToString()
						+ "&ranks=" + ConvertFormattableStringToUrlString2( string.Join("_", weapon.weaponRanks.Select(r => r.ToString()).ToArray()), urlKeys, weapon.weaponRanks.Length, urlKeys.Length, 6)
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "ZombieDatabase":
			ManageData(databaseName, ACTION_MANAGE_CLEAR);

			// The zombie size travels in the '-'-joined Vector3 form, and each zombie's weapon
			// stats are flattened into w-prefixed columns of the same row.
			foreach(ZombieData zombie in ZombieDatabase.Asset.zombieDatas)
			{
				string action = GetAction(ACTIONTYPE_UPLOAD, databaseName);
				
				string connectionString = webServiceUrl
						+ "?ssid=" + spreadsheetId
						+ "&sheet=" + worksheets[databaseName]
						+ "&pass=" + password
						+ "&id=" + zombie.zombieName
						+ "&name=" + Uri.EscapeDataString(zombie.displayName)
						+ "&calloutspawn=" + zombie.calloutSpawn.ToString()
						+ "&size=" + ConvertVector3ToString(zombie.zombieSize)
						+ "&depthpriority=" + zombie.depthPriority.ToString()
						+ "&maxhp=" + zombie.maxHealth.ToString()
						+ "&maxshield=" + zombie.maxShield.ToString()
						+ "&minwalkspeed=" + zombie.minWalkSpeed.ToString()
						+ "&maxwalkspeed=" + zombie.maxWalkSpeed.ToString()
						+ "&minrunspeed=" + zombie.minRunSpeed.ToString()
						+ "&maxrunspeed=" + zombie.maxRunSpeed.ToString()
						+ "&golddropchance=" + zombie.goldDropChance.ToString()
						+ "&mingold=" + zombie.minGold.ToString()
						+ "&maxgold=" + zombie.maxGold.ToString()
						+ "&headaccmult=" + zombie.headAccuracyMultiplier.ToString()
						+ "&legsaccmult=" + zombie.legsAccuracyMultiplier.ToString()
						+ "&torsoaccmult=" + zombie.torsoAccuracyMultiplier.ToString()
						+ "&wusetargetattrib=" + zombie.weaponStats.useTargetAttribute.ToString()
						+ "&wmintargets=" + zombie.weaponStats.minNumTargets.ToString()
						+ "&wmaxtargets=" + zombie.weaponStats.maxNumTargets.ToString()
						+ "&wusedmgattrib=" + zombie.weaponStats.useDamageAttribute.ToString()
						+ "&wmindmg=" + zombie.weaponStats.minDamage.ToString()
						+ "&wmaxdmg=" + zombie.weaponStats.maxDamage.ToString()
						+ "&wuserangeattrib=" + zombie.weaponStats.useRangeAttribute.ToString()
						+ "&wrange=" + zombie.weaponStats.range.ToString()
						+ "&wusespeedattrib=" + zombie.weaponStats.useSpeedAtrtibute.ToString()
						+ "&wspeed=" + zombie.weaponStats.speed.ToString()
						+ "&wusekbattrib=" + zombie.weaponStats.useKnockbackAttribute.ToString()
						+ "&wkb=" + zombie.weaponStats.knockback.ToString()
						+ "&action=" + action;
				
				connectionString = FormatURL(connectionString);
				
				requests.Add(new GdocRequest(ACTIONTYPE_UPLOAD, action, connectionString));
			}
			break;

		case "SKUDatabase":
			break;
			
		default:
			Debug.LogWarning("Database name not recognized: " + databaseName);
			break;
		}

		foreach(GdocRequest request in requests)
		{
			pendingRequests.Enqueue(request);
		}
		
		// Queued after every upload, so the sort runs only once the whole sheet has been written.
		ManageData(databaseName, ACTION_MANAGE_SORT);
	}
	
	//Manage data in the spreadsheet collections
	public void ManageData(string databaseName, string action)
	{
		// Only the URL is built here. The request is queued rather than sent, and it runs once it
		// reaches the head of the queue with nothing else active. An action other than sort or
		// clear queues a request whose connection string is empty.
		string connectionString = string.Empty;
		
		switch(action)
		{
		case ACTION_MANAGE_SORT:
			connectionString = webServiceUrl
					+ "?ssid=" + spreadsheetId
					+ "&sheet=" + worksheets[databaseName]
					+ "&pass=" + password
					+ "&sortcollumn=" + sortParams[databaseName]
					+ "&action=" + action;
			break;
		
		case ACTION_MANAGE_CLEAR:
			connectionString = webServiceUrl
					+ "?ssid=" + spreadsheetId
					+ "&sheet=" + worksheets[databaseName]
					+ "&pass=" + password
					+ "&action=" + action;
			break;
			
		default:
			break;
		}
		
		connectionString = FormatURL(connectionString);
		
		pendingRequests.Enqueue(new GdocRequest(ACTIONTYPE_MANAGE, action, connectionString));
	}
	
	// utility method - looks for values, fills in appropriate fields
	private void _SetFields(object obj, JsonData val, GdocField[] fields)
	{
		// Plain fields are set only when the row has a key equal to the field id, so a missing
		// column keeps the current value; this matters because existing records are reused. A
		// proxy field names a nested object whose own fields are filled from the same flat row, so
		// nested and outer ids share one set of column names.
		foreach(GdocField field in fields)
		{
			if(!field.isProxyParam)
			{
				if(val.Keys.Contains(field.id))
				{
					field.fieldInfo.SetValue(obj, ExtractTypedValue(field, val[field.id]));
				}
			}
			else
			{
				object childObj = field.fieldInfo.GetValue(obj);
				if(childObj == null)
				{
					Debug.Log("Failed to acquire object for field: " + field.id);
				}
				_SetFields(childObj, val, field.childFields.ToArray());
			}
		}
	}
	
	// private master method for retrieving data
	private IEnumerator _UpdateLocalDatabase(string databaseName)
	{
		// Builds and queues a download, then polls once per frame until the request has left
		// pendingRequests and then activeRequests, which means _GetData has finished by one of its
		// paths. Membership is checked by reference, so only this request's completion ends the
		// wait.
		Initialize();
		string action = GetAction(ACTIONTYPE_DOWNLOAD, databaseName);
		// An unknown database name throws KeyNotFoundException at the worksheets lookup, before
		// anything is queued.
		string connectionString = webServiceUrl
			+ "?ssid=" + spreadsheetId
				+ "&sheet=" + worksheets[databaseName]
				+ "&pass=" + password
				+ "&action=" + action;
		
		connectionString = FormatURL(connectionString);
		
		GdocRequest request = new GdocRequest(ACTIONTYPE_DOWNLOAD, action, connectionString);
		
		pendingRequests.Enqueue(request);
		
		while(pendingRequests.Contains(request))
		{
			yield return null;
		}
		while(activeRequests.Contains(request))
		{
			yield return null;
		}
		
		// ssObjects is shared by every download and is cleared when a fetch fails, so it is null
		// after a failed request.
		if(ssObjects == null)
		{
			// Returning here leaves the asset's records and versionID as they were.
			Debug.LogError("ssObjects is null!");
			yield break;
		}
		
		List<GdocField> fields = null;
		GdocField mainField = null;
		
		// this is where the magic happens
		switch(databaseName)
		{
		// Only the first row is read, so the version sheet must hold all version numbers in that
		// row. The check is awaited, so the flags are ready when this coroutine ends.
		case "Versions":
			fields = GdocHelpers.GetGdocFields(typeof(VersionCheck));
			VersionCheck vCheck = new VersionCheck();
			
			_SetFields(vCheck, ssObjects[0], fields.ToArray());
			
			yield return StartCoroutine(CheckDatabaseVersions(vCheck));
			break;
				
		// For each row, the key column marked as the main field finds an existing record to update
		// in place; a row without that key, or with an unknown key, gets a new record. The array
		// is then replaced as a whole, so records absent from the sheet drop out and the order
		// follows the sheet. The other databases below follow the same pattern.
		case "SkillDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(SkillData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<SkillData> skillDatas = new List<SkillData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				SkillData sData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					// Here the key must parse as a SkillType name, so an unrecognised key throws
					// from Enum.Parse instead of creating a new record.
					sData = SkillDatabase.Asset.GetSkillData((SkillType)Enum.Parse(typeof(SkillType), ssObjects[i][mainField.id].ToString()));
				}
				
				if(sData == null)
				{
					sData = new SkillData();
					Debug.Log("Item data not found; creating new...");
				}
				
				_SetFields(sData, ssObjects[i], fields.ToArray());
				
				skillDatas.Add(sData);
			}
			
			SkillDatabase.Asset.skillDatas = skillDatas.ToArray();
			// Without a prior version check, pendingVersions is null and versionID stays as it
			// was; after a check, versionID takes the remote value from that check.
			if(pendingVersions != null)
			{
				SkillDatabase.Asset.versionID = pendingVersions.skillsVersionID;
			}
			Debug.Log("Skill Database Updated!");
			break;
			
		case "ItemDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(ItemData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<ItemData> itemDatas = new List<ItemData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				ItemData iData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					iData = ItemDatabase.Asset.GetItemData(ssObjects[i][mainField.id].ToString());
				}
				
				if(iData == null)
				{
					iData = new ItemData();
					Debug.Log("Item data not found; creating new...");
				}
				
				_SetFields(iData, ssObjects[i], fields.ToArray());
				
				itemDatas.Add(iData);
			}
			
			// Only ITEM and CONSUMABLE rows are kept; a row of any other itemType ends up in
			// neither array.
			List<ItemData> loot = new List<ItemData>(itemDatas.FindAll(x => x.itemType == ItemType.ITEM));
			List<ItemData> consumables = new List<ItemData>(itemDatas.FindAll(x => x.itemType == ItemType.CONSUMABLE));
			
			ItemDatabase.Asset.loot = loot.ToArray();
			ItemDatabase.Asset.consumables = consumables.ToArray();
			if(pendingVersions != null)
			{
				ItemDatabase.Asset.versionID = pendingVersions.itemsVersionID;
			}
			Debug.Log("Item Database Updated!");
			break;
			
		case "TipDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(TipData));
			List<TipData> tipDatas = new List<TipData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				// Tips have no key column, so every row becomes a new TipData and existing tips
				// are never reused.
				TipData tData = new TipData();
				
				_SetFields(tData, ssObjects[i], fields.ToArray());
				
				tipDatas.Add(tData);
			}
			
			TipDatabase.Asset.tips = tipDatas.ToArray();
			if(pendingVersions != null)
			{
				TipDatabase.Asset.versionID = pendingVersions.tipsVersionID;
			}
			Debug.Log("Tip Database Updated!");
			break;
				
		case "CharacterDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(CharacterData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<CharacterData> characterDatas = new List<CharacterData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				// The last row carries the player progression values rather than a character, so
				// the loop stops there. After the loop, that row's values go to the
				// CharacterDatabase asset itself through that type's own field list.
				if(i == ssObjects.Length-1)
				{
					GdocField lastField = fields[fields.Count-1];
					if(ssObjects[i].Keys.Contains(lastField.id))
					{
						lastField.fieldInfo.SetValue(ssObjects[i], ExtractTypedValue(lastField, ssObjects[i][lastField.id]));
					}
					break;
				}
				
				CharacterData cData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					cData = CharacterDatabase.Asset.GetCharacterData(ssObjects[i][mainField.id].ToString());
				}
				
				if(cData == null)
				{
					cData = new CharacterData("Talvebex");
					Debug.Log("Character data not found; creating new...");
				}
				
				_SetFields(cData, ssObjects[i], fields.ToArray());
				
				characterDatas.Add(cData);
			}
			
			fields = GdocHelpers.GetGdocFields(typeof(CharacterDatabase));
			mainField = fields.Find(x => x.isMainParam == true);
			
			_SetFields(CharacterDatabase.Asset, ssObjects[ssObjects.Length-1], fields.ToArray());
			
			CharacterDatabase.Asset.characterDatas = characterDatas.ToArray();
			if(pendingVersions != null)
			{
				CharacterDatabase.Asset.versionID = pendingVersions.charactersVersionID;
			}
			Debug.Log("Character Database Updated!");
			break;
			
		case "KillComboDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(KillComboData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<KillComboData> killComboDatas = new List<KillComboData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				KillComboData kcData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					kcData = KillComboDatabase.Asset.GetKillComboData(ssObjects[i][mainField.id].ToString());
				}
				
				if(kcData == null)
				{
					kcData = new KillComboData();
					Debug.Log("KillCombo data not found; creating new...");
				}
				
				_SetFields(kcData, ssObjects[i], fields.ToArray());
				
				killComboDatas.Add(kcData);
			}
			
			KillComboDatabase.Asset.comboDatas = killComboDatas.ToArray();
			if(pendingVersions != null)
			{
				KillComboDatabase.Asset.versionID = pendingVersions.killCombosVersionID;
			}
			Debug.Log("KillCombo Database Updated!");
			break;
			
		case "LevelDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(LevelData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<LevelData> levelDatas = new List<LevelData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				LevelData lData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					lData = LevelDatabase.Asset.GetLevelData(ssObjects[i][mainField.id].ToString());
				}
				
				if(lData == null)
				{
					lData = new LevelData();
					Debug.Log("Level data not found; creating new...");
				}
				
				_SetFields(lData, ssObjects[i], fields.ToArray());
				
				levelDatas.Add(lData);
			}
			
			LevelDatabase.Asset.levelDatas = levelDatas.ToArray();
			if(pendingVersions != null)
			{
				LevelDatabase.Asset.versionID = pendingVersions.levelsVersionID;
			}
			Debug.Log("Level Database Updated!");
			break;
			
		case "LootDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(LootData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<LootData> lootDatas = new List<LootData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				LootData lData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					lData = LootDatabase.Asset.GetLootData(ssObjects[i][mainField.id].ToString());
				}
				
				if(lData == null)
				{
					lData = new LootData();
					Debug.Log("Loot data not found; creating new...");
				}
				
				_SetFields(lData, ssObjects[i], fields.ToArray());
				
				lootDatas.Add(lData);
			}
			
			// Rows are sorted into the three arrays by lootType, and rows of any other type are
			// kept in none of them.
			List<LootData> lootWeaponDatas = new List<LootData>(lootDatas.FindAll(x => x.lootType == ItemType.WEAPON));
			List<LootData> lootItemDatas = new List<LootData>(lootDatas.FindAll(x => x.lootType == ItemType.ITEM));
			List<LootData> lootConsumableDatas = new List<LootData>(lootDatas.FindAll(x => x.lootType == ItemType.CONSUMABLE));
			
			LootDatabase.Asset.lootDatasWeapons = lootWeaponDatas.ToArray();
			LootDatabase.Asset.lootDatasItems = lootItemDatas.ToArray();
			LootDatabase.Asset.lootDatasConsumableDrops = lootConsumableDatas.ToArray();
			if(pendingVersions != null)
			{
				LootDatabase.Asset.versionID = pendingVersions.lootVersionID;
			}
			Debug.Log("Loot Database Updated!");
			break;
			
		case "WeaponDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(WeaponData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<WeaponData> weaponDatas = new List<WeaponData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				WeaponData wData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					wData = WeaponDatabase.Asset.GetWeaponData(ssObjects[i][mainField.id].ToString());
				}
				
				if(wData == null)
				{
					wData = new WeaponData();
					Debug.Log("Weapon data not found; creating new...");
				}
				
				_SetFields(wData, ssObjects[i], fields.ToArray());
				
				weaponDatas.Add(wData);
			}
			
			WeaponDatabase.Asset.weaponDatas = weaponDatas.ToArray();
			if(pendingVersions != null)
			{
				WeaponDatabase.Asset.versionID = pendingVersions.weaponsVersionID;
			}
			Debug.Log("Weapon Database Updated!");
			break;
			
		case "ZombieDatabase":
			fields = GdocHelpers.GetGdocFields(typeof(ZombieData));
			mainField = fields.Find(x => x.isMainParam == true);
			List<ZombieData> zombieDatas = new List<ZombieData>();
			
			for(int i = 0; i < ssObjects.Length; ++i)
			{
				ZombieData zData = null;
				if(ssObjects[i].Keys.Contains(mainField.id))
				{
					zData = ZombieDatabase.Asset.GetZombieData(ssObjects[i][mainField.id].ToString());
				}
				
				if(zData == null)
				{
					zData = new ZombieData();
					Debug.Log("Weapon data not found; creating new...");
				}
				
				_SetFields(zData, ssObjects[i], fields.ToArray());
				
				zombieDatas.Add(zData);
			}
			
			ZombieDatabase.Asset.zombieDatas = zombieDatas.ToArray();
			if(pendingVersions != null)
			{
				ZombieDatabase.Asset.versionID = pendingVersions.zombiesVersionID;
			}
			Debug.Log("Zombie Database Updated!");
			break;
		
		default:
			Debug.LogWarning("Database name not recognized: " + databaseName);
			break;
		}
	}
	
	// master GET method, just retreives json data from GDoc webservice
	private IEnumerator _GetData(GdocRequest request)
	{
		// Every exit path removes the request from activeRequests, and every failure path first
		// sets ssObjects to null. The waiting _UpdateLocalDatabase therefore sees either this
		// response's rows or null.
		currentStatus = "started";
		WWW www = new WWW(request.connectionString);
		
		float elapsedTime = 0.0f;
		
		currentStatus = "Establishing Connection... ";
		while (!www.isDone)
		{
			// Elapsed time is summed from Time.deltaTime, so the limit is measured in game time
			// and follows Time.timeScale.
			elapsedTime += Time.deltaTime;
			
			if (elapsedTime >= maxWaitTime)
			{
				currentStatus = "Max wait time reached, connection aborted.";
				Debug.Log(currentStatus);
				ssObjects = null;
				activeRequests.Remove(request);
				yield break;
			}
			
			yield return null;
		}
		
		// Check for errors 
		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			currentStatus = "Connection error after" + elapsedTime + "seconds: " + www.error;
			Debug.LogError(currentStatus);
			ssObjects = null;
			activeRequests.Remove(request);
			yield break;
		}
		
		string response = www.text;
		
		currentStatus = "Connection Established, parsing data...";
		
		// check for password failure
		if(response == "\"Incorrect Password.\"")
		{
			// The match is exact and includes the surrounding quotes of the JSON-encoded string;
			// any other wording falls through to JSON parsing.
			currentStatus = "Connection error: Incorrect Password.";
			Debug.LogError(currentStatus);
			ssObjects = null;
			activeRequests.Remove(request);
			yield break;
		}
		
		// try to parse the returned string as a JSON object
		try
		{
			// The response must map to an array of JsonData, one element per sheet row; a response
			// that cannot be mapped throws and takes the catch path.
			ssObjects = JsonMapper.ToObject<JsonData[]>(response);
		}
		catch
		{
			currentStatus = "Data error: could not parse retrieved data as json.";
			Debug.LogError(currentStatus);
			ssObjects = null;
			activeRequests.Remove(request);
			yield break;
		}
		
		if (ssObjects != null)
		{
			currentStatus = "Data Successfully Retrieved!";
		}
		else
		{
			currentStatus = "ssObjects is null, Data could not be retrieved.";
		}
		
		// Removed only after ssObjects is set, so the waiter never resumes before the new rows are
		// in place.
		activeRequests.Remove(request);
	}
	
	// master upload method, sends the data in the request url to our webservice
	private IEnumerator _SendData(GdocRequest request)
	{
		// Every path ends by removing the request from activeRequests. A failed upload is not
		// retried or reported to the caller; it shows only in the logs.
		currentStatus = "started";
		WWW www = new WWW(request.connectionString);
		
		float elapsedTime = 0.0f;
		
		// wait for the www request to get a response, or the max request time to elapse, then give up
		while(!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			
			if(elapsedTime >= maxWaitTime)
			{
				Debug.LogError("Failure: Exceeded max wait time.");
				activeRequests.Remove(request);
				yield break;
			}
			
			yield return null;
		}
		
		// if received an error, abort with an error
		if(!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Failure: " + www.error);
			activeRequests.Remove(request);
			yield break;
		}
		string response = www.text;
		
		// Logging the raw reply is the only way a password failure shows up for an upload, since
		// that path logs nothing itself.
		if(DebugMode)
		{
			Debug.Log(www.text);
		}
		
		// if password check failed, abort
		if(response.Contains("Incorrect Password"))
		{
			activeRequests.Remove(request);
			yield break;
		}
		
		// if the set operation was successful, accept our victory
		if(response.Contains("Data set successfully."))
		{
			activeRequests.Remove(request);
			yield break;
		}
		
		activeRequests.Remove(request);
	}
	
	// master manage method, sends sheet management requests (sort, clear) to our webservice
	private IEnumerator _ManageData(GdocRequest request)
	{
		// Same wait, timeout and removal handling as _SendData. Only a sort reply is matched by
		// its text; a clear ends on the final removal whatever the server returns.
		currentStatus = "started";
		WWW www = new WWW(request.connectionString);
		
		float elapsedTime = 0.0f;
		
		// wait for the www request to get a response, or the max request time to elapse, then give up
		while(!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			
			if(elapsedTime >= maxWaitTime)
			{
				Debug.LogError("Failure: Exceeded max wait time.");
				activeRequests.Remove(request);
				yield break;
			}
			
			yield return null;
		}
		
		// if received an error, abort with an error
		if(!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Failure: " + www.error);
			activeRequests.Remove(request);
			yield break;
		}
		string response = www.text;
		
		if(DebugMode)
		{
			Debug.Log(www.text);
		}
		
		// if password check failed, abort
		if(response.Contains("Incorrect Password"))
		{
			activeRequests.Remove(request);
			yield break;
		}
		
		// if the sort operation was successful, accept our victory
		if(response.Contains("Data sorted successfully."))
		{
			activeRequests.Remove(request);
			yield break;
		}
		
		activeRequests.Remove(request);
	}
}
