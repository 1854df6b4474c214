/*
 * Recolors the vertices of a Text component's mesh with a vertical gradient from bottomColor at
 * the lowest vertex to topColor at the highest. ModifyMesh copies every vertex, finds the y range,
 * maps each vertex's height to a 0–1 fraction and asks CenterColor for its color before writing it
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 文字颜色渐变效果
/// </summary>
[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class UICustomTextGradient : BaseMeshEffect 
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    /// <summary>
    /// Height fraction at which the half blend of the two colors is reached; 0 and 1 are handled
    /// separately in CenterColor.
    /// </summary>
    [Range(0, 1)]
    public float center = 0.5f; //渐变中心偏移量，取值0-1

    /// <summary>
    /// 更换UIVertex，产生渐变效果
    /// </summary>
    /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {
        //如果当前组件禁用，直接返回
        if (!IsActive())
        {
            return;
        }

        int cout = vh.currentVertCount;
        if(cout == 0)
        {
            return;
        }

        List<UIVertex> vertexs = new List<UIVertex>();

        //用于保存所有文本的顶点信息
        for (int i = 0; i < cout; i++)
        {
            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, i);
            vertexs.Add(vertex);
        }

        //获取所有文本顶点信息中的最大y坐标和最小的y坐标
        float yMax = vertexs[0].position.y;
        float yMin = vertexs[0].position.y;
        // Starts at 1 because index 0 already seeded both bounds; else-if suffices since yMin
        // never exceeds yMax.
        for(int i = 1; i<cout; i++)
        {
            var y = vertexs[i].position.y;
            if(y > yMax)
            {
                yMax = y;
            }
            else if( y < yMin)
            {
                yMin = y;
            }
        }

        //文本的高度
        float height = yMax - yMin;

        //给Mesh上色 
        for (int i = 0; i < cout; i++)
        {
            UIVertex vertex = vertexs[i];
            // Example: yMin 0, yMax 20 and a vertex at y 5 give a fraction of 0.25.
            Color32 vertColor = CenterColor(bottomColor, topColor, (vertex.position.y - yMin) / height);
            vertex.color = vertColor;
            vh.SetUIVertex(vertex, i);
        }
    }

    /// <summary>
    /// 修改过的线性插值计算颜色方法
    /// </summary>
    /// <param name="bc">从哪个颜色开始渐变</param>
    /// <param name="tc">以哪个颜色结束渐变</param>
    /// <param name="time">渐变时间</param>
    /// <returns></returns>
    Color32 CenterColor(Color32 bc, Color32 tc, float time)
    {
        //如果渐变中心在y轴最下处，返回起始颜色
        if (center == 0)
        {
            return bc;
        }
        //如果渐变中心在y轴最上处，返回结束颜色
        else if (center == 1)
        {
            return tc;
        }
        //渐变中心在y轴中间
        else
        {
            Color32 ec= Color32.Lerp(bottomColor, topColor, 0.5f);
            Color32 cc = tc;
            if (time < center)
            {
                cc = Color32.Lerp(bottomColor, ec, (time / center));
            }
            else
            {
                // Example: center 0.5 and time 0.75 give 0.25 / 0.5 = 0.5, halfway from the
                // midpoint color to topColor.
                cc = Color32.Lerp(ec, topColor, (time - center) / (1 - center));
            }
            return cc;
        }
    }


}
