/*
 * Swaps the main texture on this object's Renderer material; RequireComponent makes sure that
 * Renderer exists.
 */
using UnityEngine;

/// <summary>
/// 桌面背景，ChangDesk更换桌布贴图
/// </summary>
[RequireComponent(typeof(Renderer))]
public class DeskBgCtr : MonoBehaviour
{
    public void ChangDesk(Texture texture)
    {
        GetComponent<Renderer>().material.mainTexture = texture;
    }
}
