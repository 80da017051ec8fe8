/*
 * Types out a conversation one line at a time. Each time the panel is enabled, it restarts at
 * conversationTexts[0]. writeText reveals one character every 0.05 s and re-enables the Next
 * button after the last one. NextBtnEvent moves to the next line. After the last line it starts
 * the fade, deactivates "policeWala", restores GameUI, activates EnableAfterConv and hides the
 * panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MyTextPanel : MonoBehaviour {

	public string[] conversationTexts;

	public Text ConversationTextField;
	private int iterator;

	public GameObject GameUI;

	public GameObject FadeObj;

	public GameObject[] EnableAfterConv;
	// Use this for initialization
	void Start () 
	{
		iterator = 0;
	}

	void OnEnable()
	{
		iterator = 0;
		GetComponentInChildren<Button> ().interactable = false;
		// An empty conversationTexts throws here, because index 0 is read at once.
		StartCoroutine (writeText (ConversationTextField, conversationTexts [iterator], 0.05f));
	}

	public void NextBtnEvent()
	{
		iterator++;
		if(iterator >= conversationTexts.Length)
        {
            FadeObj.SetActive(true);
            GameObject.Find("policeWala").SetActive(false);
            GameUI.SetActive(true);
			foreach (GameObject go in EnableAfterConv) 
			{
				go.SetActive (true);
			}
			gameObject.SetActive(false);
		}
		else
		{
			// The button stays disabled while a line types, so two writeText coroutines never
			// write the field at once.
			GetComponentInChildren<Button> ().interactable = false;
			StartCoroutine (writeText (ConversationTextField, conversationTexts [iterator], 0.05f));
		}
	}


	/// <summary>
	/// For "Hi", the field shows "H", then after 0.05 s "Hi", and after another 0.05 s the button
	/// is enabled, so a line takes Length × speed seconds. An empty string skips the loop and
	/// leaves the button disabled.
	/// </summary>
	IEnumerator writeText(Text obj , string text , float speed )
	{
		string gradualText = string.Empty;
		obj.text = "_";
		for (int i = 0; i < text.Length; i++) {
			gradualText += text [i];
			obj.text = gradualText;
			yield return new WaitForSeconds (speed);
			if (i == text.Length - 1) {
				transform.GetComponentInChildren<Button> ().interactable = true;
			}
		}
		// Sets the full text last, so an empty line clears the "_" placeholder.
		obj.text = text;

	}
}
