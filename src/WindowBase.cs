/*
 * Base for UI windows. Init stores the open arguments and clears Canceled before Unity's Start.
 * Start then runs the first OnOpen with those arguments and, unless Canceled has been set in the
 * meantime, OnActive. OnOpen plays the show animation picked by AnimationType, and PostClose plays
 * the hide animation and then destroys or deactivates the object. Sub-windows are kept in a list,
 * with ParentWindow linking back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口基类。WindowManager打开窗口时调用Init，窗口Start时执行第一次OnOpen和OnActive；
/// 在此之前被其他窗口覆盖（Canceled）的窗口不激活
/// </summary>
public class WindowBase : MonoBehaviour
{
    /// <summary>
    /// The names match the three layer children the host creates under UIRoot.
    /// </summary>
    public enum WindowSortType
    {
        AlwaysBottom,
        Normal,
        AlwaysTop
    }

    public string WindowID;
    public bool IsSingleton = true;
    public WindowSortType SortType = WindowSortType.Normal;
    /// <summary>
    /// 打开和关闭时播放的动画
    /// </summary>
    public UIAnimationType AnimationType = UIAnimationType.None;
    /// <summary>
    /// Read in PostClose: true destroys the object when the hide animation ends, false only
    /// deactivates it for reuse.
    /// </summary>
    public bool IsDestroyWhenClose;
    public bool IsFullWindow;
    public bool ContainModel;
    [HideInInspector]
    public bool IsPreLoad;
    [HideInInspector]
    public bool IsSubWindow;
    [HideInInspector]
    public bool Canceled;

    public WindowBase ParentWindow { get; private set; }
    /// <summary>
    /// Set once in Start and never reset.
    /// </summary>
    public bool Started { get; private set; }
    public bool Closed { get; private set; }
    public bool Actived { get; private set; }

    private List<WindowBase> m_subWindows = new List<WindowBase>();
    /// <summary>
    /// Null until Init; Start passes it to OnOpen unchanged.
    /// </summary>
    private object[] m_args;

    public GameObject MainObject
    {
        get { return gameObject; }
    }

    public Transform CatchedTransform
    {
        get { return transform; }
    }

    /// <summary>
    /// Looked up on every access; null if the object has no RectTransform.
    /// </summary>
    public RectTransform CachedRect
    {
        get { return GetComponent<RectTransform>(); }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        // Started is set before OnOpen, so overrides already see it as true.
        Started = true;
        OnOpen(m_args);
        if (!Canceled)
        {
            OnActive();
        }
    }

    /// <summary>
    /// 窗口还没Start时保存打开参数
    /// </summary>
    public void Init(object[] args)
    {
        // Only stores the arguments; a call after Start has run does not reach OnOpen by itself.
        m_args = args;
        Canceled = false;
    }

    public virtual string[] PreLoadSubWindowID()
    {
        return null;
    }

    public void AddSubWindow(WindowBase win)
    {
        // Adding the same window twice keeps one entry; ParentWindow is reassigned on every call.
        if (!m_subWindows.Contains(win))
        {
            m_subWindows.Add(win);
        }
        win.ParentWindow = this;
    }

    public void RemoveSubWindow(WindowBase win)
    {
        m_subWindows.Remove(win);
        // ParentWindow is cleared only if it still points to this window.
        if (win.ParentWindow == this)
        {
            win.ParentWindow = null;
        }
    }

    /// <summary>
    /// 窗口打开，播放打开动画
    /// </summary>
    public virtual void OnOpen(object[] args)
    {
        Closed = false;
        // The callback only logs, so OnOpen returns before an animated show finishes.
        UIAnimationFactory.GetAnimation(AnimationType).AnimateShow(this, () =>
        {
            Debug.Log(WindowID + " 打开动画结束");
        });
    }

    /// <summary>
    /// 窗口获得焦点
    /// </summary>
    public virtual void OnActive()
    {
        Actived = true;
        Canceled = false;
    }

    /// <summary>
    /// 窗口失去焦点
    /// </summary>
    public virtual void OnDeactive()
    {
        Actived = false;
    }

    public virtual void OnClose()
    {
        Closed = true;
    }

    /// <summary>
    /// 窗口离开列表后播放关闭动画，结束时销毁或隐藏等待复用
    /// </summary>
    public void PostClose()
    {
        // Closed is not changed here; OnClose sets it.
        UIAnimationFactory.GetAnimation(AnimationType).AnimateHide(this, () =>
        {
            if (IsDestroyWhenClose)
            {
                Destroy(MainObject);
            }
            else
            {
                MainObject.SetActive(false);
            }
        });
    }
}
