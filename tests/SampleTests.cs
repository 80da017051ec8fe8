using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SampleTests : EngineTest
{
    [Fact]
    public void CameraSwitchLabelsAndWrapsToOneActiveObject()
    {
        CameraSwitch s = null;
        var objects = new[] { Obj("A"), Obj("B"), Obj("C") };
        Engine.Open(() =>
        {
            s = Add<CameraSwitch>("Switch");
            s.objects = objects;
            s.text = s.gameObject.AddComponent<Text>();
        });
        Assert.Equal("A", s.text.text);
        s.NextCamera();
        Assert.Equal("B", s.text.text);
        Assert.False(objects[0].activeSelf);
        s.NextCamera();
        s.NextCamera();
        Assert.Equal("A", s.text.text);
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(objects, o => o.activeSelf));
    }

    [Fact]
    public void HintHidesAfterWaitTimeOfScaledTime()
    {
        HintDisable hint = null;
        Engine.Open(() => hint = Add<HintDisable>("Hint"));
        Engine.Run(2.9f);
        Assert.True(hint.gameObject.activeSelf);
        Time.timeScale = 0;
        Engine.Run(1f);
        Assert.True(hint.gameObject.activeSelf);
        Time.timeScale = 1;
        Engine.Run(0.2f);
        Assert.False(hint.gameObject.activeSelf);
    }
}
