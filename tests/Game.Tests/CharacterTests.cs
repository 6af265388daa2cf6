using Spine.Unity;
using UnityEngine;
using Xunit;

// Issue 9: a character plays its reaction once through its SkeletonAnimation, then is back on idle.
public class CharacterTests
{
    [Fact]
    public void MainCharIsBackOnIdleAfterItsReaction()
    {
        GameObject go = new GameObject("glavni_lik");
        SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
        skeleton.durations["happy"] = 0.5f;
        go.AddComponent<MainChar>();
        int ends = 0;
        skeleton.state.End += delegate { ends++; };
        MainChar.NewState = MainChar.CharacterState.Happy;

        Engine.Frame(); // Start, then Update plays the reaction with idle queued after it
        Assert.Equal("happy", skeleton.state.GetCurrent(0).ToString());
        for (int i = 0; i < 40; i++) Engine.Frame();

        Assert.True(ends > 0);
        Assert.Equal(MainChar.CharacterState.Idle, MainChar.NewState);
        Assert.Equal("idle", skeleton.state.GetCurrent(0).ToString());
        Object.Destroy(go);
        Engine.Frame();
    }
}
