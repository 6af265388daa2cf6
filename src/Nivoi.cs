/*
 * Builds per-level lookup tables keyed by level number from the static LevelParser.AllLevelsList,
 * parsing the XML first only when that list is empty. All five dictionaries are cleared and
 * refilled together, so they hold the same keys, and the ContainsKey check keeps only the first
 * entry for any repeated key.
 */
using UnityEngine;
using System.Collections.Generic;

public class Nivoi {
	public Dictionary<int, string[]> SviNivoi = new Dictionary<int, string[]>();
	public Dictionary<int, string> SviNivoiTip = new Dictionary<int, string>();
	public Dictionary<int, int> SviNivoi3StarScore = new Dictionary<int, int>();
	public Dictionary<int, int> Backgrounds = new Dictionary<int, int>();
	public Dictionary<int, int> Kuglice = new Dictionary<int, int>();
	
	public Nivoi() {
		string[] Niz = null;
		
		LevelParser levelParser = new LevelParser();
		// ParseXML runs only while the static list is empty, so later constructions reuse the
		// levels already parsed.
		if(LevelParser.AllLevelsList.Count == 0) {
			levelParser.ParseXML();
		}
		
		SviNivoi.Clear();
		SviNivoiTip.Clear();
		SviNivoi3StarScore.Clear();
		Backgrounds.Clear();
		Kuglice.Clear();

		foreach (KeyValuePair<int, LevelParser.LevelStruct> level in LevelParser.AllLevelsList) {
			if(!SviNivoi.ContainsKey(level.Key)) {
				level.Value.Matrix.Remove(level.Value.Matrix.Length - 2, 1);
				// Splits on the two-character ";*" and drops empty pieces, e.g. "a;*b;*" gives
				// {"a","b"}.
				Niz = level.Value.Matrix.Split(new string[] { ";*" }, System.StringSplitOptions.RemoveEmptyEntries);
				
				SviNivoi.Add(level.Key, Niz);
				SviNivoiTip.Add(level.Key, level.Value.levelType);
				SviNivoi3StarScore.Add(level.Key, level.Value.MaxStarsScore);
				Backgrounds.Add(level.Key, level.Value.Background);
				Kuglice.Add(level.Key, level.Value.Bubbles);
			}
		}
	}
}
