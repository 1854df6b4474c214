/*
 * Loading screen: Awake stores the latest instance in a static field, fSetLoadPro writes a
 * progress value and a label, and Close hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 加载界面
/// </summary>
public class ResLoading : MonoBehaviour
{
    public static ResLoading instance;

    public Slider vSliLoadPro;
    public Text vTxtLoadPro;

    private void Awake()
    {
        instance = this;
    }

    public void fSetLoadPro(float pro, string str)
    {
        // The slider clamps the value to its own min and max range.
        vSliLoadPro.value = pro;
        vTxtLoadPro.text = str;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        Debug.Log("加载界面关闭");
    }
}
