using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : SceneTest
{
    [Fact]
    public void clockShowsTheTimeTheFramesAddUpTo()
    {
        tagged("GameController", "GameController").AddComponent<GameplayManager>();
        GameObject display = new GameObject("Time");
        Text text = display.AddComponent<Text>();
        display.AddComponent<DisplayTime>();
        frames(30);
        Assert.Equal(0.5f, float.Parse(text.text), 3);
    }
}
