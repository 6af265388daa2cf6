/*
 * Tracks achievement progress as 21 one-character states in the static achivementsData array,
 * saved as one string under PlayerPrefs key Data1, alongside a popped-bubble total in Data2 and
 * five helper-use counters in Data3. Start parses the achievement definitions from XML once, waits
 * 0.2 seconds, restores all three saved values and redraws the buttons. Static progress methods
 * advance the states and save them, and most of them also show an AchievementNotification on
 * unlock if one is found. Opening an unlocked achievement's info panel claims it, turning Y into C
 * and adding its coin or helper reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml;

public class AchievementsScript : MonoBehaviour {
	/// <summary>
	/// Indexed by slot (achievement number minus one); child 0 is the icon, child 1 is shown while
	/// locked and child 2 while unlocked but unclaimed.
	/// </summary>
	public Transform[] AchievementsButtons;
	public Sprite[] sprUnlockedAchievements;
	public Sprite[] sprLockedAchievements;
	public GameObject MENU_ACHIEVEMENTS;
	public GameObject MENU_ACHIEVEMENT_INFO;
	public Image imgSelectedAchievement;
	public Image imgLock;
	public Text txtName;
	public Text txtDescription;
	public Text txtReward;
	public Image imgReward;
	public Sprite[] sprRewards;
	public GameObject notificationAch;

	/// <summary>
	/// Running popped-bubble total, restored from Data2 in Start and written back by
	/// SavePoppedBubbles.
	/// </summary>
	private static int bubblesPopped;
	/// <summary>
	/// Use counts for the five helpers, each raised by one of the five Used methods and stored
	/// together in Data3.
	/// </summary>
	private static int HH = 0;
	private static int HF = 0;
	private static int HJ = 0;
	private static int HL = 0;
	private static int HR = 0;

	/// <summary>
	/// One definition from the XML: reward is an amount and rewardType is C for coins or HH, HF,
	/// HJ, HL or HR for a helper counter.
	/// </summary>
	public struct AchievementData {
		public string name;
		public string description;
		public int reward;
		public string rewardType;
	}

	/// <summary>
	/// Slot states: Y means unlocked but unclaimed and C claimed; any other value counts as locked
	/// in SetButtons. Slot 1 stores a count from 0 to 4 before becoming Y, and slot 20 is a flag,
	/// '*' until the achievements menu is first closed and '@' after.
	/// </summary>
	public static string[] achivementsData = new string[21];
	/**
	 * 0 - Briškula sa ostalim izolovanom kuglom  Y/N
	 * 1 - Reši sa poslednjom kuglom 5 puta       1-5
	 * 2 - Izbaci 10 zelenih kuglica 1 put        Y/T/N
	 * 3 - Izbaci 10 crvenih kuglica 1 put        Y/T/N
	 * 4 - Izbaci 10 ljubičastih kuglica 1 put    Y/T/N
	 * 5 - Izbaci 10 žutih kuglica 1 put          Y/T/N
	 * 6 - Izbaci 10 plavih kuglica 1 put         Y/T/N
	 * 7 - Koristi 3 HAMER-a                      H/Y
	 * 8 - Koristi 3 FIREBALL-a                   H/Y
	 * 9 - Koristi 3 PROMENA BOJE kuglice         H/Y
	 * 10 - Koristi 3 DUGINA LASER                H/Y
	 * 11 - Koristi 3 PROMENA BOJE LUKA           H/Y
	 * 12 - Ukloni 100 kuglica                    M/Y
	 * 13 - Ukloni 200 kuglica                    M/Y
	 * 14 - Ukloni 300 kuglica                    M/Y
	 * 15 - Ukloni 340 kuglica                    M/Y
	 * 16 - Ukloni 380 kuglica                    M/Y
	 * 17 - Ukloni 420 kuglica                    M/Y
	 * 18 - Ukloni 500 kuglica                    M/Y
	 * 19 - Poseti Web/FB stranicu                S/Y
	 * 20 - U sesiji obavlešti korisnika          *T/@
	 */

	public static Dictionary<int, AchievementData> achievementsList = new Dictionary<int, AchievementData>();

	// Use this for initialization
	IEnumerator Start () {
		// Hidden until SetButtons shows it, which it does only if some achievement is unlocked but
		// unclaimed.
		notificationAch.SetActive(false);
		// The dictionary is static, so the XML is parsed once however many times this component
		// starts.
		if(achievementsList.Count == 0){
			// Parsiranje XML-a
			ParseXML();
		}
		yield return new WaitForSeconds(0.2f);
		// The default has 21 characters, one starting state per slot.
		string prefV = PlayerPrefs.GetString("Data1", "00TTTTTHHHHHMMMMMMMS*"); // Učitavanje podataka iz PlayerPrefs-a
		// Copies one character into each slot, in order.
		for(int i = 0; i < prefV.Length; i++){
			achivementsData[i] = prefV.Substring(i, 1);
		}
		SetButtons();
		bubblesPopped = PlayerPrefs.GetInt("Data2", 0);
		// Data3 keeps the counters ';'-separated in the order HH, HJ, HL, HR, HF, matching
		// SaveHelp rather than the field declaration order.
		string[] help = PlayerPrefs.GetString("Data3", "0;0;0;0;0").Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
		HH = int.Parse(help[0]);
		HJ = int.Parse(help[1]);
		HL = int.Parse(help[2]);
		HR = int.Parse(help[3]);
		HF = int.Parse(help[4]);
	}

	IEnumerator TEST(){
		yield return new WaitForSeconds(2f);
		GameObject achNotification = GameObject.Find("AchievementsNotification");
		if(achNotification){
			achNotification.transform.GetChild(0).gameObject.SetActive(true);
			for(int i=0; i < achievementsList.Count; i++) {
				achNotification.transform.GetChild(0).FindChild("imgSelectedAchievement").GetComponent<Image>().sprite = sprUnlockedAchievements[i];
				achNotification.transform.GetChild(0).FindChild("txtName").GetComponent<Text>().text = achievementsList[i+1].name;
				achNotification.transform.GetChild(0).FindChild("txtDescription").GetComponent<Text>().text = achievementsList[i+1].description.Replace("\n", " ");
				yield return new WaitForSeconds(2f);
			}
		}
	}

	/// <summary>
	/// Redraws the buttons for slots 0 to 19 from their states and sets ima when any is Y; ima
	/// drives notificationAch and, while slot 20 is '*', opens the achievements menu.
	/// </summary>
	public void SetButtons(){
		bool ima = false;
		for(int i=0; i < achivementsData.Length-1; i++){
			if(achivementsData[i] == "Y"){
				ima = true;
				AchievementsButtons[i].GetChild(0).GetComponent<Image>().sprite = sprUnlockedAchievements[i];
				AchievementsButtons[i].GetChild(1).gameObject.SetActive(false);
				AchievementsButtons[i].GetChild(2).gameObject.SetActive(true);
			}
			else if(achivementsData[i] == "C"){
				AchievementsButtons[i].GetChild(0).GetComponent<Image>().sprite = sprUnlockedAchievements[i];
				AchievementsButtons[i].GetChild(1).gameObject.SetActive(false);
				AchievementsButtons[i].GetChild(2).gameObject.SetActive(false);
			}
			else {
				AchievementsButtons[i].GetChild(0).GetComponent<Image>().sprite = sprLockedAchievements[i];
				AchievementsButtons[i].GetChild(1).gameObject.SetActive(true);
				AchievementsButtons[i].GetChild(2).gameObject.SetActive(false);
			}
		}
		// Since ButtonCloseAchievementsMenu sets slot 20 to '@', the menu opens by itself only
		// until the player first closes it.
		if(achivementsData[20] == "*" && ima){
			MenuManager.Instance.ShowPopUpMenu(MENU_ACHIEVEMENTS);
		}
		notificationAch.SetActive(ima);
	}

	public void ButtonShowAchievementsMenu(){
		MenuManager.Instance.ShowPopUpMenu(MENU_ACHIEVEMENTS);
		MenuManager.Instance.PlayButtonClickedSound();
	}

	public void ButtonCloseAchievementsMenu(){
		MenuManager.Instance.ClosePopUpMenu(MENU_ACHIEVEMENTS);
		MenuManager.Instance.PlayButtonClickedSound();
		achivementsData[20] = "@";
		SaveAchievements(); // Snimanje podataka u PlayerPrefs
	}

	/// <summary>
	/// achNo is 1-based: achNo-1 is the slot and button index, achNo the dictionary key. Icon and
	/// lock are copied from the button, so the panel shows what SetButtons last drew.
	/// </summary>
	public void ButtonDisplayAchievementInfoClicked(int achNo){
		int i = achNo-1;
		MenuManager.Instance.ShowPopUpMenu(MENU_ACHIEVEMENT_INFO);
		MenuManager.Instance.PlayButtonClickedSound();
		imgSelectedAchievement.sprite = AchievementsButtons[i].GetChild(0).GetComponent<Image>().sprite;
		// The lock mirrors child 1, so it shows only for slots SetButtons drew as locked.
		imgLock.gameObject.SetActive(AchievementsButtons[i].GetChild(1).gameObject.activeSelf);
		txtName.text = achievementsList[achNo].name;
		txtDescription.text = achievementsList[achNo].description;
		// A Y slot is marked C and saved before the reward is paid, so reopening the panel hides
		// the reward and pays nothing again.
		if(achivementsData[i] == "Y"){
			achivementsData[i] = "C";
			SetButtons();
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			txtReward.gameObject.SetActive(true);
			imgReward.gameObject.SetActive(true);
			if(achievementsList[achNo].rewardType == "C"){
				// Set before Coins changes, so it holds the balance from before the reward.
				GameData.CoinsToAddStart = GameData.Coins;
				GameData.Coins += achievementsList[achNo].reward;
				GameData.SaveLocalDataCoins();
				ShopAndTrade.Instance.AnimateCountingCoins(achievementsList[achNo].reward);
				txtReward.text = achievementsList[achNo].reward.ToString();
				// Index 5 is used for coins; 0 to 4 go with HH, HF, HJ, HL and HR below.
				imgReward.sprite = sprRewards[5];

			}
			else {
				txtReward.text = "x " + achievementsList[achNo].reward;
				// Each helper type adds to its own Helpers counter and PlayerPrefs key; a type
				// matching none of them changes only the text.
				if(achievementsList[achNo].rewardType == "HH") {
					imgReward.sprite = sprRewards[0];
					Helpers.HelpLeftH += achievementsList[achNo].reward;
					PlayerPrefs.SetInt("HLH", Helpers.HelpLeftH);
				}
				if(achievementsList[achNo].rewardType == "HF") {
					imgReward.sprite = sprRewards[1];
					Helpers.HelpLeftFBL += achievementsList[achNo].reward;
					PlayerPrefs.SetInt("HLFBL", Helpers.HelpLeftFBL);
				}
				if(achievementsList[achNo].rewardType == "HJ") {
					imgReward.sprite = sprRewards[2];
					Helpers.HelpLeftJC += achievementsList[achNo].reward;
					PlayerPrefs.SetInt("HLJC", Helpers.HelpLeftJC);
				}
				if(achievementsList[achNo].rewardType == "HL") {
					imgReward.sprite = sprRewards[3];
					Helpers.HelpLeftLA += achievementsList[achNo].reward;
					PlayerPrefs.SetInt("HLLA", Helpers.HelpLeftLA);
				}
				if(achievementsList[achNo].rewardType == "HR") {
					imgReward.sprite = sprRewards[4];
					Helpers.HelpLeftCL += achievementsList[achNo].reward;
					PlayerPrefs.SetInt("HLCL", Helpers.HelpLeftCL);
				}
				GameData.SaveLocalDataBoosters();
				ShopAndTrade.Instance.SetHelpLeft();
			}
		}
		else {
			txtReward.gameObject.SetActive(false);
			imgReward.gameObject.SetActive(false);
		}
	}

	public void ButtonCloseDisplayAchievementInfoMenu(){
		MenuManager.Instance.ClosePopUpMenu(MENU_ACHIEVEMENT_INFO);
	}

	/// <summary>
	/// Joins all 21 slots in order into the Data1 string that Start splits back one character per
	/// slot.
	/// </summary>
	public static void SaveAchievements (){
		string prefV = string.Empty;
		for(int i = 0; i < achivementsData.Length; i++){
			prefV += achivementsData[i]; // Formiranje 
		}
		PlayerPrefs.SetString("Data1", prefV); // Snimanje podataka u PlayerPrefs
	}

	/// <summary>
	/// Slot 1 is a count: the first call sets slot 0 to Y and slot 1 to 1, calls two to four store
	/// 2 to 4 and the fifth sets Y. After that TryParse fails and only the save runs; no
	/// notification is shown.
	/// </summary>
	public static void SolvedWithLastBubble(){ // 1
		int timesSolved = 0;
		if(int.TryParse(achivementsData[1], out timesSolved)){
			timesSolved++;
			if(timesSolved == 1){ // Prvi put
				achivementsData[0] = "Y";  // Briškula sa ostalim izolovanom kuglom
				achivementsData[1] = "1";  // Reši sa poslednjom kuglom
			}
			else if(timesSolved < 5){
				achivementsData[1] = timesSolved.ToString();  // Reši sa poslednjom kuglom
			}
			else if(timesSolved == 5){ // Peti put
				achivementsData[1] = "Y";  // Reši sa poslednjom kuglom
			}
		}
		SaveAchievements(); // Snimanje podataka u PlayerPrefs
	}

	/// <summary>
	/// Color codes 0 to 4 map to slots 4, 3, 6, 2 and 5, each shown as notification slot + 1; a
	/// slot unlocks only from T, so repeats do nothing.
	/// </summary>
	public static void Popped10AndMoreBubbles(int color){
		if(color == 0 && achivementsData[4] == "T"){ // Izbacio 10 ljubičstih kuglica 1 put
			achivementsData[4] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(5);
			}
		}
		else if(color == 1 && achivementsData[3] == "T"){ // Izbacio 10 crvenih kuglica 1 put
			achivementsData[3] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(4);
			}
		}
		else if(color == 2 && achivementsData[6] == "T"){ // Izbacio 10 plavih kuglica 1 put
			achivementsData[6] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(7);
			}
		}
		else if(color == 3 && achivementsData[2] == "T"){ // Izbacio 10 zelenih kuglica 1 put
			achivementsData[2] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(3);
			}
		}
		else if(color == 4 && achivementsData[5] == "T"){ // Izbacio 10 žutih kuglica 1 put
			achivementsData[5] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(6);
			}
		}
	}

	/// <summary>
	/// A milestone unlocks from M when this call moves the total from below it to at or above it.
	/// The total grows only after every check, so one call can unlock several: with 90 popped,
	/// value 200 reaches 290 and unlocks 100 and 200.
	/// </summary>
	public static void BubblesPopped(int value){
		int milestone100 = 100;
		int milestone200 = 200;
		int milestone300 = 300;
		int milestone340 = 340;
		int milestone380 = 380;
		int milestone420 = 420;
		int milestone500 = 500;
		// Notification numbers are slot + 1, here 13 for slot 12.
		if(achivementsData[12] == "M" && bubblesPopped < milestone100 && (value + bubblesPopped) >= milestone100){ // Izbacio 100 kuglica
			achivementsData[12] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SavePoppedBubbles();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(13);
			}
		}
		if(achivementsData[13] == "M" && bubblesPopped < milestone200 && (value + bubblesPopped) >= milestone200){ // Izbacio 200 kuglica
			achivementsData[13] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SavePoppedBubbles();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(14);
			}
		}
		if(achivementsData[14] == "M" && bubblesPopped < milestone300 && (value + bubblesPopped) >= milestone300){ // Izbacio 300 kuglica
			achivementsData[14] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SavePoppedBubbles();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(15);
			}
		}
		if(achivementsData[15] == "M" && bubblesPopped < milestone340 && (value + bubblesPopped) >= milestone340){ // Izbacio 340 kuglica
			achivementsData[15] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SavePoppedBubbles();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(16);
			}
		}
		if(achivementsData[16] == "M" && bubblesPopped < milestone380 && (value + bubblesPopped) >= milestone380){ // Izbacio 380 kuglica
			achivementsData[16] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SavePoppedBubbles();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(17);
			}
		}
		if(achivementsData[17] == "M" && bubblesPopped < milestone420 && (value + bubblesPopped) >= milestone420){ // Izbacio 420 kuglica
			achivementsData[17] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SavePoppedBubbles();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(18);
			}
		}
		if(achivementsData[18] == "M" && bubblesPopped < milestone500 && (value + bubblesPopped) >= milestone500){ // Izbacio 500 kuglica
			achivementsData[18] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SavePoppedBubbles();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(19);
			}
		}
		bubblesPopped += value;
	}

	public static void SavePoppedBubbles(){ // Snimanje broja izbačenih kuglica
		PlayerPrefs.SetInt("Data2", bubblesPopped);
	}


	/// <summary>
	/// Rewrites all five counters together in the ';' order Start reads back.
	/// </summary>
	private static void SaveHelp(){ // Snimanje korišćenja pomoćnika
		string prefV = HH.ToString() + ";" + HJ.ToString() + ";" + HL.ToString() + ";" + HR.ToString() + ";" + HF.ToString();
		PlayerPrefs.SetString("Data3", prefV); // Snimanje podataka u PlayerPrefs
	}


	/// <summary>
	/// The five Used methods share this shape: count, save, then unlock their slot from H with
	/// notification slot + 1. Here HH drives slot 7.
	/// </summary>
	public static void HammerUsed(){
		HH++;
		SaveHelp(); // every use is kept, so the uses add up over levels and starts
		// The counter is already incremented when compared, so the third use unlocks it.
		if(achivementsData[7] == "H" && HH == 3){ // 3 HAMER-a
			achivementsData[7] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SaveHelp();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(8);
			}
		}
	}

	/// <summary>
	/// HF drives slot 8 and notification 9.
	/// </summary>
	public static void FireballUsed(){
		HF++;
		SaveHelp();
		if(achivementsData[8] == "H" && HF == 3){ // 3 FIREBALL-a
			achivementsData[8] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SaveHelp();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(9);
			}
		}
	}

	/// <summary>
	/// HJ drives slot 9 and notification 10.
	/// </summary>
	public static void JockerColorUsed(){
		HJ++;
		SaveHelp();
		if(achivementsData[9] == "H" && HJ == 3){ // 3 PROMENA BOJE kuglice
			achivementsData[9] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SaveHelp();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(10);
			}
		}
	}

	/// <summary>
	/// HL drives slot 10 and notification 11.
	/// </summary>
	public static void LaserAimUsed(){
		HL++;
		SaveHelp();
		if(achivementsData[10] == "H" && HL == 3){ // 3 DUGINA LASER
			achivementsData[10] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SaveHelp();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(11);
			}
		}
	}

	/// <summary>
	/// HR drives slot 11 and notification 12.
	/// </summary>
	public static void ReplaceColorUsed(){
		HR++;
		SaveHelp();
		if(achivementsData[11] == "H" && HR == 3){ // 3 PROMENA BOJE LUKA
			achivementsData[11] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
			SaveHelp();
			GameObject temp = GameObject.Find("AchievementsNotification");
			if(temp != null){
				temp.GetComponent<AchievementNotification>().ShowAchievementNotification(12);
			}
		}
	}

	/// <summary>
	/// Unlocks slot 19 from S without a notification, then has the AchievementsScript on the main
	/// camera, if it has one, redraw its buttons so the unlock shows at once.
	/// </summary>
	public static void WisitedWebAndFBPage(){
		// Poseti Web/FB stranicu
		if(achivementsData[19] == "S"){
			achivementsData[19] = "Y";
			SaveAchievements(); // Snimanje podataka u PlayerPrefs
		}
		AchievementsScript a = Camera.main.GetComponent<AchievementsScript>();
		if(a != null){
			a.SetButtons();
		}
	}

	/// <summary>
	/// Rebuilds achievementsList from the achievements TextAsset, keyed by each Achievemnt node's
	/// Id. Reward text is type:amount, so C:50 gives rewardType C and reward 50. Literal
	/// backslash-n pairs in descriptions become line breaks, and a repeated Id keeps its first
	/// entry.
	/// </summary>
	public void ParseXML(){
		achievementsList.Clear();

		TextAsset achList = Resources.Load("Achievements/achievements") as TextAsset;
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// Without a resolver, external DTDs or entities named in the XML are not fetched.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(achList.text);

		XmlNodeList achs = xmlDoc.SelectNodes("/AchievemntsList/Achievemnt"); // array of the level nodes.

		int id = 0;
		foreach (XmlNode ach in achs){
			id = int.Parse(ach.Attributes.GetNamedItem("Id").Value);
			AchievementData achData = new AchievementData();
			achData.name = ach.SelectSingleNode("Name").InnerText;
			achData.description = ach.SelectSingleNode("Description").InnerText.Replace("\\n", "\n");
			string[] temp = ach.SelectSingleNode("Reward").InnerText.Split(new char[]{':'}, System.StringSplitOptions.RemoveEmptyEntries);
			// temp[0] is the type and temp[1] the amount; empty parts are dropped by
			// RemoveEmptyEntries.
			achData.reward = int.Parse(temp[1]);
			achData.rewardType = temp[0];
			if(!achievementsList.ContainsKey(id)){
				achievementsList.Add(id, achData);
			}
		}
	}
}
