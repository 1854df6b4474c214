/*
 * Tests three UI helpers: LightButton's click listener and scale pulse, UICustomTextGradient's
 * vertical colouring, and Tools.IsPointInsideTriangle on edges and collinear corners.
 */
using System.Linq;
using ShatterToolkit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : GameTest
{
    [Fact]
    public void LightButtonPulsesOnClickAndKeepsThePulseAfterRemovingListeners()
    {
        var button = new GameObject("LightButton").AddComponent<LightButton>();
        int calls = 0;
        button.AddButtonListener(() => calls++);
        button.OnPointerClick(null);
        Assert.Equal(1, calls);
        // Stepping 20 frames one at a time and recording the scale shows the pulse peaking at 1.05
        // and settling back to 1.
        float peak = Enumerable.Range(0, 20).Select(_ => { Engine.Frame(); return button.transform.localScale.x; }).Max();
        Assert.Equal(1.05f, peak, 3);
        Assert.Equal(1f, button.transform.localScale.x, 3);

        // RemoveAllListener drops the callback, but a click still starts the pulse, which is still
        // above 1.04 after 8 frames.
        button.RemoveAllListener();
        button.OnPointerClick(null);
        Game.Frames(8);
        Assert.Equal(1, calls);
        Assert.True(button.transform.localScale.x > 1.04f);
    }

    [Fact]
    public void TextGradientColoursVerticesByHeightAndCenter()
    {
        var gradient = new GameObject("Gradient").AddComponent<UICustomTextGradient>();
        Color32[] Colour(float center)
        {
            gradient.center = center;
            var vh = new VertexHelper();
            // Vertices at y −10, 10 and 30 span a height of 40. With center 0.5 they come out
            // black, grey 127 and white; with center 0 all are black, and with center 1 all are
            // white.
            foreach (var y in new[] { -10f, 10f, 30f }) vh.AddVert(new UIVertex { position = new Vector3(0, y, 0) });
            gradient.ModifyMesh(vh);
            return Enumerable.Range(0, 3).Select(i => { var v = new UIVertex(); vh.PopulateUIVertex(ref v, i); return v.color; }).ToArray();
        }
        var black = new Color32(0, 0, 0, 255);
        var white = new Color32(255, 255, 255, 255);
        Assert.Equal(new[] { black, new Color32(127, 127, 127, 255), white }, Colour(0.5f));
        Assert.All(Colour(0), c => Assert.Equal(black, c));
        Assert.All(Colour(1), c => Assert.Equal(white, c));
        gradient.enabled = false;
        // When the gradient is disabled, ModifyMesh leaves every colour at default(Color32).
        Assert.All(Colour(0.5f), c => Assert.Equal(default(Color32), c));
    }

    [Fact]
    public void PointInTriangleCountsEdgesAndRejectsCollinear()
    {
        var a = Vector3.zero;
        var b = new Vector3(1, 0, 0);
        var c = new Vector3(0, 1, 0);
        bool Inside(Vector3 p, Vector3 t1, Vector3 t2) => Tools.IsPointInsideTriangle(ref p, ref a, ref t1, ref t2);
        Assert.True(Inside(new Vector3(0.2f, 0.2f, 0), b, c));
        Assert.False(Inside(new Vector3(1, 1, 0), b, c));
        Assert.True(Inside(new Vector3(0.5f, 0, 0), b, c));
        // A point on an edge counts as inside, but a triangle whose corners lie on one line
        // contains no point.
        Assert.False(Inside(new Vector3(0.5f, 0, 0), b, new Vector3(2, 0, 0)));
    }
}
