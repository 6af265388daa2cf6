using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ###MONKEY DASH PRO ### 
/// Name: GameTimer
/// Duty: Calculate level Timer
/// Use: We use this within gui of every level. Duration is set PER LEVEL looking from Level Design Sheet
/// ___________________________________________________________________________________________________
/// </summary>
public class GameTimer : MonoBehaviour
{
    private Text lblTimeLeft;
    private Text txtTimeLeft;
    public bool bPlayWarning = false;
    private bool bPlayWarning2 = false;
    private Interfejs intf;

    public float TimeLeft = 60.0f;
    public bool bPause = true;
    public static bool bWaitShoot = false;
    public void Init(int _TimeLeft)
    {
        // The extra second lets the display start at the full value, since FormatTime floors.
        TimeLeft = _TimeLeft+1;
        bWaitShoot = false;
        txtTimeLeft = GameObject.Find("txtTimeLeft").GetComponent<Text>();
        txtTimeLeft.text = "TIME: " + FormatTime();
        intf = transform.GetComponent<Interfejs>();
    }
    public void StartTimer()
    {
        bPause = false;
    }
    private string FormatTime()
    {
        // For example, 75.4 gives seconds 15 and minutes 1, displayed as "1:15".
        int seconds = Mathf.FloorToInt(TimeLeft % 60);
        int minutes = Mathf.FloorToInt((TimeLeft - seconds) / 60) % 60;
        string niceTime = minutes.ToString() + ":" + seconds.ToString().PadLeft(2, '0');

        return niceTime;
    }
    private void Update()
    {
        if (!bPause && !Game.bEndGame && !GlobalVariables.bPauseGame)
        {
            TimeLeft -= Time.deltaTime;
            //Suspens je pocetak vremena 10sec
            if (TimeLeft < 11.0f && !bPlayWarning)
            {
                bPlayWarning = true;
				GameObject.Find("AUDIO").GetComponent<Audio>().PlaySound("Time_running_out");
				GameObject.Find("imgObjectives").GetComponent<Animator>().SetTrigger("tPulse");
            }
			//Napomena: Ako je upozorenje na isteklo vreme aktivno
			if (TimeLeft < 21.0f && !bPlayWarning2)
			{
				bPlayWarning2 = true;
				GameObject.Find("AUDIO").GetComponent<Audio>().PlaySound("Time_running_out");
				GameObject.Find("txtTimeLeft").GetComponent<Animator>().SetTrigger("tPulse");
				GameObject.Find("imgObjectives").GetComponent<Animator>().SetTrigger("tPulse");
			}

			//Napomena: Ako je isteklo vreme
            if (TimeLeft < 0)
            {
                TimeLeft = 0;
                // While a shot is still resolving, expiry is deferred and the timer stays at 0
                // until bWaitShoot clears.
                if (!bWaitShoot)
                {
                    if (intf.IsUseBoostersMenyActive())
                        intf.UgasiSveBoostersMenije();
					//Napomena: Prikazi meni za kupovinu dodatnog vremena ako ima 50 coina, ako nema prikazi meni za gubitak
                    if (GameData.Coins >= 50)
                    {
                        this.SendMessage("ShowBuyMoreTime");
                    }
                    else
                    {
                        this.SendMessage("ShowLostGameMenuEnd");
                    }
                    transform.SendMessage("IskluciNisan");
					//Napomena: Pauziraj tajmer
                    bPause = true;
					//Napomena: Promeni  stanje glavnog lika
                    MainChar.NewState = MainChar.CharacterState.Sad;

					//Napomena: Zavrsi igricu
					Game.bEndGame = true;
                }
            }
			//Napomena: Stampa preostalo vreme na ekranu
			txtTimeLeft.text = "TIME: " + FormatTime();
        }
    }
}
