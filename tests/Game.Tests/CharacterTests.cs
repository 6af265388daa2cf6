using Spine.Unity;
using UnityEngine;
using Xunit;

// A character plays its reaction once through its SkeletonAnimation, then what it queued after it.
public class CharacterTests
{
    [Theory]
    [InlineData(MainChar.CharacterState.Happy, "idle")]
    [InlineData(MainChar.CharacterState.HappyWin, "win")]
    [InlineData(MainChar.CharacterState.Sad, "sad_idle")]
    public void MainCharPlaysItsReactionOnceThenWhatFollows(MainChar.CharacterState state, string after)
    {
        GameObject go = new GameObject("glavni_lik");
        SkeletonAnimation skeleton = go.AddComponent<SkeletonAnimation>();
        skeleton.durations["happy"] = skeleton.durations["sad"] = 0.5f;
        go.AddComponent<MainChar>();
        try
        {
            int ends = 0;
            skeleton.state.End += delegate { ends++; };
            MainChar.NewState = state;

            Engine.Frame(); // Start, then Update plays the reaction with its follow-up queued after it
            Assert.Equal(state == MainChar.CharacterState.Sad ? "sad" : "happy", skeleton.state.GetCurrent(0).ToString());
            for (int i = 0; i < 40; i++) Engine.Frame();

            Assert.True(ends > 0);
            Assert.Equal(MainChar.CharacterState.Idle, MainChar.NewState);
            Assert.Equal(after, skeleton.state.GetCurrent(0).ToString());
        }
        finally
        {
            Object.Destroy(go);
            Engine.Frame();
        }
    }
}
