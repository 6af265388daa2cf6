using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Sits on its own full-screen canvas above the scene's UI, with an invisible RaycastTarget. While
/// its raycaster is on, that target catches every click, so no button below it is reached.
/// </summary>
public class BlockClicks : MonoBehaviour {

	public static BlockClicks Instance;

	GraphicRaycaster raycaster;

	void Awake()
	{
		Instance = this;
		raycaster = GetComponent<GraphicRaycaster>();
		raycaster.enabled = false;
	}

	public void SetBlockAll(bool block)
	{
		raycaster.enabled = block;
	}

	public void SetBlockAllDelay(float delay)
	{
		SetBlockAllDelay(delay, false);
	}

	/// <summary>
	/// A later delayed change replaces one still waiting.
	/// </summary>
	public void SetBlockAllDelay(float delay, bool block)
	{
		StopCoroutine("WaitSetBlockAll");
		StartCoroutine("WaitSetBlockAll", new object[] { delay, block });
	}

	/// <summary>
	/// Real time, as the pause menus stop game time right after asking for the delayed unblock.
	/// </summary>
	IEnumerator WaitSetBlockAll(object[] args)
	{
		yield return new WaitForSecondsRealtime((float)args[0]);
		SetBlockAll((bool)args[1]);
	}
}
