/*
 * On the player's first entry, copies panelTexts into the MyTextPanel on TextsPanel, hides GameUI,
 * shows the panel and turns this object and the player to face each other; done limits this to one
 * run.
 */
using UnityEngine;

public class EndPointTrigger : MonoBehaviour {

	public GameObject TextsPanel;
	public GameObject GameUI;

	public string[] panelTexts;

	private int iterator;

	private bool done;
	// Use this for initialization
	void Start () 
	{
		done = false;
		iterator = 0;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			if (!done) 
			{
				// The texts must be in place before the panel is activated, because
				// MyTextPanel.OnEnable reads conversationTexts[0] at once.
				TextsPanel.GetComponent<MyTextPanel> ().conversationTexts = new string[panelTexts.Length];
				for (int i = 0; i < panelTexts.Length; i++) 
				{
					TextsPanel.GetComponent<MyTextPanel> ().conversationTexts [i] = panelTexts [i];

				}
				GameUI.SetActive (false);
			
				TextsPanel.SetActive (true);
				done = true;
				GetComponent<bl_MiniMapItem> ().DestroyItem (true);
				transform.LookAt (col.transform);
				col.transform.LookAt (transform);
			}
		}
	}
}
