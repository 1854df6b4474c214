/*
 * Keeps the game's UI windows. It reads a table of names and asset paths from the "UIPath" config
 * and loads every listed prefab into a static lookup. It then instantiates, shows, stacks, hides
 * and reuses windows by name. Open and close calls move windows between three lists: open
 * top-level windows in stacking order with the last one topmost, sub windows parented under
 * another window, and hidden windows kept for reuse. One instance, set in Awake, is reached
 * through static methods, and most of them do nothing or return null while it is absent. StartLoad
 * must run after Awake, and a window can only be opened once its prefab has finished loading.
 */
using GameFramework.Resource;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;

public class WindowManager : MonoBehaviour, PreloadInterFace
{
    /// <summary>
    /// 顶层窗口列表
    /// </summary>
    private List<WindowBase> m_windowGoList = new List<WindowBase>();
    /// <summary>
    /// 不可见窗口列表
    /// </summary>
    private List<WindowBase> m_windowGoBack = new List<WindowBase>();
    /// <summary>
    /// 子窗口列表
    /// </summary>
    private List<WindowBase> m_subWindowGoList = new List<WindowBase>();
    /// <summary>
    /// 窗口管理器的单例
    /// </summary>
    private static WindowManager m_self = null;   

    /// <summary>
    /// 窗口预制体资源
    /// </summary>
    private static Dictionary<string, object> WindowPrefabsInfo = new Dictionary<string, object>();   

    /// <summary>
    /// 当前的窗口
    /// </summary>
    private WindowBase m_currentWindow;
    /// <summary>
    /// 窗口管理器的单例
    /// </summary>
    public static WindowManager Instance
    {
        // Set in Awake and cleared in OnDestroy, so it is null before the first manager wakes and
        // after it is destroyed.
        get { return m_self; }
    }

    /// <summary>
    /// 当前的窗口
    /// </summary>
    public WindowBase CurrentWindow
    {
        get { return m_currentWindow; }
    }
    /// <summary>
    /// 当前窗口的名字
    /// </summary>
    public string CurrentWindowName
    {
        // Reads the current window's ID, so a window must be current; CloseAllWindow leaves none.
        get { return m_currentWindow.WindowID; }
    }

    /// <summary>
    /// UIRoot
    /// </summary>
    private GameObject m_uiRoot;

    /// <summary>
    /// 主 Canvas
    /// </summary>
    private Canvas mCanvas;

    /// <summary>
    /// When true, Awake keeps the manager's GameObject across scene loads.
    /// </summary>
    public bool IsRetain = false;

    public Canvas Canvas
    {
        get { return mCanvas; }
        set { mCanvas = value; }
    }

    /// <summary>
    /// Becomes true once every line of the UIPath config has had its load callback, whether or not
    /// that prefab loaded.
    /// </summary>
    public bool IsReady { get; private set; }

    [HideInInspector]
    public bool IsWaitting = false;

    /// <summary>
    /// Defaults to 1 when no "UIMusic" preference is stored; PreOpenWindow reloads it and
    /// SetUIMusic saves it.
    /// </summary>
    public int mCanPlaySound = 1;             //UI音效开关

    /// <summary>
    /// 鼠标点击挡板
    /// </summary>
    private GameObject m_cursorPanel;
    //预加载窗口的父节点
    public Transform CommonPannel;
    /// <summary>
    /// 主窗口，默认打开的窗口
    /// </summary>
    public string FirstWindow;
    /// <summary>
    /// 预加载窗口
    /// </summary>
    public string[] PreLoadWindows;

    /// <summary>
    /// Waits for all window prefabs, then creates hidden instances of PreLoadWindows and opens
    /// FirstWindow; OpenWindow then takes those preloaded instances from the hidden list instead of
    /// instantiating new ones.
    /// </summary>
    public void StartLoad()
    {
        LoadWindowAsset(() =>
        {
            // PreLoadWindows may be null, and FirstWindow opens only after all preloads are done.
            if (PreLoadWindows != null)
            {
                for (int i = 0; i < PreLoadWindows.Length; i++)
                {
                    PreOpenWindow(PreLoadWindows[i]);
                }
            }
            if (!string.IsNullOrEmpty(m_self.FirstWindow))
                OpenWindow(m_self.FirstWindow);
        });
    }

    /// <summary>
    /// 加载窗口资源
    /// </summary>
    /// <param name="callBack"></param>
    void LoadWindowAsset(System.Action callBack)
    {
        // The outer load yields the config text; each line then starts its own prefab load, and
        // the shared count tracks how many callbacks are still outstanding.
        ResourceManager.Load(AssetUtility.GetConfig("UIPath"),(asset)=>
        {
            // Each config line is "name=assetPath"; empty lines, such as after a final newline, are
            // skipped, and a line without "=" makes item[1] throw.
            string[] dataText = (asset as TextAsset).text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            // Example: three config lines set count to 3, and the callback runs when the third
            // prefab callback brings it to 0, whatever order they finish in.
            int count = dataText.Length;
            for (int i = 0; i < dataText.Length; i++)
            {
                // Strips carriage returns so files with Windows line endings still give clean
                // names and paths.
                dataText[i] = dataText[i].Replace("\r", "");
                string[] item = dataText[i].Split(new string[] { "=" }, System.StringSplitOptions.None);
                // Loads are asynchronous, so windows may register in any order; the table is static,
                // so a later manager's load, or a name appearing twice, replaces the entry.
                ResourceManager.Load(item[1], (obj) =>
                 {
                     GameObject prefab = obj as GameObject;
                     // A failed load is logged but still counts toward completion, so one missing
                     // asset doesn't hold back IsReady.
                     if (prefab == null)
                     {
                         Printer.PrintBlue("加载窗口失败" + item[0]);
                     }
                     else
                         WindowPrefabsInfo[item[0]] = prefab;
                     --count;
                     if (count <= 0)
                     {
                         m_self.IsReady = true;
                         if (callBack != null)
                             callBack();
                         Debug.Log("窗口资源加载完毕！！");
                     }
                 });             
            }
        });
    }

    /// <summary>
    /// 预加载窗口
    /// </summary>
    /// <param name="type"></param>
    private void PreOpenWindow(string type)
    {
        // Skips names with no loaded prefab and calls made while no manager exists.
        if (!WindowPrefabsInfo.ContainsKey(type) || m_self == null)
            return;
        bool flag = false;
        // A window already in the hidden list is not instantiated again; because a window joins
        // that list before its sub windows are preloaded, this also stops the recursion from
        // repeating a window it has already done.
        for (int i = 0; i < m_windowGoBack.Count; i++)
        {
            if (m_windowGoBack[i].WindowID == type)
            {
                flag = true;
                break;
            }
        }
        GameObject prefab = null;
        if (!flag)
        {
            // The stored prefab is cast to UnityEngine.Object so Instantiate can clone it.
            var prefabObject= (UnityEngine.Object)WindowPrefabsInfo[type];
            if (prefabObject != null)
                prefab = Instantiate(prefabObject) as GameObject;
        }
        if (prefab != null)
        {
            // Hidden instances wait under CommonPannel, inactive and flagged IsPreLoad, until
            // OpenWindow or OpenSubWindow takes them from the hidden list.
            prefab.transform.parent = CommonPannel;
            WindowBase win = prefab.GetComponent<WindowBase>();
            win.WindowID = type;
            win.IsPreLoad = true;
            prefab.SetActive(false);
            m_windowGoBack.Add(win);
            // A preloaded window may name sub windows to preload in turn, and they go through the
            // same checks.
            var subpreLoadWins = win.PreLoadSubWindowID();
            if (subpreLoadWins != null)
            {
                for (int i = 0; i < subpreLoadWins.Length; i++)
                {
                    PreOpenWindow(subpreLoadWins[i]);
                }
            }
        }
        // Runs on every call, even when nothing was instantiated, refreshing the sound switch from
        // preferences.
        if (PlayerPrefs.HasKey("UIMusic"))
        {
            mCanPlaySound = PlayerPrefs.GetInt("UIMusic");
        }
        else
        {
            mCanPlaySound = 1;
        }
    }
    /// <summary>
    /// Saves the switch to PlayerPrefs under "UIMusic" so that PreOpenWindow restores it later.
    /// </summary>
    public void SetUIMusic(int state)
    {
        PlayerPrefs.SetInt("UIMusic", state);
        mCanPlaySound = state;
    }

    #region 窗口的打开关闭方法
    /// <summary>
    /// 打开子界面
    /// </summary>
    /// <param name="type"></param>
    /// <param name="parentWin"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public static WindowBase OpenSubWindow(string type, WindowBase parentWin, params object[] args)
    {
        // Looks for the window in this order: open sub windows, open top-level windows, hidden
        // windows, and finally a fresh instance. flag records the source (1, 2, 3 or 0) and
        // decides which list the window leaves.
        if (!WindowPrefabsInfo.ContainsKey(type) || m_self == null)
        {
            return null;
        }
        if (parentWin == null)
            return null;
        GameObject prefab = null;
        WindowBase win = null;
        var m_windowGoList = m_self.m_windowGoList;
        var m_windowGoBack = m_self.m_windowGoBack;
        var m_subWindowGoList = m_self.m_subWindowGoList;
        int flag = 0;

        for (int i = 0; i < m_subWindowGoList.Count; i++)//如果已经打开了 不删除
        {
            WindowBase item = m_subWindowGoList[i];
            if (item.WindowID == type && item.IsSingleton)
            {
                win = item;
                prefab = win.MainObject;
                flag = 1;
                // With flag 1, a singleton sub window under the same parent is just reactivated
                // and returned. Under another parent it falls through to be moved and stays in the
                // sub list.
                if (win.ParentWindow != parentWin)
                {
                    break;
                }
                prefab.SetActive(true);
                return win;
            }
        }
        if (flag == 0)
        {
            for (int i = 0; i < m_windowGoList.Count; i++)//如果已经打开了 删除
            {
                WindowBase item = m_windowGoList[i];
                // Only singleton windows are taken from the top-level list; otherwise the search
                // goes on to the hidden list or a new instance.
                if (item.WindowID == type && item.IsSingleton)
                {
                    win = item;
                    prefab = win.MainObject;
                    flag = 2;
                    break;
                }
            }
        }
        if (flag == 0)
        {
            for (int i = 0; i < m_windowGoBack.Count; i++)//如果已经打开了 删除
            {
                if (m_windowGoBack[i].WindowID == type)
                {
                    win = m_windowGoBack[i];
                    prefab = win.MainObject;
                    flag = 3;
                    break;
                }
            }
        }
        if (flag == 0)
        {
           var prefabAsset= (UnityEngine.Object)WindowPrefabsInfo[type];
            if (prefabAsset != null)
                prefab = Instantiate(prefabAsset) as GameObject;
        }
        // Flags 2 and 3 move the window into the sub list, while flag 1 leaves it where it already
        // is.
        if (flag == 2)
        {
            m_windowGoList.Remove(win);
            m_subWindowGoList.Add(win);
        }
        else if (flag == 3)
        {
            m_windowGoBack.Remove(win);
            m_subWindowGoList.Add(win);
        }
        else if (flag == 0)
        {
            win = prefab.GetComponent<WindowBase>();
            if (win != null)
            {
                win.WindowID = type;
                m_subWindowGoList.Add(win);
            }
            else
            {
                Destroy(prefab);
                return null;
            }
        }
        // worldPositionStays is false, so the window keeps its local layout inside the new parent,
        // and as last sibling it draws above the parent's other children.
        win.CatchedTransform.SetParent(parentWin.CatchedTransform, false);
        prefab.transform.SetAsLastSibling();
        prefab.SetActive(true);
        prefab.transform.localScale = Vector3.one;
        if (win != null)
        {
            // A window moved from another parent is taken off that parent's sub list before it
            // joins parentWin's.
            if (win.ParentWindow != null)
                win.ParentWindow.RemoveSubWindow(win);
            // A sub window opened under a preloaded parent counts as preloaded too.
            win.IsPreLoad = parentWin.IsPreLoad;
            if (!win.Started)
            {
                win.Init(args);
            }
            win.IsSubWindow = true;
            parentWin.AddSubWindow(win);

            // Only an already started window gets these calls: OnOpen only if it was reused from
            // the hidden list while closed, and OnActive whenever it is inactive.
            if (win.Started)
            {
                if (flag == 3 && win.Closed)
                {
                    win.OnOpen(args);
                }
                if (!win.Actived)
                {
                    win.OnActive();
                }
            }
        }
        return win;
    }
    /// <summary>
    /// 打开窗口,单例窗口
    /// </summary>
    /// <param name="type"></param>
    public static WindowBase OpenWindow(string type, params object[] args)
    {
        Debug.Log("打开窗口" + type);
        // Searches like OpenSubWindow but starts with the top-level list; a name that was never
        // loaded from the config is logged and gives null.
        if (!WindowPrefabsInfo.ContainsKey(type) || m_self == null)
        {
            Debug.LogError("No such type window. TypeID = " + type);
            return null;
        }
        GameObject prefab = null;
        WindowBase win = null;
        var m_windowGoList = m_self.m_windowGoList;
        var m_windowGoBack = m_self.m_windowGoBack;
        var m_subWindowGoList = m_self.m_subWindowGoList;
        int flag = 0;
        for (int i = 0; i < m_windowGoList.Count; i++)//如果已经打开了 不删除
        {
            WindowBase item = m_windowGoList[i];
            if (item.WindowID == type && item.IsSingleton)
            {
                win = item;
                prefab = win.MainObject;
                flag = 1;
                // With flag 1, a singleton that is already current, or is AlwaysTop, is only
                // reactivated. Any other one falls through and is moved to the top of the stack.
                if (m_self.CurrentWindow != win && win.SortType != WindowBase.WindowSortType.AlwaysTop)
                {
                    break;
                }
                prefab.SetActive(true);
                return win;
            }
        }

        if (flag == 0)
        {
            for (int i = 0; i < m_subWindowGoList.Count; i++)//如果已经打开了 删除
            {
                WindowBase item = m_subWindowGoList[i];
                if (item.WindowID == type && item.IsSingleton)
                {
                    win = item;
                    prefab = win.MainObject;
                    flag = 2;
                    break;
                }
            }
        }
        if (flag == 0)
        {
            for (int i = 0; i < m_windowGoBack.Count; i++)//如果已经打开了 删除
            {
                if (m_windowGoBack[i].WindowID == type)
                {
                    win = m_windowGoBack[i];
                    prefab = win.MainObject;
                    flag = 3;
                    break;
                }
            }
        }
        if (flag == 0)
        {
           var prefabAsset= (UnityEngine.Object)WindowPrefabsInfo[type];
            if (prefabAsset != null)
                prefab = Instantiate(prefabAsset) as GameObject;
        }
        if (prefab == null)
        {
            return null;
        }
        // In every branch the window ends as the last, topmost entry of the top-level list; a
        // window already there is removed and added again to move it.
        if (flag == 1)
        {
            m_windowGoList.Remove(win);
            m_windowGoList.Add(win);
        }
        else if (flag == 2)
        {
            m_subWindowGoList.Remove(win);
            m_windowGoList.Add(win);
        }
        else if (flag == 3)
        {
            m_windowGoBack.Remove(win);
            m_windowGoList.Add(win);
        }
        else
        {
            win = prefab.GetComponent<WindowBase>();
            if (win != null)
            {
                win.WindowID = type;
            }
            else
            {
                Destroy(prefab);
                return null;
            }
            m_windowGoList.Add(win);
        }
        win.gameObject.SetActive(true);
        // Reparents the window into the layer for its SortType and clears IsPreLoad before Init
        // runs.
        SetWindowParent(win);
        win.IsPreLoad = false;
        if (!win.Started)
        {
            win.Init(args);
        }
        prefab.transform.localPosition = new Vector3(0, 0, 0);
        // The window being left loses focus: it gets OnDeactive if it was started and active,
        // otherwise it is marked Canceled.
        if (m_self.m_currentWindow != null)
        {
            if (m_self.m_currentWindow.Started && m_self.m_currentWindow.Actived)
            {
                m_self.m_currentWindow.OnDeactive();
            }
            else
                m_self.m_currentWindow.Canceled = true;
            if (win.IsFullWindow)  //关闭其他窗口
            {
                // A full window hides the windows beneath it. The walk starts at the lower of two
                // indices, the old current window and the slot just below the new window, and
                // stops at the first window already hidden. Example: with [A, B, C] and C current,
                // opening a new full D gives [A, B, C, D]; both indices are 2, so C, B and A are
                // hidden unless one is already inactive.
                int closeIndex = m_windowGoList.IndexOf(m_self.m_currentWindow);
                int openIndex = m_windowGoList.IndexOf(win) - 1;
                if (openIndex < closeIndex)
                    closeIndex = openIndex;
                for (int i = closeIndex; i >= 0; i--)
                {
                    WindowBase item = m_windowGoList[i];
                    if (!item.MainObject.activeSelf)
                        break;
                    item.MainObject.SetActive(false);
                }
            }
        }
        m_self.m_currentWindow = win;
        // Opening as top-level means the window is no longer a sub window of any parent.
        if (win != null)
        {
            win.IsSubWindow = false;
            if (win.ParentWindow != null)
                win.ParentWindow.RemoveSubWindow(win);

            if (win.Started)
            {
                if (flag == 3 && win.Closed)
                {
                    win.OnOpen(args);
                }
                if (!win.Actived)
                {
                    win.OnActive();
                }
            }
        }
        return win;
    }
    /// <summary>
    /// 关闭全部窗口
    /// </summary>
    public static void CloseAllWindow()
    {
        if (m_self == null)
            return;
        // Closes top-level windows from the topmost down. Each is deactivated and closed only if
        // needed, and kept in the hidden list unless IsDestroyWhenClose is set.
        for (int i = m_self.m_windowGoList.Count - 1; i >= 0; i--)
        {
            WindowBase win = m_self.m_windowGoList[i];
            if (win != null)
            {
                if (win.Actived)
                    win.OnDeactive();
                if (!win.Closed)
                    win.OnClose();
                if (!win.IsDestroyWhenClose)
                    m_self.m_windowGoBack.Add(win);
                win.PostClose();
            }
        }
        for (int i = m_self.m_subWindowGoList.Count - 1; i >= 0; i--)
        {
            WindowBase win = m_self.m_subWindowGoList[i];
            if (win != null)
            {
                if (win.Actived)
                    win.OnDeactive();
                if (!win.Closed)
                    win.OnClose();
                if (!win.IsDestroyWhenClose)
                {
                    // Unlike the loop above, this checks whether the window is already in the
                    // hidden list before adding it.
                    if (!m_self.m_windowGoBack.Contains(win))
                        m_self.m_windowGoBack.Add(win);
                    // 隐藏的子窗口移回CommonPannel，不随父窗口一起销毁
                    win.CatchedTransform.parent = m_self.CommonPannel;
                }
                win.PostClose();
            }
        }
        // Afterwards no window is current, so CloseWindow and CurrentWindowName have nothing to
        // work on until another window opens.
        m_self.m_windowGoList.Clear();
        m_self.m_subWindowGoList.Clear();
        m_self.m_currentWindow = null;
    }
    /// <summary>
    /// 关闭所有窗口除第一个窗口
    /// </summary>
    public static void CloseAllWindowReturnToFirst()
    {
        if (m_self == null)
            return;
        // The bound i > 0 leaves the bottom window of the stack open.
        for (int i = m_self.m_windowGoList.Count - 1; i > 0; i--)
        {
            WindowBase win = m_self.m_windowGoList[i];
            if (win != null)
            {
                if (win.Actived)
                    win.OnDeactive();
                if (!win.Closed)
                    win.OnClose();
                if (!win.IsDestroyWhenClose)
                    m_self.m_windowGoBack.Add(win);
                win.PostClose();
            }
        }
        if (m_self.m_windowGoList.Count > 0)
        {
            WindowBase win = m_self.m_windowGoList[0];
            // Resets its local z to 0, shows and reactivates it, and makes it the only top-level
            // window; sub windows stay in their list.
            Vector3 vec = win.CatchedTransform.localPosition;
            win.CatchedTransform.localPosition = new Vector3(vec.x, vec.y, 0);
            win.MainObject.SetActive(true);
            if (win.Started && !win.Actived)
            {
                win.OnActive();
            }
            m_self.m_currentWindow = win;
            m_self.m_windowGoList.Clear();
            m_self.m_windowGoList.Add(win);
        }
        else
        {
            // With no window left, FirstWindow is opened instead, when it is set.
            m_self.m_windowGoList.Clear();
            m_self.m_currentWindow = null;
            if (!string.IsNullOrEmpty(m_self.FirstWindow))
                OpenWindow(m_self.FirstWindow);
        }
    }
    /// <summary>
    /// 关闭当前UI窗口
    /// </summary>
    public static void CloseCurrentWindow()
    {
        if (m_self != null)
        {
            CloseWindow(m_self.m_currentWindow);
        }
    }
    /// <summary>
    /// 关闭某个UI窗口
    /// </summary>
    public static void CloseWindow(WindowBase window)
    {
        // Closing needs some window to be current, even when the one being closed is a different
        // window.
        if (m_self == null || m_self.m_currentWindow == null || window == null)
            return;
        // A sub window, or a window that isn't current, is hidden without changing which window is
        // current.
        if (window.IsSubWindow || m_self.CurrentWindow != window)
        {
            if (window.Started && window.Actived)
                window.OnDeactive();
            else
                window.Canceled = true;
            // The window directly beneath takes on the closed window's visibility: it is shown if
            // the closed one was showing and hidden if it was not.
            int index = m_self.m_windowGoList.IndexOf(window);
            if (index >= 1)
            {
                WindowBase inwin = m_self.m_windowGoList[index - 1];
                if (inwin != null)
                {
                    inwin.MainObject.SetActive(window.MainObject.activeSelf);
                }
            }
            window.MainObject.SetActive(false);
        }
        else
        {
            // The current top-level window is closing, so the window beneath it becomes current
            // and visible.
            int index = m_self.m_windowGoList.IndexOf(window);
            window.MainObject.SetActive(false);
            if (window.Started && window.Actived)
                window.OnDeactive();
            else
                window.Canceled = true;

            WindowBase prewin=null;
            if ((index - 1) >= 0)
            {
                prewin = m_self.m_windowGoList[index - 1];
            }
            if (prewin != null)
            {
                // flag stays true only if no full window sits above the closed one, and only then
                // are hidden windows below shown again.
                bool flag = true;
                for (int i = index + 1; i < m_self.m_windowGoList.Count; i++)
                {
                    if (m_self.m_windowGoList[i].IsFullWindow)
                    {
                        flag = false;
                        break;
                    }
                }
                // Walks down showing windows and stops after the first full window, that window
                // included. Example: with [A(full), B, C] and C current, closing C shows B and
                // then A, and stops at A.
                for (int i = index - 1; i >= 0; i--)
                {
                    WindowBase inwin = m_self.m_windowGoList[i];
                    if (!inwin.MainObject.activeSelf & flag == true)
                    {
                        inwin.MainObject.SetActive(true);
                    }
                    bool conModel = inwin.ContainModel;
                    if (inwin.IsFullWindow)
                        break;
                }
                // The window beneath gets its local z reset to 0, is activated and moved to last
                // sibling in its layer, and gets OnActive if it was started.
                Vector3 vec = prewin.CatchedTransform.localPosition;
                prewin.CatchedTransform.localPosition = new Vector3(vec.x, vec.y, 0);
                prewin.gameObject.SetActive(true);
                prewin.CatchedTransform.SetAsLastSibling();
                if (prewin.Started && !prewin.Actived)
                {
                    prewin.OnActive();
                }
            }
            // With no window beneath, no window is current any more.
            m_self.m_currentWindow = prewin;
        }
        // Both branches end the same way: OnClose if the window is still open, then RemoveWindow
        // takes it off its list, then PostClose.
        if (!window.Closed)
        {
            window.OnClose();
        }
        m_self.RemoveWindow(window);
        window.PostClose();
    }
    #endregion

    #region Unity MonoBehaviour Functions

    void Awake()
    {
        // An older manager is destroyed at once, and its OnDestroy clears m_self, so the
        // assignment below must come after this.
        if (m_self != null)
        {
            DestroyImmediate(m_self.gameObject);

        }
        m_self = this;
        if (IsRetain)
            DontDestroyOnLoad(this.gameObject);
        // Needs a GameObject tagged UIRoot and one named UICanvas with a Canvas; UIRoot is kept
        // across scene loads whatever IsRetain says.
        m_uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
        mCanvas = GameObject.Find("UICanvas").GetComponent<Canvas>();
        DontDestroyOnLoad(m_uiRoot);        
        // The three layer children become the parents that SetWindowParent uses for each
        // WindowSortType.
        Transform AlwaysTop = GameUtility.FindChild(m_uiRoot.transform,"AlwaysTop");
        Transform Normal = GameUtility.FindChild(m_uiRoot.transform, "Normal");
        Transform AlwaysBottom = GameUtility.FindChild(m_uiRoot.transform, "AlwaysBottom");
        // parentDic is static, so a later manager replaces the layers of the one before.
        parentDic[WindowBase.WindowSortType.AlwaysTop] = AlwaysTop;
        parentDic[WindowBase.WindowSortType.AlwaysBottom] = AlwaysBottom;
        parentDic[WindowBase.WindowSortType.Normal] = Normal;

        // If CommonPannel is not set, hidden windows wait directly under UIRoot.
        if (CommonPannel == null)
            CommonPannel = m_uiRoot.transform;
        SetAudioSource();
    }
    void SetAudioSource()
    {
        // Adds an AudioSource only when the GameObject has none.
        if (GetComponent<AudioSource>() == null)
            gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
    }  

    /// <summary>
    /// Empties the three lists and the singleton; the static prefab table and layer parents stay.
    /// </summary>
    void OnDestroy()
    {
        m_windowGoList.Clear();
        m_windowGoBack.Clear();
        m_subWindowGoList.Clear();
        m_self = null;
    }

    #endregion

    /// <summary>
    /// Takes the window off the list its IsSubWindow flag points to. Unless it is destroyed on
    /// close, it is then added once to the hidden list, and a sub window newly added there is also
    /// moved under CommonPannel.
    /// </summary>
    private void RemoveWindow(WindowBase win)
    {
        if (win != null)
        {
            if (win.IsSubWindow)
            {
                if (m_subWindowGoList.Contains(win))
                    m_subWindowGoList.Remove(win);
            }
            else
            {
                if (m_windowGoList.Contains(win))
                    m_windowGoList.Remove(win);
            }
            if (!win.IsDestroyWhenClose)
            {
                if (!m_windowGoBack.Contains(win))
                {
                    m_windowGoBack.Add(win);
                    {
                        if (win.IsSubWindow)
                        {
                            win.CatchedTransform.parent = CommonPannel;
                        }
                    }
                }
            }
        }
    }
    //重置窗口位置
    private static void SetWindowParent(WindowBase window)
    {
        if (window == null)
        {
            Debug.Log("窗口不存在");
            return;
        }
        // Each sort type has its own parent, filled in by Awake; as last sibling, the window draws
        // above the others in that layer.
        switch (window.SortType)
        {
            case WindowBase.WindowSortType.AlwaysBottom://底层
                window.CatchedTransform.SetParent(parentDic[WindowBase.WindowSortType.AlwaysBottom], false);
                window.CatchedTransform.SetAsLastSibling();
                break;
            case WindowBase.WindowSortType.AlwaysTop://顶层
                window.CatchedTransform.SetParent(parentDic[WindowBase.WindowSortType.AlwaysTop], false);
                window.CatchedTransform.SetAsLastSibling();
                break;
            case WindowBase.WindowSortType.Normal://普通
                window.CatchedTransform.SetParent(parentDic[WindowBase.WindowSortType.Normal], false);
                window.CatchedTransform.SetAsLastSibling();
                break;
        }
        // Scale is reset to one whatever the layer.
        window.CatchedTransform.localScale = Vector3.one;
    }
    /// <summary>
    /// Static, so the layer transforms set in Awake outlive the manager that set them.
    /// </summary>
    private static Dictionary<WindowBase.WindowSortType, Transform> parentDic = new Dictionary<WindowBase.WindowSortType, Transform>();
    /// <summary>
    /// 通过GameObject查找所在窗口
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static WindowBase GetWindow(GameObject go)
    {
        // Checks the object itself, then each ancestor in turn, and returns the nearest WindowBase
        // or null.
        if (go == null)
            return null;
        WindowBase win = go.GetComponent<WindowBase>();

        if (win == null)
        {
            Transform parent = go.transform.parent;
            while (parent != null && win == null)
            {
                win = parent.gameObject.GetComponent<WindowBase>();
                parent = parent.parent;
            }
        }
        return win;
    }
    /// <summary>
    /// 通过名字获取窗口
    /// </summary>
    /// <param name="winType"></param>
    /// <returns></returns>
    public static WindowBase GetWindow(string winType)
    {
        if (m_self != null)
        {
            // Only top-level windows are searched, from the bottom of the stack up, so sub windows
            // and hidden windows are not found.
            for (int i = 0, imax = m_self.m_windowGoList.Count; i < imax; i++)
            {
                WindowBase win = m_self.m_windowGoList[i];
                if (win != null && win.WindowID == winType)
                {
                    return win;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 获取当前界面
    /// </summary>
    public static WindowBase GetCurrentWindow()
    {
        // Needs a live manager, unlike the other static getters.
        return m_self.CurrentWindow;
    }
    /// <summary>
    /// 隐藏UI
    /// </summary>
    public static void HideUI()
    {
        if (m_self != null)
        {
            // Deactivates the manager's own GameObject, UIRoot, which holds every window.
            m_self.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 显示UI
    /// </summary>
    public static void ShowUI()
    {
        if (m_self != null)
        {
            // Reactivates the GameObject that HideUI deactivated; the windows keep their own
            // active states.
            m_self.gameObject.SetActive(true);
        }
    }
}
