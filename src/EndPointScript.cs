/*
 * Runs the level's end point. When the player enters the trigger, the scene named "Level6" shows
 * OpenGateBtn; in any other scene the trigger activates Gate and deactivates itself. OnTriggerExit
 * hides the button again, so it shows only while the player stands inside. The public methods
 * called from UI buttons finish the interaction. GetKey, Complete and GateBtnClicked (when
 * canComplete is set) all end in CallComplete, which waits 2 s and then starts UIManager's
 * level-success coroutine.
 */
using UnityEngine;
using System.Collections;

public class EndPointScript : MonoBehaviour {

    public GameObject Gate;
    public GameObject OpenGateBtn;
    public GameObject GameUI;
	/// <summary>
	/// When false, GateBtnClicked only plays the gate tween and never starts the level-complete
	/// sequence.
	/// </summary>
	public bool canComplete =true;
    void OnTriggerEnter(Collider col)
    {
        
        if (col.tag == "Player")
        {
            if (Application.loadedLevelName == "Level6")
            {
                OpenGateBtn.SetActive(true);
            }
            else
            {
                Gate.SetActive(true);
                // A deactivated object gets no further trigger callbacks, so this branch runs only
                // once.
                gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            OpenGateBtn.SetActive(false);
        }
    }

    public void GetBag()
    {
        Gate.SetActive(true);
        OpenGateBtn.SetActive(false);
        // The minimap item is optional on this object, so it is destroyed only when present.
        if(GetComponent<bl_MiniMapItem>())
			GetComponent<bl_MiniMapItem>().DestroyItem(true);
        gameObject.SetActive(false);
    }

    public void GetKey()
    {
        // Hiding the mesh and collider, instead of deactivating the object, keeps this
        // MonoBehaviour active so the CallComplete coroutine is not stopped.
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        gameObject.GetComponent<Collider>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
        StartCoroutine(CallComplete());
    }

    public void GateBtnClicked()
    {
        OpenGateBtn.SetActive(false);
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        gameObject.GetComponent<Collider>().enabled = false;
        Gate.GetComponent<TweenPosition>().PlayForward();
		if (canComplete) 
		{
			StartCoroutine (CallComplete ());
		}

    }

    public void GetParachuteBtnClicked(GameObject Timer)
    {
        OpenGateBtn.SetActive(false);
        Gate.SetActive(true);
        Timer.SetActive(true);
        FindObjectOfType<GamePlayManager>().allowTimer = true;
        gameObject.SetActive(false);
    }

    public void OpenControlPanel()
    {
        OpenGateBtn.SetActive(false);
        Gate.SetActive(true);
        GameUI.SetActive(false);
    }

    public void Complete()
    {
		if (GetComponent<bl_MiniMapItem> ()) 
		{
			GetComponent<bl_MiniMapItem> ().DestroyItem (true);
		}
        GameUI.SetActive(false);
        StartCoroutine(CallComplete());

    }

    IEnumerator CallComplete()
    {
        yield return new WaitForSeconds(2.0f);
		print ("Level Complete");
        StartCoroutine(FindObjectOfType<UIManager>().ShowLevelSuccess());
    }

}
