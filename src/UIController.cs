/*
 * Central registry and command router for a scene's UI. At Awake it gathers every UIElement under
 * the scene's root objects, and at Start it wires their show and hide events. After that it shows,
 * hides and refreshes elements by name, group or tab. Commands arrive as tagged strings such as
 * "method:ShowElement:method name:Foo:name", which DoActionFromMessage decodes with
 * GetStringFromParameters; a named UIAction is a list of such strings. A stack of return actions,
 * trimmed by flowIndex, drives back navigation. Routing strings are sent as a package when a level
 * is about to load, and the controller replays that package's strings as commands in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    private static UIController _sceneInstance;
    public static UIController SceneInstance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed controller as null, so a stale
            // cached reference triggers a fresh scene search.
            if (_sceneInstance == null)
            {
                _sceneInstance = FindObjectOfType<UIController>();
                if(_sceneInstance == null)
                {
                    Logger.LogWarning("Unable to find UIController!");
                }
            }
            return _sceneInstance;
        }
    }

    public string startGroup = string.Empty;

    public Action<UIElement> onElementShown;
    public Action<UIElement> onElementHidden;

    public GameObject uiRoot;

    public UITitle[] titles = new UITitle[0];

    public UIAction[] actions = new UIAction[0];

    public UIAction defaultReturnAction = new UIAction();

    /// <summary>
    /// Current step in a multi-screen flow. ClearSubmenuReturnsActions keeps at most this many
    /// return actions, and flow elements compare their own flowIndex with it to pick their tween
    /// delay and hide direction.
    /// </summary>
    public int flowIndex = 0;

    public Text mainTitle;

    public List<UIElement> elements = new List<UIElement>();
    /// <summary>
    /// Filled by BuildTabList with the elements whose GameObject name starts with "Tab_", kept in
    /// the order of elements.
    /// </summary>
    public List<UIElement> tabElements = new List<UIElement>();
    /// <summary>
    /// Top-level elements only, meaning those not nested under another UIElement; filled by
    /// BuildParentList.
    /// </summary>
    public List<UIElement> parentElements = new List<UIElement>();
    /// <summary>
    /// Elements made by CreateElement wait here until the next Update moves them into elements.
    /// </summary>
    private List<UIElement> _newElements = new List<UIElement>();

    /// <summary>
    /// Back-navigation stack: Return pops the most recent action and falls back to
    /// defaultReturnAction when the stack is empty.
    /// </summary>
    private Stack<UIAction> _returnActions = new Stack<UIAction>();

    private void Awake()
    {
        LoadingManager.onLevelWillLoad += OnLevelWillLoad;
        // These builds must run in this order, because the parent list and the tab list are both
        // derived from elements.
        BuildElementList();
        BuildParentList();
        BuildTabList();

        // Each prompt is resolved once, by GameObject name; a missing element, or one of another
        // type, leaves its field and property null.
        _popupOverlay = GetElement("Element_PopupOverlay");
        _confirmationPrompt = GetElement("ConfirmationPrompt_UGUI") as ConfirmationPrompt;
        _selectionPrompt = GetElement("Element_SelectionPrompt") as SelectionPrompt;
    }

    private void OnDestroy()
    {
        LoadingManager.onLevelWillLoad -= OnLevelWillLoad;
    }

    private void Start()
    {
        foreach(UIElement element in elements)
        {
            // Subscribing before Initialize matters, because Initialize may immediately Show or
            // Hide the element, and those calls fire onShow and onHide.
            element.onShow += OnElementShown;
            element.onHide += OnElementHidden;

            element.Initialize();
        }

        // A package sent by OnLevelWillLoad carries routing strings, and each string is executed
        // as a command; if no package exists, no routing is done.
        StringsPackage package = PackageManager.Instance.RequestPackage<StringsPackage>("SceneRouting_Package");
        if (package == null)
        {
            return;
        }
        for(int i = 0; i < package.strings.Count; i++)
        {
            DoActionFromMessage(package.strings[i]);
        }

        
    }

    private void Update()
    {
        // Created elements are merged here, outside the foreach loops over elements, because
        // adding to a list while it is being enumerated throws; until this merge, GetElement
        // cannot find them.
        if (_newElements.Count > 0)
        {
            foreach (UIElement element in _newElements)
            {
                elements.Add(element);
            }

            _newElements.Clear();
        }
    }

    #region Flattened Lists
    public void BuildElementList()
    {
        // FindObjectsOfType returns only active objects, so inactive root objects and their
        // elements are skipped. Inactive descendants of active roots are still collected, because
        // of the true argument.
        List<GameObject> objects = new List<GameObject>(FindObjectsOfType<GameObject>()).FindAll(x => x.transform.parent == null);
        elements = new List<UIElement>();
        foreach (GameObject go in objects)
        {
            elements.AddRange(go.GetComponentsInChildren<UIElement>(true));
        }
    }

    public void BuildParentList()
    {
        // Starts from a copy of all elements and removes every element that has a UIElement
        // ancestor.
        parentElements = new List<UIElement>(elements);
        List<UIElement> childrenToRemove = new List<UIElement>();

        foreach(UIElement element in elements)
        {
            // An element already marked as a child is skipped, because its subtree is already
            // covered by its ancestor's scan.
            if(!childrenToRemove.Contains(element))
            {
                // GetComponentsInChildren includes the element's own component, which the next
                // line removes so that an element never marks itself. Example: for a Panel
                // containing a Button, Panel's scan marks Button, so only Panel stays in
                // parentElements.
                childrenToRemove.AddRange(element.gameObject.GetComponentsInChildren<UIElement>(true));
                childrenToRemove.Remove(element);
            }
        }

        foreach(UIElement element in childrenToRemove)
        {
            parentElements.Remove(element);
        }
    }

    public void BuildTabList()
    {
        tabElements.Clear();

        foreach(UIElement element in elements)
        {
            if(element.gameObject.name.StartsWith("Tab_"))
            {
                tabElements.Add(element);
            }
        }
    }
    #endregion

    #region Event Handlers
    public void OnElementShown(UIElement element)
    {
        // Relays a per-element event to the controller-wide listeners, and does nothing when no
        // listener is subscribed.
        if(onElementShown != null)
        {
            onElementShown(element);
        }
    }

    public void OnElementHidden(UIElement element)
    {
        if(onElementHidden != null)
        {
            onElementHidden(element);
        }
    }

    // The following mess of init events exist for one reason
    // We can't ensure that another script hooks into a catch-all event like onLevelLoaded before we load the new content
    // However, every thing can hook into a private package and fire from there without needing to get the controller instance first
    public void OnLevelWillLoad(string levelName)
    {
        // Sends the current routing strings, creating an empty package if none exists yet. It then
        // drops the reference so that the next access creates a fresh package.
        PackageManager.Instance.SendPackage(RoutingPackage);
        _routingPackage = null;
    }
    #endregion

    #region Routing
    private StringsPackage _routingPackage;
    /// <summary>
    /// Created lazily on first access, under the same package name that Start requests.
    /// </summary>
    public StringsPackage RoutingPackage
    {
        get
        {
            if (_routingPackage != null)
            {
                return _routingPackage;
            }
            else
            {
                _routingPackage = PackageManager.Instance.CreatePackage<StringsPackage>("SceneRouting_Package");
                return _routingPackage;
            }
        }
    }

    public void AddRoutingParameter(string parameter)
    {        
        // A parameter added here travels with the package sent at the next level load and is
        // executed as a command by DoActionFromMessage in Start.
        RoutingPackage.strings.Add(parameter);
    }

    public void RemoveRoutingParameter(string parameter)
    {
        RoutingPackage.strings.Remove(parameter);
    }

    /// <summary>
    /// Extracts the first parameter found with a key of id, and removes all occurrences from the string
    /// </summary>
    public static string GetStringFromParameters(ref string parameters, string id)
    {
        // A value is tagged as id:value:id and runs from just after the first "id:" to the last
        // ":id". For "method:Show:method name:Foo:name" and id "name": idBegin = 19 + 5 = 24 and
        // idEnd = 27, so the result is "Foo", and the Replace leaves "method:Show:method ".
        int idBegin = parameters.IndexOf(id + ":") + (id + ":").Length;
        int idEnd = parameters.LastIndexOf(":" + id);
        // When the id is absent, IndexOf gives -1, so idBegin is just the tag length, while
        // LastIndexOf gives -1. The span is then negative, so the method returns empty and leaves
        // parameters untouched.
        if (parameters.Length > (idEnd - idBegin) && (idEnd - idBegin) >= 0)
        {
            string result = parameters.Substring(idBegin, idEnd - idBegin);
            parameters = parameters.Replace(id + ":" + result + ":" + id, string.Empty);
            return result;
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion

    #region Actions
    [Serializable]
    public class UIAction : IStringFormattable
    {
        public string name = "Action Name";
        [LongStringAttribute(60)]
        public string[] parameters = new string[0];

        public string ToString()
        {
            string s = name + "-";
            foreach(string str in parameters)
            {
                s += (str + "-");
            }

            return s;
        }

        public IStringFormattable FromString(string str)
        {
            string[] values = str.Split('-');
            name = values[0];
            int paramsLength = values.Length - 1;
            parameters = new string[paramsLength];
            for(int i = 0; i < paramsLength; i++)
            {
                parameters[i] = values[i + 1];
            }

            return this;
        }
    }

    /// <summary>
    /// Linear search that returns the first action whose name matches exactly, or null when none
    /// matches.
    /// </summary>
    public UIAction GetAction(string actionName)
    {
        UIAction result = null;
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i].name == actionName)
            {
                result = actions[i];
                break;
            }
        }

        return result;
    }

    public void DoAction(string actionName)
    {
        UIAction action = GetAction(actionName);

        if(action == null)
        {
            Logger.LogError("UIAction '" + actionName + "' not found!");
            return;
        }

        DoAction(action);
    }

    public void DoAction(UIAction action)
    {
        // Runs each parameter string as a command, in array order.
        for (int j = 0; j < action.parameters.Length; j++)
        {
            DoActionFromMessage(action.parameters[j]);
        }
    }

    public void DoActionFromMessage(string parameters)
    {
        // Tags are extracted from a copy, so the original string stays whole for ShowGroupDelay,
        // which parses its own delay and name tags.
        string tempParams = parameters;
        string method = GetStringFromParameters(ref tempParams, "method");
        string name = GetStringFromParameters(ref tempParams, "name");
        string mainParams = GetStringFromParameters(ref tempParams, "mainparams");
        string altParams = GetStringFromParameters(ref tempParams, "altparams");

        // A string whose method tag is missing or unrecognized matches no case and does nothing.
        switch (method)
        {
            case "AddRoutingParameter":
                AddRoutingParameter(mainParams);
                break;
            case "ShowTab":
                ShowTab(name, mainParams, altParams);
                break;
            case "ShowElement":
                ShowElement(name, mainParams);
                break;
            case "HideElement":
                HideElement(name, mainParams);
                break;
            case "ShowGroup":
                ShowGroup(name, mainParams);
                break;
            case "HideGroup":
                HideGroup(name, mainParams);
                break;
            case "HideAll":
                HideAll(mainParams);
                break;
            case "HideAllParents":
                HideAllParents(mainParams);
                break;
            case "RefreshAll":
                RefreshAll();
                break;
            case "CreateElement":
                CreateElement(mainParams);  // mainParams is prefab path
                break;
            case "Refresh":
                RefreshElement(name);
                break;
            case "ShowGroupDelay":
                ShowGroupDelay(parameters);
                break;
            case "DecFlowIndex":
                DecFlowIndex();
                break;
            case "ClearReturnActions":
                ClearSubmenuReturnsActions();
                break;
            case "AddStoreReturn":
                AddStoreReturn();
                break;
            case "ExitStore":
                ExitStore();
                break;
        }
    }

    public void AddStoreReturn()
    {
        // The stack is trimmed to flowIndex entries before the store's way back is pushed, so
        // Return from the store goes to the screen chosen by flowIndex. 0 goes to loadout, 1 to
        // level select and 2 to boost options; any other value pushes nothing.
        ClearSubmenuReturnsActions();
        switch (flowIndex)
        {
            case 0:
                AddReturnAction(GetAction("From Store to Loadout"));
                break;
            case 1:
                AddReturnAction(GetAction("From Store to LevelSelect"));
                break;
            case 2:
                AddReturnAction(GetAction("From Store to Boost Options"));
                break;
        }
    }

    public void ExitStore()
    {
        HideElement("Button_Back");
        ClearSubmenuReturnsActions();
        switch (flowIndex)
        {
            case 0:
                DoAction(GetAction("From Store to Loadout"));
                break;
            case 1:
                DoAction(GetAction("From Store to LevelSelect"));
                break;
            case 2:
                DoAction(GetAction("From Store to Boost Options"));
                break;
        }
        HideElement("ConfirmationPrompt_UGUI");
    }

    public void ExitApplication()
    {
        Application.Quit();
    }

    public bool HasReturnActions()
    {
        if (_returnActions.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void AddReturnAction(UIAction action)
    {
        _returnActions.Push(action);
    }

    public void Return()
    {
        // When the store flag is set, sends a content request whose name depends on whether a
        // purchase was made, then clears both flags before navigating back.
        if (CustomUpsightManager.inStore)
        {
            if (CustomUpsightManager.madePurchase)
            {
                Upsight.sendContentRequest("store_exit_purchase", true, true, null);
                CustomUpsightManager.madePurchase = false;
            }
            else
            {
                Upsight.sendContentRequest("store_exit_no_purchase", true, true, null);
            }
            CustomUpsightManager.inStore = false;
           
        }
        if (_returnActions.Count > 0)
        {
            DoAction(_returnActions.Pop());
        }
        else
        {
            DoAction(defaultReturnAction);
        }
    }

    public UIElement GetTab(string name)
    {
        // Searches only the elements whose name starts with "Tab_"; returns null when there is no
        // match.
        foreach(UIElement tab in tabElements)
        {
            if(tab.gameObject.name == name)
            {
                return tab;
            }
        }

        return null;
    }
    #endregion

    #region Title
    [Serializable]
    public struct UITitle
    {
        public string name;
        public string titleMessage;
    }

    public void UpdateTitle(string groupShown)
    {
        foreach (UITitle title in titles)
        {
            // Every title with a matching name is applied, so the last match wins; with no match,
            // the text is left unchanged.
            if (title.name == groupShown)
            {
                mainTitle.text = title.titleMessage;
            }
        }
    }
    #endregion

    #region Tabs
    public void ShowTab(int tabIndex)
    {
        ShowTab(tabIndex, string.Empty, string.Empty);
    }

    public void ShowTab(int tabIndex, string showParameters, string hideParameters)
    {
        // tabIndex is a position in tabElements, and every other tab is hidden, so an index
        // outside the list hides all tabs.
        for (int i = 0; i < tabElements.Count; i++)
        {
            if (i == tabIndex)
            {
                tabElements[i].Show(showParameters);
            }
            else
            {
                tabElements[i].Hide(hideParameters);
            }
        }
    }

    public void ShowTab(string tabName)
    {
        ShowTab(tabName, string.Empty, string.Empty);
    }

    public void ShowTab(string tabName, string showParameters, string hideParameters)
    {
        // The name is looked up among all elements, not only tabs. Only the tabs sharing at least
        // one group slot with the shown element are hidden, and an unknown name does nothing.
        UIElement showElement = GetElement(tabName);
        if (showElement != null)
        {
            showElement.Show(showParameters);
            foreach (UIElement tab in tabElements)
            {
                if (tab != showElement && tab.SharesGroupWith(showElement))
                {
                    tab.Hide(hideParameters);
                }
            }
        }
    }

    public void ShowTabMessageHandler(string parameters)
    {
        // After the name tag is removed, the rest of the string becomes the show parameters.
        string id = GetStringFromParameters(ref parameters, "name");
        ShowTab(id, parameters, string.Empty);

        
    }
    #endregion

    #region Flow
    public void IncrementFlowIndex()
    {
        flowIndex++;
    }

    public void DecFlowIndex()
    {
        flowIndex--;
    }

    public void SetFlowIndex(int i)
    {
        flowIndex = i;
    }

    public void ClearSubmenuReturnsActions()
    {
        // Pops until the count is no greater than flowIndex. Example: with flowIndex 1 and three
        // actions, two are popped. A negative flowIndex empties the stack, and the Count > 0 guard
        // stops the loop there.
        while (_returnActions.Count > 0 && _returnActions.Count > flowIndex)
        {
            _returnActions.Pop();
        }
    }
    #endregion

    #region Elements
    public UIElement CreateElement(string path)
    {
        // The last path segment is taken as the element name. Instances are named after their
        // prefab, so an element already created from this path is shown again instead of being
        // duplicated.
        string[] nameParts = path.Split('/');
        if(nameParts.Length > 0)
        {
            string name = nameParts[nameParts.Length - 1];
            UIElement potentialElement = SceneInstance.GetElement(name);
            if (potentialElement != null)
            {
                potentialElement.Show();
                return potentialElement;
            }
        }

        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("UI: No resource found at: " + path);
        }
        UIElement newElement = CreateElement(prefab);
        newElement.Show();
        return newElement;
    }

    public UIElement CreateElement(GameObject prefab)
    {
        return CreateElement(prefab, uiRoot.transform);
    }

    public UIElement CreateElement(GameObject prefab, Transform parent)
    {        
        // The prefab needs a UIElement on its root object, since the component is read from the
        // instance below.
        GameObject instance = Instantiate(prefab);
        instance.name = prefab.name;
        if(parent != null)
        {
            // Assigning transform.parent keeps the instance's world transform, which is why local
            // scale is reset to one afterwards.
            instance.transform.parent = parent;
        }
        else
        {
            instance.transform.parent = transform;
        }
        

        instance.transform.localScale = Vector3.one;

        UIElement uiElement = instance.GetComponent<UIElement>();

        // Same wiring as Start gives scene elements; the element is listed only after the next
        // Update.
        uiElement.onShow += OnElementShown;
        uiElement.onHide += OnElementHidden;

        uiElement.Initialize();

        _newElements.Add(uiElement);

        return uiElement;
    }
    #endregion

    #region Element Control
    public UIElement GetElement(string name)
    {
        // Returns the first element whose GameObject name matches exactly, or null when none does.
        foreach(UIElement element in elements)
        {
            if(element.gameObject.name == name)
            {
                return element;
            }
        }

        return null;
    }

    public UIElement RefreshElement(string name)
    {
        UIElement target = GetElement(name);
        if(target != null)
        {
            target.Refresh();
            return target;
        }
        else
        {
            Logger.LogError("UI: No element with name " + name + " found!");
            return null;
        }
    }

    public UIElement ShowElement(string name)
    {
        return ShowElement(name, string.Empty);
    }

    public UIElement ShowElement(string name, string parameters)
    {
        UIElement target = GetElement(name);
        if (target != null)
        {
            target.Show(parameters);
            return target;
        }
        else
        {
            Logger.LogError("UI: No element with name " + name + " found!");
            return null;
        }
    }

    public UIElement ShowElementMessageHandler(string parameters)
    {
        // The message-handler variants strip the name tag and pass the rest of the string on as
        // element parameters.
        string id = GetStringFromParameters(ref parameters, "name");
        return ShowElement(id, parameters);
    }

    public void HideElement(string name)
    {
        HideElement(name, string.Empty);
    }

    public void HideElement(string name, string parameters)
    {
        UIElement target = GetElement(name);
        if (target != null)
        {
            target.Hide(parameters);
        }
        else
        {
            Logger.LogError("UI: No element with name " + name + " found!");
        }
    }

    public void HideElementMessageHandler(string parameters)
    {
        string id = GetStringFromParameters(ref parameters, "name");
        HideElement(id, parameters);
    }
    #endregion

    #region Group Control
    public void ShowGroupDelay(string parameters)
    {
        StartCoroutine(_ShowGroupDelay(parameters));
    }

    public IEnumerator _ShowGroupDelay(string parameters)
    {
        // The delay tag holds seconds; TryParse sets delay to 0 when the tag is missing or cannot
        // be parsed.
        string delayString = GetStringFromParameters(ref parameters, "delay");
        float delay = -1f;
        float.TryParse(delayString, out delay);

        yield return new WaitForSeconds(delay);

        // The name is read only after the wait, from the same parameter string.
        string name = GetStringFromParameters(ref parameters, "name");
        ShowGroup(name);
    }

    public void ShowGroup(string groupName)
    {
        ShowGroup(groupName, string.Empty);
    }

    public void ShowGroup(string groupName, string parameters)
    {
        // The title is updated first. An element is shown when any of its three group slots equals
        // groupName.
        UpdateTitle(groupName);

        foreach (UIElement element in elements)
        {
            if (element.group1 == groupName || element.group2 == groupName || element.group3 == groupName)
            {
                element.Show(parameters);
            }
        }
    }

    public void ShowGroupMessageHandler(string parameters)
    {
        string id = GetStringFromParameters(ref parameters, "name");
        ShowGroup(id, parameters);        
    }

    public void HideGroup(string groupName)
    {
        HideGroup(groupName, string.Empty);
    }

    public void HideGroup(string groupName, string parameters)
    {
        foreach (UIElement element in elements)
        {
            if (element.group1 == groupName || element.group2 == groupName || element.group3 == groupName)
            {
                element.Hide(parameters);
            }
        }
    }

    public void HideGroupMessageHandler(string parameters)
    {
        string id = GetStringFromParameters(ref parameters, "name");
        HideGroup(id, parameters);
    }
    #endregion

    #region Bulk Control
    public void RefreshAll()
    {
        foreach(UIElement element in elements)
        {
            element.Refresh();
        }
    }

    public void HideAll()
    {
        HideAll(string.Empty);
    }

    public void HideAll(string parameters)
    {
        foreach (UIElement element in elements)
        {
            element.Hide(parameters);
        }
    }

    public void HideAllParents()
    {
        HideAllParents(string.Empty);
    }

    public void HideAllParents(string parameters)
    {
        // Only top-level elements are hidden, and group3 "AlwaysShow" exempts an element.
        // Deactivating a parent also takes its nested elements out of the hierarchy without
        // calling their Hide.
        foreach(UIElement element in parentElements)
        {
            if(element.group3 != "AlwaysShow")
            {
                element.Hide(parameters);
            }
        }
    }
    #endregion

    #region Prompts
    private UIElement _popupOverlay;
    public UIElement PopupOverlay
    {
        get
        {
            return _popupOverlay;
        }
    }

    private ConfirmationPrompt _confirmationPrompt;
    public ConfirmationPrompt ConfirmationPrompt
    {
        get
        {
            return _confirmationPrompt;
        }
    }

    private SelectionPrompt _selectionPrompt;
    public SelectionPrompt SelectionPrompt
    {
        get
        {
            return _selectionPrompt;
        }
    }
    #endregion
}
