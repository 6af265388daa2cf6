/*
 * Tracks multi-cell bosses on a grid whose cells are GameObjects named "P" plus a four-digit
 * index, and removes a boss when a shot of its colour lands next to it. InitBoss registers each
 * boss under a zero-based key and records its colour in the shared static bossColors. PopuniSusede
 * must then run once: it numbers bosses from 1 and, for type "7" bosses, fills Susedi with the
 * surrounding cells and bossBubbles with the boss's own cells, each tagged "_NN" with that number.
 * TestBoss reads the static ShootBName and ShootBColor, and on a hit calls Oslobodi to hide the
 * boss and clear its cells, then drops that boss's tags from Susedi.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Boss : MonoBehaviour
{
    public static List<int> bossColors = new List<int>();

    public static int ShootBColor = -1;
    public static string ShootBName = string.Empty;
	public static bool bBUnisten = false;

	/// <summary>
	/// Boss object hidden by Oslobodi and destroyed afterwards in TestBoss.
	/// </summary>
	private GameObject dest;
	//////////////////////////////////////
    public Dictionary<int, BossData> bossList = new Dictionary<int, BossData>();
    public List<string> Susedi = new List<string>();
	public List<string> bossBubbles = new List<string>();

    /// <summary>
    /// Next bossList key; it starts at 0, so keys are 0-based while the tags built in PopuniSusede
    /// are 1-based.
    /// </summary>
    private int rbB;
	public static bool bTestBoss = false;

    public void InitBoss(Transform bossTransform, int red, int kolona, int rb, string tip,int _color)
    {
        bossList.Add(rbB, new BossData { Name = bossTransform.name, Red = red, Kol = kolona, RB = rb, TIP = tip,color=_color});
        // Each colour is stored once; TestBoss removes it when the last live boss of that colour
        // is destroyed.
        if (!bossColors.Contains(_color))
        {
            bossColors.Add(_color);
        }

        rbB++;
    }

    public void PopuniSusede()
    {
        // pNo counts from 1 in enumeration order, and TestBoss and GetColor subtract 1 to get the
        // key back; this matches the key when the dictionary enumerates its 0,1,2... keys in
        // insertion order.
        int pNo = 0;
        foreach (KeyValuePair<int, BossData> item in bossList)
        {
            pNo++;
            item.Value.BossNo = pNo;
            if (item.Value.TIP == "7")
            {
                PopuniSusede7(item.Value.RB, pNo);
                PopuniBossBubbles(item.Value.RB, pNo);
            }
        }
    }

    /// <summary>
    /// With W = Game.NRadius * 2 as the row stride, the twelve offsets ring the seven cells from
    /// PopuniBossBubbles. Example: NRadius 5 and RB 23 give boss cells 23,24,33,34,35,44,45 and
    /// neighbours 12,13,14,22,25,32,36,43,46,54,55,56. Cells with no active GameObject are skipped;
    /// for boss 3, cell 12 is stored as "P0012_03".
    /// </summary>
    private void PopuniSusede7(int RB, int pNo)
    {
        GameObject go = null;

        go = GameObject.Find("P" + (RB - Game.NRadius * 2 - 1).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB - Game.NRadius * 2).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB - Game.NRadius * 2 + 1).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB - 1).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + 2).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 2 - 1).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 2 + 3).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 4).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 4 + 3).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 6 + 1).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 6 + 2).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 6 + 3).ToString().PadLeft(4, '0')); if (go != null) { Susedi.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
    }

    /// <summary>
    /// Stores the boss's own cells, two, then three, then two across three rows, in the same tag
    /// format as Susedi.
    /// </summary>
    public void PopuniBossBubbles(int RB, int pNo)
    {
        GameObject go;
        go = GameObject.Find("P" + (RB).ToString().PadLeft(4, '0')); if (go != null) { bossBubbles.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + 1).ToString().PadLeft(4, '0')); if (go != null) { bossBubbles.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 2).ToString().PadLeft(4, '0')); if (go != null) { bossBubbles.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 2 + 1).ToString().PadLeft(4, '0')); if (go != null) { bossBubbles.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 2 + 2).ToString().PadLeft(4, '0')); if (go != null) { bossBubbles.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 4 + 1).ToString().PadLeft(4, '0')); if (go != null) { bossBubbles.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
        go = GameObject.Find("P" + (RB + Game.NRadius * 4 + 2).ToString().PadLeft(4, '0')); if (go != null) { bossBubbles.Add(go.name + "_" + pNo.ToString().PadLeft(2, '0')); }
    }

    public void TestBoss()
    {
        List<int> listaBrisanje = new List<int>();

        foreach (string item in Susedi)
        {
            // Characters 1 to 4 are the padded cell index, so "P0037_02" yields "0037"; ShootBName
            // has to use that same four-digit form.
            string l = item.Substring(1, 4);

            if (l == ShootBName)
            {
                int pNo = 0;
                int.TryParse(item.Split('_')[1], out pNo);
                // Converts the 1-based tag back to the bossList key.
                pNo -= 1;

                if (bossList.ContainsKey(pNo))
                {
                    BossData bd = bossList[pNo];
                    if (ShootBColor == bd.color)
                    {
						bBUnisten = true;
                        Oslobodi(bd.Name, pNo);
                        bossList.Remove(pNo);
                        if (!bossList.Values.Any(b => b.color == bd.color)) bossColors.Remove(bd.color);
                        if (!listaBrisanje.Contains(pNo))
                        {
                            // Stores the 1-based tag number so the loop below can compare it with
                            // the tags it parses.
                            listaBrisanje.Add(pNo + 1);
                        }
						if (dest!=null)	Destroy (dest);
                    }
                }
            }
        }

        // Removal happens in a separate loop because changing Susedi inside the foreach above
        // would throw; going backwards keeps the remaining indices valid.
        for (int i = Susedi.Count - 1; i >= 0; i--)
        {
            int pNo = 0;
            int.TryParse(Susedi[i].Split('_')[1], out pNo);
            if (listaBrisanje.Contains(pNo))
            {
                Susedi.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns true when key equals the cell index of any neighbour entry, whichever boss it
    /// belongs to.
    /// </summary>
    public bool IsBossNear(string key)
    {
        foreach (string item in Susedi)
        {
            string l = item.Substring(1, 4);
            if (key == l)
            {
                return true;
            }
        }
        return false;
    }

    public void Oslobodi(string name, int pNo)
    {
        // Converts back to the 1-based tag used in bossBubbles.
        pNo += 1;
        // GameObject.Find does not return inactive objects, so the boss must still be active here
        // or SetActive throws on null; dest is kept so TestBoss can destroy it.
        dest = GameObject.Find(name);
		dest.SetActive (false);
        // Backwards iteration lets entries be removed in place.
        for (int i = bossBubbles.Count - 1; i >= 0; i--)
        {
            string item = bossBubbles[i];
            int pNoB = 0;
            int.TryParse(item.Split('_')[1], out pNoB);
            if (pNoB == pNo)
            {
                string l = item.Substring(1, 4);
                // Only cells still present in Game.raspored are destroyed, but the entry is
                // removed either way.
                if (Game.raspored.ContainsKey(l))
                {
                    Bubble2 bubble = GameObject.Find (l).GetComponent<Bubble2>();
                    bubble.UnistiOdmah();
                }
                bossBubbles.RemoveAt(i);
            }
        }
    }

    public int GetColor(string sN)
    {
        // 1000 is returned when no boss cell matches sN.
        int clr = 1000;
        foreach (string item in bossBubbles)
        {
            // This is a plain substring test on the whole entry, and the first hit wins.
            if (item.Contains(sN))
            {
                int bossNo = 0;
                int.TryParse(item.Split('_')[1], out bossNo);
                // The key is present for any tag still listed, because Oslobodi clears a boss's
                // cells before TestBoss removes that boss.
                BossData bd = bossList[bossNo - 1];
                clr = bd.color;
                break;
            }
        }
        return clr;
    }
}
/// <summary>
/// Per-boss record. BossNo stays -1 until PopuniSusede numbers the boss, and RB is the base cell
/// index from which every neighbour and body offset is measured.
/// </summary>
public class BossData
{
    public int BossNo = -1;

    public string Name;
	public int	Red;
	public int	Kol;
    public int color = -1;

	public int		RB;
	public string	TIP;
}
