using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens and closes the scene's popup menus. activeMenu names the open popup, so that the back key
/// can close it; it is empty while none is open.
/// </summary>
public class MenuManager : MonoBehaviour {

	public static MenuManager Instance;
	public static string activeMenu = string.Empty;

	public GameObject PopUpDialog;
	public Text txtPopUpDialogTitle;
	public Text txtPopUpDialogMessage;

	void Awake()
	{
		Instance = this;
		activeMenu = string.Empty;
	}

	public void ShowPopUpMenu(GameObject menu)
	{
		menu.SetActive(true);
		activeMenu = menu.name;
	}

	public void ClosePopUpMenu(GameObject menu)
	{
		menu.SetActive(false);
		if (activeMenu == menu.name)
			activeMenu = string.Empty;
	}

	public void ClosePopUpMenuEsc(string menuName)
	{
		GameObject menu = GameObject.Find(menuName);
		if (menu != null)
			ClosePopUpMenu(menu);
		else
			activeMenu = string.Empty;
	}

	public void PlayButtonClickedSound()
	{
		Audio.Instance.PlayBtnClick();
	}

	public void ShowPopUpDialogTitleText(string title)
	{
		txtPopUpDialogTitle.text = title;
	}

	public void ShowPopUpDialogCustomMessageText(string message)
	{
		txtPopUpDialogMessage.text = message;
		ShowPopUpMenu(PopUpDialog);
	}
}
