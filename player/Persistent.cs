// The objects that live across scenes, made once in the first scene (and in LoadingScene on a
// cold start): GameData, AUDIO, ZenvirixCMS, ZenvirixAndroidInApps, the notification scripts and
// the clouds "oblaci".
using System.Reflection;
using UnityEngine;

static class Persistent
{
    static readonly string[] Music = { "Beat_the_time_music", "Boss_level_music", "Rescue_the_pet_music", "Map_music" };
    static readonly string[] Jingles = { "Win_level", "Level_fail" };

    public static void Build()
    {
        B.Obj("GameData", null, typeof(GameData));
        BuildAudio();
        B.Obj("ZenvirixCMS", null, typeof(ZenvirixCMS));
        B.Obj("ZenvirixAndroidInApps", null, typeof(ZenvirixAndroidInApps));
        B.Obj("Notifications", null, typeof(NotifficationsManager), typeof(Notifications));
        BuildClouds();
    }

    /// <summary>AUDIO with one child source per public AudioSource field of Audio, named as the field.</summary>
    public static void BuildAudio()
    {
        GameObject audio = B.Obj("AUDIO");
        Audio a = audio.AddComponent<Audio>();
        foreach (FieldInfo f in typeof(Audio).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType != typeof(AudioSource)) continue;
            AudioSource s = B.Obj(f.Name, audio.transform).AddComponent<AudioSource>();
            s.loop = System.Array.IndexOf(Music, f.Name) >= 0;
            s.clip = AudioClip.Placeholder(f.Name, System.Array.IndexOf(Jingles, f.Name) >= 0 ? 3f : 0.5f);
            f.SetValue(a, s);
        }
    }

    /// <summary>The clouds: their fly-in ends in EndAnimIn, their fly-out in EndAnimOut.</summary>
    public static void BuildClouds()
    {
        GameObject clouds = B.Obj("oblaci");
        Animator anim = B.Anim(clouds, "tDefIn");
        anim.AddClip("tAnimIn", "EndAnimIn", null, 1f);
        anim.AddClip("tAnimOut", "EndAnimOut", null, 1f);
        clouds.AddComponent<Clouds>();
    }
}
