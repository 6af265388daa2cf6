/*
 * Starts the game in a PlayerRun and reads its trace: one start reaches the menu with a full
 * loading bar and map music, and two starts sharing one prefs file show that music switched off
 * stays off.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheProgramReachesTheMainMenu()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = run.Run("wait 8");
            Assert.Contains("[fill] progressBar 100%", output);
            Assert.Contains("[scene] loaded Splash", output);
            Assert.Contains("[sound] Map_music", output);
            Assert.DoesNotContain("[exception]", output);
        }
    }

    [Fact]
    public void MusicSwitchedOffStaysOffAtTheNextStart()
    {
        using (PlayerRun run = new PlayerRun())
        {
            Assert.Contains("[volume] Map_music 0", run.Run("wait 8; click btnMusic; wait 1"));
            // Same run, so this start reads the musicOn value the previous start saved.
            string second = run.Run("wait 8");
            Assert.Contains("[sound] Map_music (volume 0)", second);
            Assert.Contains("musicOn\t0", run.Prefs);
        }
    }
}
