using Spine;
using Xunit;

// The game's RotateTimeline and ScaleTimeline pose a bone from keyframes.
public class SpineTests
{
    static Bone Apply(CurveTimeline timeline, Bone bone, float time, float alpha)
    {
        Skeleton skeleton = new Skeleton();
        skeleton.bones.Add(bone);
        timeline.Apply(skeleton, 0, time, null, alpha);
        return bone;
    }

    // Keys: 170 at 0 s, -170 at 1 s, -150 at 2 s; the setup rotation is 0.
    [Theory]
    [InlineData(0.25f, 0f, 1f, 175f)]   // between keys, 170 to -170 goes up through 180
    [InlineData(0.75f, 0f, 1f, -175f)]  // and wraps past it
    [InlineData(1.5f, 0f, 1f, -160f)]
    [InlineData(0.5f, 90f, 0.5f, 135f)] // alpha moves halfway from the current 90 to 180
    [InlineData(5f, 170f, 0.5f, 190f)]  // after the last key, mixing from 170 to -150 also goes up through 180
    [InlineData(5f, 30f, 1f, -150f)]    // after the last key it holds the last key
    [InlineData(-1f, 30f, 1f, 30f)]     // before the first key nothing changes
    public void RotateTimelineTurnsTheBoneTheShortWay(float time, float current, float alpha, float expected)
    {
        RotateTimeline timeline = new RotateTimeline(3);
        timeline.SetFrame(0, 0, 170);
        timeline.SetFrame(1, 1, -170);
        timeline.SetFrame(2, 2, -150);

        Bone bone = Apply(timeline, new Bone { data = new BoneData(), rotation = current }, time, alpha);

        Assert.Equal(expected, bone.rotation, 3);
    }

    // Keys (time, x, y): (0, 1, 1), (1, 3, 5), (3, 0, 1); they multiply the setup scale (2, 1).
    [Theory]
    [InlineData(0.5f, 1f, 4f, 3f)]
    [InlineData(2f, 1f, 3f, 3f)]
    [InlineData(0.5f, 0.5f, 2.5f, 2f)] // alpha moves halfway from the current (1, 1)
    [InlineData(5f, 1f, 0f, 1f)]       // after the last key it holds the last key
    [InlineData(-1f, 1f, 1f, 1f)]      // before the first key nothing changes
    public void ScaleTimelineScalesTheBoneFromKeys(float time, float alpha, float expectedX, float expectedY)
    {
        ScaleTimeline timeline = new ScaleTimeline(3);
        timeline.frames = new float[] { 0, 1, 1, 1, 3, 5, 3, 0, 1 };

        Bone bone = Apply(timeline, new Bone { data = new BoneData { scaleX = 2 } }, time, alpha);

        Assert.Equal(expectedX, bone.scaleX, 3);
        Assert.Equal(expectedY, bone.scaleY, 3);
    }
}
