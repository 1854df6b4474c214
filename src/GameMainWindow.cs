/*
 * Main window that opens "NotifyWindow" when go is clicked, logs one entry from the IconTurn table
 * and loads a close-button sprite, logging the result in a callback. Each lifecycle override runs
 * the base behaviour first and then logs its own name.
 */
using UnityEngine;
using DG.Tweening;

public class GameMainWindow : WindowBase
{
    public GameObject go;

    protected override void Awake()
    {
    base.Awake();
    EventTriggerListener.Get(go).onClick = (e) =>
          {
            WindowManager.OpenWindow("NotifyWindow");
           return ;
          };
    IconTurnSerialize a = SingletonCS<TableMgr>.Instance.GetTableData(TableID.IconTurn) as IconTurnSerialize;
    // The break ends the loop after its first pass, so only the first IconTurn name is logged, and
    // nothing is logged when the list is empty.
    for (var v = 0; v < a.mIconTurns.Count; v++) 
    {
           Debug.Log(a.mIconTurns[v].Name);
           break;
    }

    ResourceManager.Load(AssetUtility.GetUIAsset("Common/button_lt_close"), typeof(Sprite), (e) =>
        {
            Debug.Log(e);

        });
  }

    public override void OnOpen(object[] args)
    {
        base.OnOpen(args);
        Debug.Log("OnOpen");
    }
    /// <summary>
    /// 窗口失去焦点
    /// </summary>
    public override void OnDeactive()
    {
        base.OnDeactive();
        Debug.Log("OnDeactive");
    }

    public override void OnClose()
    {
        base.OnClose();
        Debug.Log("OnClose");
    }

    public override void OnActive()
    {
        base.OnActive();
        Debug.Log("OnActive");
    }

}
