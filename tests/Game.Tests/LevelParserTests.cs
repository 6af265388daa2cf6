using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

// The level XML tools write the level table out and read it back. Each test works on a
// copy of the built levels in a temp folder, so the build's own levels file is never overwritten.
public class LevelParserTests : IDisposable
{
    readonly string savedDataPath = Application.dataPath;
    readonly string temp = Path.Combine(Path.GetTempPath(), "levelparser-" + Guid.NewGuid().ToString("N"));
    readonly string shipped = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "levelsData.xml");

    public LevelParserTests()
    {
        Directory.CreateDirectory(Path.Combine(temp, "Resources", "Levels"));
        File.Copy(shipped, Level("levelsData.xml"));
        Application.dataPath = temp;
        LevelParser.AllLevelsList.Clear();
    }

    public void Dispose()
    {
        Application.dataPath = savedDataPath;
        LevelParser.AllLevelsList.Clear(); // the next Nivoi parses the shipped levels again
        Directory.Delete(temp, true);
    }

    string Level(string file) { return Path.Combine(temp, "Resources", "Levels", file); }

    static string Dump(Nivoi n)
    {
        return string.Join("\n", n.SviNivoi.Keys.Select(k => k + " " + string.Join(",", n.SviNivoi[k]) + " " +
            n.SviNivoiTip[k] + " " + n.SviNivoi3StarScore[k] + " " + n.Backgrounds[k] + " " + n.Kuglice[k]));
    }

    [Fact]
    public void SaveXmlWritesTheLevelsFileAndReloadsTheTable()
    {
        LevelParser parser = new LevelParser();
        parser.ParseXML();
        File.Delete(Level("levelsData.xml"));

        parser.SaveXML();

        Assert.True(XNode.DeepEquals(XDocument.Load(shipped).Root, XDocument.Load(Level("levelsData.xml")).Root));
        Assert.Equal(Enumerable.Range(1, 140), parser.soretdListKeys);
    }

    [Fact]
    public void ExportWritesTheOldLevelsFileFromNivoiAndReadsItBack()
    {
        string before = Dump(new Nivoi());
        LevelParser parser = new LevelParser();

        parser.ExportExistingLevels_();

        Assert.Equal(140, XDocument.Load(Level("old_levelsData.xml")).Root.Elements("Level").Count());
        Assert.Equal(Enumerable.Range(1, 140), parser.soretdListKeys);
        Assert.Equal(before, Dump(new Nivoi()));
    }
}
