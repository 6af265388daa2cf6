/*
 * Keeps every level's data in one static dictionary keyed by level id, and moves it to and from
 * XML files under Resources/Levels. SaveXML writes the dictionary to levelsData.xml and then calls
 * ParseXML. ParseXML reads that file back through Resources, rebuilds the dictionary and then
 * rebuilds the sorted id list. ExportExistingLevels_ builds the same records from a Nivoi object,
 * writes them to old_levelsData.xml and reads that file straight back. The dictionary is shared by
 * all instances, but each instance keeps its own sorted id list.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class LevelParser
{

    /// <summary>
    /// One record per level, stored in a Level element: Id becomes an attribute, and each other
    /// field becomes its own child element.
    /// </summary>
    public struct LevelStruct
    {
        public string Matrix;
        public int Id;
        public string levelType;
        public int MaxStarsScore;
        public int Background;
        public int Bubbles;
    };

    /// <summary>
    /// Cleared at the start of ParseXML and ExportExistingLevels_, so each load replaces the old
    /// contents rather than merging with them.
    /// </summary>
    public static Dictionary<int, LevelStruct> AllLevelsList = new Dictionary<int, LevelStruct>();
    /// <summary>
    /// Level ids in ascending order, filled only by SortAllLevelsAsc; it stays null until a parse
    /// or an export has run.
    /// </summary>
    public List<int> soretdListKeys;

    public void SaveXML()
    {

        // ParseXML reads this same file through Resources.Load("Levels/levelsData"), using the
        // path relative to Resources with no extension.
        String path = Application.dataPath + "/Resources/Levels/levelsData.xml";

        XmlDocument xmlDoc = new XmlDocument();

        XmlElement elmRoot = xmlDoc.CreateElement("AllLevelsList");

        foreach (var pair in AllLevelsList)
        {
            XmlElement elmNewLevel = xmlDoc.CreateElement("Level");
            elmNewLevel.SetAttribute("Id", pair.Value.Id.ToString());

            XmlElement elmMatrix = xmlDoc.CreateElement("Data");
            elmMatrix.InnerText = pair.Value.Matrix;

            XmlElement elmLevelType = xmlDoc.CreateElement("Type");
            elmLevelType.InnerText = pair.Value.levelType;

            XmlElement elmMaxStarsScore = xmlDoc.CreateElement("MaxStarsScore");
            elmMaxStarsScore.InnerText = pair.Value.MaxStarsScore.ToString();


            XmlElement elmBackground = xmlDoc.CreateElement("Background");
            elmBackground.InnerText = pair.Value.Background.ToString();

            XmlElement elmBubbles = xmlDoc.CreateElement("Bubbles");
            elmBubbles.InnerText = pair.Value.Bubbles.ToString();


            elmNewLevel.AppendChild(elmMatrix);
            elmNewLevel.AppendChild(elmLevelType); 
            elmNewLevel.AppendChild(elmMaxStarsScore);
            elmNewLevel.AppendChild(elmBackground); 
            elmNewLevel.AppendChild(elmBubbles);

            elmRoot.AppendChild(elmNewLevel);

            // Runs on every pass of the loop. Appending a node that is already in the tree moves
            // it first, so the document still ends up with a single root. With an empty dictionary
            // the loop never runs, and no root element is attached.
            xmlDoc.AppendChild(elmRoot);
        }
        xmlDoc.Save(path);

        // Reloads at once, so the dictionary and soretdListKeys both come from the saved file.
        ParseXML();
    }

    public void ParseXML()
    {
        AllLevelsList.Clear();

        // Resources.Load returns null when no asset exists at this path, and then reading txt.text
        // throws.
        TextAsset txt = (TextAsset)Resources.Load("Levels/levelsData");

        XmlDocument xmlDoc = new XmlDocument();
        
        xmlDoc.LoadXml(txt.text);

        XmlNodeList list = xmlDoc.SelectNodes("/AllLevelsList/Level");

        foreach (XmlNode node in list)
        {
            LevelStruct newLevelData = new LevelStruct();

            // Each Level node needs the Id attribute and all five child elements. A missing
            // element makes SelectSingleNode return null, and text that is not a number makes
            // int.Parse throw.
            newLevelData.Id = int.Parse(node.Attributes.GetNamedItem("Id").Value);
            newLevelData.Matrix = node.SelectSingleNode("Data").InnerText;
            newLevelData.levelType = node.SelectSingleNode("Type").InnerText;
            newLevelData.MaxStarsScore = int.Parse(node.SelectSingleNode("MaxStarsScore").InnerText);
            newLevelData.Background = int.Parse(node.SelectSingleNode("Background").InnerText);
            newLevelData.Bubbles = int.Parse(node.SelectSingleNode("Bubbles").InnerText);

            // When an id repeats, the first record is kept and the later one is only logged.
            if (!AllLevelsList.ContainsKey(newLevelData.Id))
            {
                AllLevelsList.Add(newLevelData.Id, newLevelData);
            }
            else { Debug.Log("Dupli unos : " + newLevelData.Id); }
        }
        Debug.Log(AllLevelsList.Count + " ucitanih nivoa");
        SortAllLevelsAsc();
    }

    

    private void SortAllLevelsAsc()
    {
        // Every key equals its record's Id, so this gives the dictionary keys in ascending order;
        // for ids 3, 1, 2 it gives [1, 2, 3].
        soretdListKeys = AllLevelsList.OrderBy(kvp => kvp.Value.Id).Select(kp => kp.Value.Id).ToList();
    }

    public void ExportExistingLevels_()
    {
        AllLevelsList.Clear();
        Nivoi mapHelper = new Nivoi();


        // i runs from 1 up to and including Count, so every lookup below uses keys 1 through
        // Count.
        for (int i = 1; i <= mapHelper.SviNivoi.Count; i++)
        {
            LevelStruct levelStruct = new LevelStruct();
            levelStruct.Id = i;

            String[] tmpString = mapHelper.SviNivoi[i];

            string convertedString = string.Empty;
            // Adds ';' to each row, turns any ";;" into ";", and joins the rows with '*'. For the
            // rows "1;2" and "3;": the first becomes "1;2;", the second "3;;" becomes "3;", and
            // the result is "1;2;*3;".
            for (int ii = 0; ii < tmpString.Length; ii++)
            {
                string tmp = tmpString[ii] + ";";
                tmp = tmp.Replace(";;", ";");
                // No '*' goes before the first row. Every row adds at least ';', so the string is
                // never empty after the first pass.
                if (convertedString != string.Empty) convertedString += "*";
                convertedString += tmp;
            }
            levelStruct.Matrix = convertedString;
            levelStruct.levelType = mapHelper.SviNivoiTip[i];
            levelStruct.MaxStarsScore = mapHelper.SviNivoi3StarScore[i];
            levelStruct.Background = mapHelper.Backgrounds[i];
            levelStruct.Bubbles = mapHelper.Kuglice[i];


            if (!AllLevelsList.ContainsKey(levelStruct.Id))
            {
                AllLevelsList.Add(levelStruct.Id, levelStruct);
            }
            else { Debug.Log("Dupli unos : " + levelStruct.Id); }

        }

        #region OLD XML

        // Uses its own file name, so levelsData.xml is left untouched.
        String path = Application.dataPath + "/Resources/Levels/old_levelsData.xml";

        XmlDocument xmlDoc = new XmlDocument();

        XmlElement elmRoot = xmlDoc.CreateElement("AllLevelsList");

        foreach (var pair in AllLevelsList)
        {
            XmlElement elmNewLevel = xmlDoc.CreateElement("Level");
            elmNewLevel.SetAttribute("Id", pair.Value.Id.ToString());

            XmlElement elmMatrix = xmlDoc.CreateElement("Data");
            elmMatrix.InnerText = pair.Value.Matrix;

            XmlElement elmLevelType = xmlDoc.CreateElement("Type");
            elmLevelType.InnerText = pair.Value.levelType;

            XmlElement elmMaxStarsScore = xmlDoc.CreateElement("MaxStarsScore");
            elmMaxStarsScore.InnerText = pair.Value.MaxStarsScore.ToString();


            XmlElement elmBackground = xmlDoc.CreateElement("Background");
            elmBackground.InnerText = pair.Value.Background.ToString();
            
            XmlElement elmBubbles = xmlDoc.CreateElement("Bubbles");
            elmBubbles.InnerText = pair.Value.Bubbles.ToString();


            elmNewLevel.AppendChild(elmMatrix);
            elmNewLevel.AppendChild(elmLevelType); 
            elmNewLevel.AppendChild(elmMaxStarsScore);
            elmNewLevel.AppendChild(elmBackground);
            elmNewLevel.AppendChild(elmBubbles);

            elmRoot.AppendChild(elmNewLevel);

            xmlDoc.AppendChild(elmRoot);
        }
        xmlDoc.Save(path);
        #endregion



        // Clears the dictionary so that its final contents come only from reading back the file
        // just written.
        AllLevelsList.Clear();
        #region FROM XML
        // Load reads the file path directly rather than going through Resources, and it replaces
        // everything already in xmlDoc.
        xmlDoc.Load(path);

        XmlNodeList list = xmlDoc.SelectNodes("/AllLevelsList/Level");

        foreach (XmlNode node in list)
        {
            LevelStruct newLevelData = new LevelStruct();

            newLevelData.Id = int.Parse(node.Attributes.GetNamedItem("Id").Value);
            newLevelData.Matrix = node.SelectSingleNode("Data").InnerText;
            newLevelData.levelType = node.SelectSingleNode("Type").InnerText;
            newLevelData.MaxStarsScore = int.Parse(node.SelectSingleNode("MaxStarsScore").InnerText);
            newLevelData.Background = int.Parse(node.SelectSingleNode("Background").InnerText);
            newLevelData.Bubbles = int.Parse(node.SelectSingleNode("Bubbles").InnerText);

            if (!AllLevelsList.ContainsKey(newLevelData.Id))
            {
                AllLevelsList.Add(newLevelData.Id, newLevelData);
            }
            else { Debug.Log("Dupli unos : " + newLevelData.Id); }
        }
        #endregion

        // Rebuilds the sorted ids from the data read back.
        SortAllLevelsAsc();
    }

}
