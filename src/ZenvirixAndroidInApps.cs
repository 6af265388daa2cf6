/*
 * Handles '#'-separated string messages about in-app products and sends purchase requests to the
 * current Android activity. Awake keeps one instance across scene loads. OnInAppLoad sets the
 * static canBuyInApp flag, and BuyInApp calls the Java side only while that flag is true.
 */
using UnityEngine;
using System.Xml.XPath;
using System.Collections.Generic;

public class ZenvirixAndroidInApps : MonoBehaviour
{
	private static ZenvirixAndroidInApps instance = null;
	public static ZenvirixAndroidInApps Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ZenvirixAndroidInApps)) as ZenvirixAndroidInApps;
			}
			return instance;
		}
	}

	public static bool canBuyInApp;
	static Dictionary<string, int> cn;

	void Awake()
	{
		this.name = "ZenvirixAndroidInApps";
		// The first instance survives scene loads. A later copy destroys its own object, so
		// Instance keeps pointing at the first.
		if (instance == null)
		{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
		}
		else if (this != instance)
		{
			Destroy(this.gameObject);
		}
	}
	
	void OnInAppLoad(string fullsg)
	{
		// Needs at least two '#' fields; for example "1#item" sets canBuyInApp. A message with no
		// '#' makes output[1] throw IndexOutOfRangeException.
		string[] output = fullsg.Split('#');
		string message = output[ 0 ];
		string itemID = output[ 1 ];
		if (message.Equals("1"))
		{
			canBuyInApp = true;
		}
	}
	
	void InAppBought(string message)
	{
		string[] output = message.Split('#');
		// The product id is the second '#' field, and "0" returns at once.
		string Iid = output[ 1 ];
		
		if (Iid == "0") //fail
		{
			return;
		} //fail
		
		switch (Iid)
		{
		case "-1":
			break;
		case "-2":
			break;
		case "-3":
			break;
		case "-4":
			break;
		case "-5":
			break;
		case "-6":
			break;
		case "-7":
			break;
		case "-8":
			break;
		case "-9":
			break;
		case "-10":
			break;
		case "1":
			{
				break;
			}
		case "2":
			{
				break;
			}
		case "3":
			{
				break;
			}
		case "4":
			{
				break;
			}
		case "5":
			{
				break;
			}
		case "6":
			{
				break;
			}
		case "7":
			{
				break;
			}
		case "8":
			{
				break;
			}
		case "-1000":
			{
				break;
			}
		case "-1001":
			{
				break;
			}
		case "-1002":
			{
				break;
			}
		case "-1003":
			{
				break;
			}
		case "-1004":
			{
				break;
			}
		case "-1005":
			{
				break;
			}
		case "-1006":
			{
				break;
			}
		case "-1007":
			{
				break;
			}
		case "-1008":
			{
				break;
			}
		case "-1009":
			{
				break;
			}
		case "-1010":
			{
				break;
			}
		} //switch
	}
	
	void PriceForAllInApps(string fullmsg)
	{		
		string[] outputInApp = fullmsg.Split('!');
		for( int i = 0; i < outputInApp.Length; i++ ) 
		{
			string[] output = outputInApp[i].Split('#');
			string price = output[ 1 ];			
			string ss = output[ 2 ];			
		}
	}
	
	void CantBuyPopUp()
	{
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogTitleText("InApp Currently Not Available");
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogCustomMessageText("This InApp purchase is not available at this moment. Thank you for understanding.");
	}
	
	public void BuyInApp(string ID)
	{
		// While canBuyInApp is false, only a log line is written and nothing is sent to Android.
		if( canBuyInApp )
		{
			try
			{
				// The using blocks dispose both Java handles. Any exception from the Java call,
				// such as a missing method, is caught and logged with the id.
				using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						jo.Call("BuyInApp", ID.ToString());
					}
				}
			}			
			catch
			{
				Debug.Log("Error Contacting Android - BuyInApp! " + ID);
			}		
		}
		else
		{
			Debug.Log("Can't buy in-app! " + ID);
		}
	}
}
