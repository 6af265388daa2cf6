/// <summary>
/// Runs the daily reward popup. Start waits, then reads a record of the form
/// DR:year_month_day_step@ from the PlayerPrefs key dataR; if today is later than the stored day,
/// it advances the step through 1..5 and Nagrada grants a reward. Steps 1 to 4 give a random
/// booster and step 5 gives 300 coins. btnCloseDailyRewards first opens the chosen chest and
/// reveals the reward after a delay; a second call closes the popup.
/// </summary>
public class DailyRewards : UnityEngine.MonoBehaviour {
    public static string rewards = string.Empty;
    /// <summary>
    /// Current reward step, 0 right after InitDR and 1..5 after a reward.
    /// </summary>
    public static int nagrada;
    /// <summary>
    /// Index 0..4 of the granted booster, or -1 when none was granted.
    /// </summary>
    public static int rnd = -1;
    public UnityEngine.Animator animDailyRewards;
    public UnityEngine.UI.Image[] imageDR;
    public UnityEngine.UI.Image imageDRCoins;
    public UnityEngine.UI.Text txtReward;
    public UnityEngine.GameObject RewardDisplay;
    public UnityEngine.UI.Button btnDailyRewardClose;
    /// <summary>
    /// The first chest click opens it and sets this flag, so every later click closes the popup.
    /// </summary>
    private bool bShowReward;
    public UnityEngine.GameObject TreasureChest1;
    public UnityEngine.GameObject TreasureChest2;
    public UnityEngine.GameObject TreasureChest3;
    private System.Collections.IEnumerator Start() {
        txtReward.enabled = false;
        TreasureChest1.GetComponent<UnityEngine.Renderer>().sortingLayerName = "UI";
        TreasureChest1.GetComponent<UnityEngine.Renderer>().sortingOrder = 10;
        TreasureChest2.GetComponent<UnityEngine.Renderer>().sortingLayerName = "UI";
        TreasureChest2.GetComponent<UnityEngine.Renderer>().sortingOrder = 10;
        TreasureChest3.GetComponent<UnityEngine.Renderer>().sortingLayerName = "UI";
        TreasureChest3.GetComponent<UnityEngine.Renderer>().sortingOrder = 10;
        RewardDisplay.SetActive(false);
        yield return new UnityEngine.WaitForSeconds(0.8f);
        string data = UnityEngine.PlayerPrefs.GetString("dataR", string.Empty);
        if (data.Contains("DR:")) {
            string[] parts = data.Split(new char[] {
                '@'
            });
            // Only the text before the first '@' is used, with the DR: prefix stripped.
            string record = parts[0].Replace("DR:", string.Empty);
            string[] fields = record.Split(new char[] {
                '_'
            });
            nagrada = int.Parse(fields[3]);
            System.DateTime lastDate = System.DateTime.Today;
            try {
                // If the date fields fail to parse or form no valid date, lastDate stays today, so
                // no reward is given on that run.
                lastDate = new System.DateTime(int.Parse(fields[0]), int.Parse(fields[1]), int.Parse(fields[2]));
            } catch {
            }
            // Any later day counts, however many days have passed, but the step advances by one
            // only. Example: stored step 5 becomes 6, which wraps to 1.
            if (System.DateTime.Today > lastDate) {
                nagrada++;
                if (nagrada > 5) {
                    nagrada = 1;
                }
                Nagrada();
            }
        } else {
            // With no record, today is stored with step 0, so the first reward (step 1) comes on a
            // later day.
            InitDR();
        }
        yield return new UnityEngine.WaitForSeconds(0.5f);
        btnDailyRewardClose.interactable = true;
    }
    private void Nagrada() {
        // The whole stored string is replaced by today's date and the new step.
        string record = "DR:" + System.DateTime.Today.Year.ToString() + "_" + System.DateTime.Today.Month.ToString() + "_" + System.DateTime.Today.Day.ToString() + "_" + nagrada.ToString() + "@";
        UnityEngine.PlayerPrefs.SetString("dataR", record);
        if (nagrada < 5) {
            // The integer overload excludes the upper bound, so rnd is 0..4 and imageDR needs at
            // least five entries.
            rnd = UnityEngine.Mathf.FloorToInt(UnityEngine.Random.Range(0, 5));
            imageDR[rnd].enabled = true;
            imageDRCoins.enabled = false;
            Helpers.AddBoosterDailyRewards(rnd);
        } else {
            imageDRCoins.enabled = true;
            txtReward.text = "YOU'VE JUST WON\n300 FREE COINS!";
            // The old balance is recorded before adding, giving the counting animation its
            // starting value.
            GameData.CoinsToAddStart = GameData.Coins;
            GameData.Coins += 300;
            GameData.SaveLocalDataCoins();
            ShopAndTrade.Instance.AnimateCountingCoins(300);
        }
        animDailyRewards.SetTrigger("tOpen");
    }
    public static void InitDR() {
        // Static, so it can reset the record without an instance. It stores step 0 for today.
        rnd = -1;
        string record = "DR:" + System.DateTime.Today.Year.ToString() + "_" + System.DateTime.Today.Month.ToString() + "_" + System.DateTime.Today.Day.ToString() + "_0@";
        UnityEngine.PlayerPrefs.SetString("dataR", record);
    }
    public void btnCloseDailyRewards(int chestNo) {
        if (!bShowReward) {
            bShowReward = true;
            BlockClicks.Instance.SetBlockAll(true);
            base.StartCoroutine("WaitToEnableBtnCloseDailyRewards");
            // Chests 1 and 3 shift the reward display up by 5.1 or down by 5.25 world units; chest
            // 2 leaves it in place. Clicks stay blocked until the coroutine ends.
            if (chestNo == 1) {
                TreasureChest1.GetComponent<UnityEngine.Animator>().SetTrigger("tOpenChest");
                var rect = RewardDisplay.GetComponent<UnityEngine.RectTransform>();
                rect.position = rect.position + new UnityEngine.Vector3(0f, 5.1f, 0f);
            } else if (chestNo == 2) {
                TreasureChest2.GetComponent<UnityEngine.Animator>().SetTrigger("tOpenChest");
            } else if (chestNo == 3) {
                TreasureChest3.GetComponent<UnityEngine.Animator>().SetTrigger("tOpenChest");
                var rect = RewardDisplay.GetComponent<UnityEngine.RectTransform>();
                rect.position = rect.position + new UnityEngine.Vector3(0f, -5.25f, 0f);
            }
        } else {
            animDailyRewards.SetTrigger("tClose");
            BlockClicks.Instance.SetBlockAll(true);
            // Clicks are blocked during the close animation and released after 0.3 s.
            BlockClicks.Instance.SetBlockAllDelay(0.3f, false);
        }
    }
    /// <summary>
    /// Shows the reward 1.5 s after the chest opens, then releases clicks after another 1.5 s.
    /// </summary>
    private System.Collections.IEnumerator WaitToEnableBtnCloseDailyRewards() {
        yield return new UnityEngine.WaitForSeconds(1.5f);
        RewardDisplay.SetActive(true);
        txtReward.enabled = true;
        yield return new UnityEngine.WaitForSeconds(1.5f);
        BlockClicks.Instance.SetBlockAll(false);
    }
}
