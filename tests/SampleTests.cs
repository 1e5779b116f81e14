// The iTween samples' scene, as `dotnet run --project Player -- samples` builds it.
using System.Linq;
using UnityEngine;
using Xunit;

public class SampleTests : GameTest
{
    [Fact]
    public void MoveAndRotatePingPong()
    {
        Scene.BuildSamples();
        var t = GameObject.Find("Sample").transform;
        (float x, float turn) At(float time) { host.Wait(time - Time.time); return (t.position.x, t.eulerAngles.x); }
        // At waits until the given absolute time by passing the remainder after Time.time to Wait,
        // so calls must come in rising time order. x ping-pongs between 2 and 0, and rotation is
        // checked modulo 360 because euler angles wrap.
        Assert.Equal(0.125f, At(0.45f).x, 0.1f);
        Assert.Equal(2f, At(1.1f).x, 0.01f);
        Assert.Equal(90f, At(1.4f).turn, 0.5f);
        Assert.Equal(0f, At(2.1f).x, 0.01f);
        Assert.Equal(0f, At(2.4f).turn % 360, 0.5f);
        Assert.Equal(2f, At(3.1f).x, 0.01f);
    }

    [Fact]
    public void InfoShowsLabelsAndButtonOpensSite()
    {
        Scene.BuildSamples();
        // One frame runs the GUI pass that fills GUILayout.Drawn before the labels are counted.
        host.Frames(1);
        Assert.Equal(2, GUILayout.Drawn.Count(d => d.StartsWith("Label: iTween")));
        Run("gui http://itween.pixelplacement.com");
        Assert.Equal(new[] { "http://itween.pixelplacement.com" }, Application.OpenedUrls);
    }
}
