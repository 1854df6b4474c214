/*
 * Tests WindowManager's window stack in the booted game, whose first window is GameMainWindow. It
 * covers covering and revealing windows, full windows, sub-windows reused under a parent, and the
 * preloaded NotifyWindow. It also covers closing everything, a manager created after the old one
 * is gone, lookups and UI hiding, the main button, window paths, and the open and close
 * animations. Tests that change IsFullWindow, the static m_self or the stack put them back or
 * return to the first window, because every test shares one stack.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class WindowTests : GameTest
{
    static WindowBase Main
    {
        get { return WindowManager.GetWindow("GameMainWindow"); }
    }

    static WindowBase Open(string type, params object[] args)
    {
        var window = WindowManager.OpenWindow(type, args);
        // Two frames let the opened window finish its opening work before the caller asserts.
        Game.Frames(2);
        return window;
    }

    [Fact]
    public void FullWindowHidesThoseBeneathAndCloseRevealsThem()
    {
        var main = Main;
        var notify = Open("NotifyWindow");
        Assert.Same(notify, WindowManager.GetCurrentWindow());
        // Opening an already open window returns the same instance. A window that is not full
        // deactivates the one beneath it but leaves that window's object shown.
        Assert.Same(notify, WindowManager.OpenWindow("NotifyWindow"));
        Assert.False(main.Actived);
        Assert.True(main.MainObject.activeSelf);
        // Closing the top window reactivates the one below and hides the closed window's object.
        WindowManager.CloseCurrentWindow();
        Assert.Same(main, WindowManager.GetCurrentWindow());
        Assert.True(main.Actived);
        Assert.False(notify.MainObject.activeSelf);

        // As a full window, NotifyWindow hides the main window's object until it is closed.
        notify.IsFullWindow = true;
        try
        {
            Assert.Same(notify, Open("NotifyWindow"));
            Assert.False(main.MainObject.activeSelf);
            WindowManager.CloseWindow(notify);
            Assert.True(main.MainObject.activeSelf);
            Assert.True(main.Actived);
        }
        finally
        {
            notify.IsFullWindow = false;
        }
    }

    [Fact]
    public void SubWindowIsReusedUnderItsParentAndReturnsToThePanelOnClose()
    {
        var main = Main;
        // A sub-window is placed under its parent's transform, becomes active and is returned
        // again by a second call. GetWindow does not list it, and on close it returns under
        // CommonPannel while main stays current.
        var sub = WindowManager.OpenSubWindow("NotifyWindow", main);
        Game.Frames(2);
        Assert.True(sub.IsSubWindow);
        Assert.Same(main, sub.ParentWindow);
        Assert.Same(main.CatchedTransform, sub.CatchedTransform.parent);
        Assert.True(sub.Actived);
        Assert.Same(sub, WindowManager.OpenSubWindow("NotifyWindow", main));
        Assert.Null(WindowManager.GetWindow("NotifyWindow"));
        WindowManager.CloseWindow(sub);
        Assert.Same(WindowManager.Instance.CommonPannel, sub.CatchedTransform.parent);
        Assert.Same(main, WindowManager.GetCurrentWindow());

        // A singleton child moved under another parent is listed once, so after a close it opens anew.
        var other = new GameObject("OtherParent").AddComponent<WindowBase>();
        Assert.Same(sub, WindowManager.OpenSubWindow("NotifyWindow", main));
        Assert.Same(sub, WindowManager.OpenSubWindow("NotifyWindow", other));
        Assert.Same(other, sub.ParentWindow);
        WindowManager.CloseWindow(sub);
        // After that close, opening the child for the new parent places it under that parent and
        // leaves it open.
        Assert.Same(sub, WindowManager.OpenSubWindow("NotifyWindow", other));
        Assert.Same(other.CatchedTransform, sub.CatchedTransform.parent);
        Assert.False(sub.Closed);
        WindowManager.CloseWindow(sub);
    }

    [Fact]
    public void PreloadedWindowIsTakenFirstAndACoveredOneThatHasNotStartedIsCancelled()
    {
        // The preloaded NotifyWindow starts hidden and is the instance the first OpenWindow hands
        // back.
        Assert.False(Game.PreloadedNotify.MainObject.activeSelf);
        var old = Open("NotifyWindow");
        Assert.Same(Game.PreloadedNotify, old);
        // With IsDestroyWhenClose set, closing destroys the window after one frame, so Unity's
        // overloaded == reports it as null.
        old.IsDestroyWhenClose = true;
        WindowManager.CloseWindow(old);
        Game.Frames(1);
        Assert.True(old == null);

        // No frames pass before GameMainWindow is opened over fresh. As a result fresh has started
        // but is cancelled rather than activated, and main becomes current.
        var fresh = WindowManager.OpenWindow("NotifyWindow");
        Assert.NotSame(old, fresh);
        WindowManager.OpenWindow("GameMainWindow");
        Game.Frames(2);
        Assert.True(fresh.Started);
        Assert.True(fresh.Canceled);
        Assert.False(fresh.Actived);
        Assert.Same(Main, WindowManager.GetCurrentWindow());
        WindowManager.CloseWindow(fresh);
        Assert.False(fresh.MainObject.activeSelf);
    }

    [Fact]
    public void CloseAllWindowsAndReturnToTheFirst()
    {
        var main = Main;
        var notify = Open("NotifyWindow");
        // CloseAllWindowReturnToFirst closes notify and reactivates main.
        WindowManager.CloseAllWindowReturnToFirst();
        Game.Frames(1);
        Assert.Same(main, WindowManager.GetCurrentWindow());
        Assert.True(main.Actived);
        Assert.True(notify.Closed);
        Assert.False(notify.MainObject.activeSelf);

        // CloseAllWindow empties the stack, leaving no current window; returning to the first
        // window then reopens main with OnOpen and OnActive.
        string log = Game.Capture(() => WindowManager.CloseAllWindow());
        Assert.Contains("OnClose", log);
        Assert.Null(WindowManager.GetCurrentWindow());
        log = Game.Capture(() => WindowManager.CloseAllWindowReturnToFirst());
        Assert.Same(main, WindowManager.GetCurrentWindow());
        Assert.Contains("OnOpen", log);
        Assert.Contains("OnActive", log);

        // Even after the last window is closed by hand, returning to the first window restores
        // main.
        WindowManager.CloseCurrentWindow();
        Assert.Null(WindowManager.GetCurrentWindow());
        WindowManager.CloseAllWindowReturnToFirst();
        Assert.Same(main, WindowManager.GetCurrentWindow());

        // A child outlives its parent that is destroyed on close; the first window opens anew.
        main.IsDestroyWhenClose = true;
        var sub = WindowManager.OpenSubWindow("NotifyWindow", main);
        WindowManager.CloseAllWindow();
        Game.Frames(1);
        // Main is destroyed while its child survives under CommonPannel. The next return to the
        // first window builds a new main, which the Main property looks up afresh.
        Assert.True(main == null);
        Assert.False(sub == null);
        Assert.Same(WindowManager.Instance.CommonPannel, sub.CatchedTransform.parent);
        WindowManager.CloseAllWindowReturnToFirst();
        Game.Frames(2);
        Assert.True(Main.Actived);
    }

    [Fact]
    public void AManagerThatWakesAfterTheOldOneIsGoneLoadsTheWindows()
    {
        // m_self is private and static, so it is reached through reflection; the old instance is
        // kept so it can be put back.
        var self = typeof(WindowManager).GetField("m_self", BindingFlags.NonPublic | BindingFlags.Static);
        var old = WindowManager.Instance;
        // As after a scene reload: the old manager is gone when the new one wakes.
        self.SetValue(null, null);
        var go = new GameObject("NextSceneUI");
        try
        {
            string log = Game.Capture(() =>
            {
                var next = go.AddComponent<WindowManager>();
                next.StartLoad();
                Game.Until(() => next.IsReady);
            });
            // The new manager must load its windows without an ArgumentException appearing in the
            // log.
            Assert.DoesNotContain("ArgumentException", log);
        }
        finally
        {
            // The new manager's object is destroyed at once and m_self is restored, so later tests
            // use the booted manager.
            Object.DestroyImmediate(go);
            self.SetValue(null, old);
        }
    }

    [Fact]
    public void LooksUpWindowsHidesUiAndKeepsTheMusicFlag()
    {
        var main = (GameMainWindow)Main;
        // GetWindow finds a window by its game object as well as by its name.
        Assert.Same(main, WindowManager.GetWindow(main.go));
        Assert.Same(main, WindowManager.GetCurrentWindow());
        Assert.Null(WindowManager.GetWindow("NotifyWindow"));

        // HideUI and ShowUI switch whether the main window is active in the hierarchy.
        WindowManager.HideUI();
        Assert.False(main.MainObject.activeInHierarchy);
        WindowManager.ShowUI();
        Assert.True(main.MainObject.activeInHierarchy);

        var windows = WindowManager.Instance;
        // SetUIMusic stores the flag both in mCanPlaySound and under the PlayerPrefs key
        // "UIMusic". The final call with 1 turns sound back on for later tests.
        windows.SetUIMusic(0);
        Assert.Equal(0, windows.mCanPlaySound);
        Assert.True(PlayerPrefs.HasKey("UIMusic"));
        windows.SetUIMusic(0);
        Assert.Equal(0, PlayerPrefs.GetInt("UIMusic"));
        windows.SetUIMusic(1);
    }

    [Fact]
    public void GameMainWindowButtonOpensNotifyWindow()
    {
        // The boot log shows the main window loading its sprites and running OnOpen and OnActive.
        foreach (var line in new[] { "icon_apple", "button_lt_close (UnityEngine.Sprite)", "OnOpen", "OnActive" })
            Assert.Contains(line, Game.BootLog);
        var main = (GameMainWindow)Main;
        // Clicking main's go opens NotifyWindow on top and deactivates main.
        string log = Game.Capture(() => main.go.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData()));
        Assert.Equal("NotifyWindow", WindowManager.GetCurrentWindow().WindowID);
        Assert.Contains("OnDeactive", log);
        // Returns to main so that later tests find it current.
        WindowManager.CloseAllWindowReturnToFirst();
        Game.Frames(1);
    }

    [Fact]
    public void WindowPathMapsIdsAndRejectsUnknownOnes()
    {
        Assert.Equal("GameMainWindow", WindowPath.GetUIPath(WindowID.GameMainWindow));
        // Unknown id 99 yields null and logs the not-found text.
        string log = Game.Capture(() => Assert.Null(WindowPath.GetUIPath((WindowID)99)));
        Assert.Contains("没有找到窗口路径", log);
    }

    [Fact]
    public void AnimationsRunTheirCallbacksWhenTheTweenEnds()
    {
        var go = new GameObject("Animated");
        var group = go.AddComponent<CanvasGroup>();
        var window = go.AddComponent<WindowBase>();
        var rect = window.CachedRect;
        // Each type is paired with its expected frame count: None finishes at once, QuickAlpha
        // takes 10 frames and the others take 25, with one extra frame allowed.
        var cases = new (UIAnimationType type, int frames)[]
        {
            (UIAnimationType.None, 0), (UIAnimationType.Alpha, 25), (UIAnimationType.QuickAlpha, 10),
            (UIAnimationType.Move, 25), (UIAnimationType.MoveBack, 25), (UIAnimationType.Scale, 25)
        };
        foreach (var (type, frames) in cases)
        {
            var animation = UIAnimationFactory.GetAnimation(type);
            Assert.InRange(FramesUntil(done => animation.AnimateShow(window, done)), frames, frames + 1);
            // After show, every type leaves alpha 1, scale one and x 0. After hide, Alpha fades to
            // 0, Scale shrinks to zero, Move ends one width to the right and MoveBack one width to
            // the left.
            Assert.Equal(1f, group.alpha, 3);
            Assert.Equal(Vector3.one, rect.localScale);
            Assert.Equal(0f, rect.anchoredPosition.x, 3);
            Assert.InRange(FramesUntil(done => animation.AnimateHide(window, done)), frames, frames + 1);
            if (type == UIAnimationType.Alpha || type == UIAnimationType.QuickAlpha) Assert.Equal(0f, group.alpha, 3);
            if (type == UIAnimationType.Scale) Assert.Equal(Vector3.zero, rect.localScale);
            if (type == UIAnimationType.Move) Assert.Equal(rect.sizeDelta.x, rect.anchoredPosition.x, 3);
            if (type == UIAnimationType.MoveBack) Assert.Equal(-rect.sizeDelta.x, rect.anchoredPosition.x, 3);
            // Reset so that each case starts from the shown state.
            group.alpha = 1;
            rect.localScale = Vector3.one;
            rect.anchoredPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// Steps frames until the callback fires and returns how many frames ran. The cap of 100 keeps
    /// a callback that never fires from hanging the test.
    /// </summary>
    static int FramesUntil(System.Action<System.Action> start)
    {
        bool done = false;
        start(() => done = true);
        int frames = 0;
        for (; !done && frames < 100; frames++) Engine.Frame();
        return frames;
    }
}
