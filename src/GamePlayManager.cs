/*
 * Runs level start and timing. Awake sets the static enemy count from the loaded scene name, then
 * either waits for a cut scene or types out the objective text. The cut scene path enables the
 * listed objects, hides the cut scene, types the objective and sets timeScale to 0, which is why
 * typing waits in real time. Update hides the cursor and, when allowTimer is on, counts
 * Level_clockTime down and starts UIManager's level fail once it drops below 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GamePlayManager : MonoBehaviour
{
	private GameObject StartPoint;
	private GameObject EndPoint;

	public GameObject OkBtn;

	public string ObjectiveTexts;

	public Text Objective;
	private UIManager UIM;

	public GameObject CutSceneParent;
	public bool isCutSceneOnStart;

	[Header ("For Cut Scene")]
	public float waitTime = 5f;
	public GameObject[] ObjectsToEnable;



	[Space(10)]
	public Text timerText;
	public float Level_clockTime;
	public bool allowTimer;

	public static class CoroutineUtil
	{
		/// <summary>
		/// Polls realtimeSinceStartup so the wait still ends while timeScale is 0 and scaled waits
		/// would stall.
		/// </summary>
		public static IEnumerator WaitForRealSeconds (float time)
		{
			float start = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < start + time) {
				yield return null;
			}
		}
	}



	void Awake ()
	{
		// Count How Many Enemies in the level!
		AssignLevelEnemies();
		UIM = FindObjectOfType<UIManager> ();
		if (isCutSceneOnStart) {
			StartCoroutine (waitForCutScene());
		} else {
			StartCoroutine (writeText (Objective, ObjectiveTexts, 0.01f));
			
		}
	}


	void AssignLevelEnemies ()
	{
		// A scene name outside this list leaves EnemyCount unchanged.
		switch (Application.loadedLevelName) {
		
		case "Level1":
			HealthScript.EnemyCount = 6;break;
		case "Level2":
			HealthScript.EnemyCount = 5;break;
		case "Level3":
			HealthScript.EnemyCount = 5;break;
		case "Level4":
			HealthScript.EnemyCount = 3;break;
		case "Level5":
			HealthScript.EnemyCount = 12;break;
		case "Level6":
			HealthScript.EnemyCount = 4;break;
		case "Level7":
			HealthScript.EnemyCount = 6;break;
		case "Level8":
			HealthScript.EnemyCount = 4;break;
		case "Level9":
			HealthScript.EnemyCount = 4;break;
		case "Level10":
			HealthScript.EnemyCount = 3;break;
		
		}
	}

	IEnumerator waitForCutScene ()
	{
		yield return new WaitForSeconds (waitTime);
		foreach(GameObject o in ObjectsToEnable)
			o.SetActive (true);
		CutSceneParent.SetActive (false);

		if (Application.loadedLevelName == "Level8")
			GameObject.Find ("cctv").SetActive (false);
		StartCoroutine (writeText (Objective, ObjectiveTexts, 0.035f));
		// From here, scaled time and deltaTime stop until something restores timeScale.
		Time.timeScale = 0;
	}

	IEnumerator writeText (Text obj, string text, float speed)
	{
		string gradualText = string.Empty;
		obj.text = "_";
		int i = 0;
		while (i < text.Length) {
			gradualText += text [i];
			obj.text = gradualText;
			yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds (speed));
			// On the last character the OK button appears and the Text's AudioSource stops, so the
			// Text needs an AudioSource.
			if (i == text.Length - 1) {
				OkBtn.SetActive (true);
				obj.GetComponent<AudioSource> ().Stop ();
			}
			i++;
		}
		obj.text = text;
	}

	void Start ()
	{
		StartPoint = GameObject.Find ("StartPoint");
	}

	void Update ()
	{
		Cursor.visible = false;
		if (allowTimer) {
			LevelTimer ();
			if (Level_clockTime < 1) {
				StartCoroutine (UIM.ShowLevelFail ());
				// Clearing allowTimer starts the fail coroutine once rather than every frame.
				allowTimer = false;
			}
		}
	}

	public void LevelTimer ()
	{
		if (Level_clockTime > 0) {
			Level_clockTime -= Time.deltaTime;
		}
		// The cast applies before the arithmetic: 125.7 becomes 125, giving 2 minutes and 5
		// seconds, shown as "02:05".
		int seconds = (int)Level_clockTime % 60;
		int minutes = (int)Level_clockTime / 60;

		timerText.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
	}



}
