/*
 * Debug console on screen. LogText appends entries to a static string, and each frame the attached
 * Text shows that string. The instance is created lazily from a prefab in Resources, and Start
 * hides the console object after registering it.
 */
using UnityEngine;
using UnityEngine.UI;
public class ConsoleController : MonoBehaviour
{
    #region Instance
    public static readonly string ConsolePath = "_Debug/Panel_Console";
    public static ConsoleController _instance;

    public static ConsoleController SceneInstance
    {
        get
        {

            if (_instance == null)
            {
                // If the prefab is missing or has no ConsoleController, nothing is stored and the
                // getter returns null.
                Object objectPrefab = Resources.Load(ConsolePath);

                if(objectPrefab!= null)
                {
                    GameObject prefabInstance = (GameObject)Object.Instantiate(objectPrefab);
                    ConsoleController controller = prefabInstance.GetComponent<ConsoleController>();

                    if(controller!=null)
                    {
                        _instance = controller;
                    }
                }
            }

            if (_instance != null)
                return _instance;
            else
                return null;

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
        SceneInstance = this;
        // While the object is hidden, LogText still appends to the static string, which is shown
        // once the object is active again.
        this.gameObject.SetActive(false);
    }

    public Text consoleText;
    public static string consoleTextString = string.Empty;

    int linesRecorded = 0;
    public int maxLinesBeforeWrap = 16;
    // Update is called once per frame
    void Update()
    {
        if(consoleText!=null)
            consoleText.text = consoleTextString;
    }

    public void LogText(string text)
    {
        // Each entry ends with a semicolon, which marks the entry end for trimming.
        consoleTextString += "\n" + text + ";";
        linesRecorded++;

        if(linesRecorded > maxLinesBeforeWrap)
        {
            // Past maxLinesBeforeWrap entries, drops everything up to and including the first
            // semicolon, which is the oldest entry. linesRecorded is never decremented, so every
            // later call trims one entry. With 16, the 17th call removes the first entry. A
            // semicolon inside logged text also counts as an entry end.
            consoleTextString = consoleTextString.Substring(consoleTextString.IndexOf(";")+1, consoleTextString.Length - consoleTextString.IndexOf(";")-1);
        }
    }
}
