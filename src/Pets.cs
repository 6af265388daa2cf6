/*
 * Tracks pet objects on the board and the named fields around each one. InitPet records every pet
 * first; PopuniSusede then numbers them from 1 in list order and, for pets of TIP "3", collects
 * neighbouring field names tagged with that number into Susedi. TestPets keeps a pet only while
 * some neighbour entry of it is a key in Game.raspored, and frees the rest through Oslobodi.
 * IsPetNear answers whether a field key is a neighbour of any pet.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pets : MonoBehaviour {
	public List<PetData> petList = new List<PetData> ();
	public List<string> Susedi = new List<string>();
	private Game game;
	
	
	// Use this for initialization
	void Start () {
		// Oslobodi uses game.AUDIO, so it needs Start to have run.
		game = Camera.main.GetComponent<Game>();
	}

	// Update is called once per frame
	void Update () {
	
	}
	 
	public void InitPet(Transform petTransform, int red, int kolona, int rb, string tip) {
		petList.Add( new PetData{ Name = petTransform.name, Red = red, Kol = kolona, RB = rb, TIP = tip});
	}

	public void PopuniSusede() {
		int petNo = 0;
		foreach(PetData Pet in petList) {
			// Incrementing before assignment makes numbers start at 1, so the default PetNo of -1
			// marks a pet not yet numbered.
			petNo++;
			Pet.PetNo = petNo;
			if(Pet.TIP == "3") {
				PopuniSusede3(Pet.RB, petNo);

			}
		}
	}

	private void PopuniSusede3(int RB, int pNo) {
		GameObject poljeObj;

		// Looks up nine fields at offsets from RB scaled by Game.NRadius; with RB 25 and NRadius 5
		// they are 14, 15, 24, 26, 34, 37, 45, 46 and 47, searched as "P0014" and so on. Missing
		// objects are skipped.
		poljeObj = GameObject.Find("P" + (RB - (Game.NRadius*2) - 1).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			// Entries look like "P0014_03": field name, underscore, pet number padded to two
			// digits.
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
		
		poljeObj = GameObject.Find("P" + (RB - (Game.NRadius*2)).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
		
		poljeObj = GameObject.Find("P" + (RB - 1).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
		
		poljeObj = GameObject.Find("P" + (RB + 1).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}

		poljeObj = GameObject.Find("P" + (RB + (Game.NRadius*2) - 1).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
		
		poljeObj = GameObject.Find("P" + (RB + (Game.NRadius*2) + 2).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
		
		poljeObj = GameObject.Find("P" + (RB + (Game.NRadius*4)).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
		
		poljeObj = GameObject.Find("P" + (RB + (Game.NRadius*4) + 1).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
		
		poljeObj = GameObject.Find("P" + (RB + (Game.NRadius*4) + 2).ToString().PadLeft(4, '0'));
		if(poljeObj != null) {
			Susedi.Add (poljeObj.name + "_" + pNo.ToString().PadLeft (2, '0'));
		}
	}

	public void TestPets() {
		List<int> petNos = new List<int>();

		foreach(string ss in Susedi) {
			// Takes the four digits after "P", so "P0014_03" gives "0014".
			string str = ss.Substring(1, 4);
			if(Game.raspored.ContainsKey(str)) {
				int petNo = 0;
				// A failed parse leaves 0, which matches no numbered pet.
				int.TryParse (ss.Split ('_')[1], out petNo);
				if(!petNos.Contains (petNo)) {
					petNos.Add (petNo);
				}
			}
		}

		// Walking backwards keeps RemoveAt from skipping items. Pets with no Susedi entries, such
		// as those not of TIP "3", are freed here.
		for(int kk = petList.Count-1; kk >= 0; kk--) {
			PetData petData = petList[kk];
			if(!petNos.Contains(petData.PetNo)) {
				Oslobodi(petData.Name);
				petList.RemoveAt(kk);
			}
		}
	}

	public bool IsPetNear(string key) {
		foreach(string ss in Susedi) {
			string str = ss.Substring(1, 4);
			if(key == str) {
				return true;
			}
		}
		return false;
	}

	public void Oslobodi(string name) {
		game.AUDIO.PlaySound ("animal_free");
		
		GameObject petObj = GameObject.Find(name);
		Transform FO = petObj.transform.FindChild("ANIMFREE");

		// Parenting the child to the pet's parent first makes the offset relative to that parent;
		// detaching then keeps its world position so the free animation plays on after the pet is
		// hidden.
		FO.parent = petObj.transform.parent;
		FO.localPosition = new Vector3(-0.05f, -0.46f, 0f);
		FO.parent = null;
		
		FO.GetComponent<Animator>().SetTrigger("tFree");
		
		petObj.transform.parent = null;
		petObj.transform.position = new Vector3(1000f, 1000f, 0f);
		petObj.SetActive(false);

	}
}

public class PetData {
	public string Name;
	public int Red, Kol, RB;
	public string TIP;
	/// <summary>
	/// Stays -1 until PopuniSusede assigns a number.
	/// </summary>
	public int PetNo = -1;
}
