/*
 * Tracks health for the player or an enemy, lowers it on melee or projectile hits, and handles
 * death. Damage goes through ApplyDamage, which plays hit feedback and then reduces either a UI
 * slider or the Y scale of a health-bar object. When an enemy dies, it decrements the shared
 * static EnemyCount. When that count reaches zero the level ends, either by activating EndPoint
 * after half a second or by running UIManager's success screen, while a player death runs the fail
 * screen. SpecialAttackStart and SpecialAttackDead give a separate stealth-kill path that never
 * touches the health value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HealthScript : MonoBehaviour {

    /// <summary>
    /// Static, so every HealthScript in the scene shares it. This code only decrements it, and
    /// ApplyDamage ends the level once it is at or below zero.
    /// </summary>
    public static int EnemyCount;
    /// <summary>
    /// Multiplier on each hit's intensity: with the slider, a 20-point hit at factor 1.5 removes 30
    /// of 100.
    /// </summary>
    public float HealthDecreaseFactor = 1f;
    public bool isPlayer;
    public bool isDead;

    Animator Anim;
    public UnityEngine.UI.Slider HealthSlider;
    public GameObject healthBar;
    public GameObject EnableAfterDeath;
    public GameObject EndPoint;

    GameObject player;
    public AudioClip[] hitSounds;

    public GameObject bloodObj;

	// Use this for initialization
	void Start () {
        // Read by OnTriggerEnter to check whether the player's melee manager currently allows
        // damage.
        player = GameObject.FindGameObjectWithTag("Player");
        Anim = GetComponent<Animator>();
        // Slider health runs from 0 to 100, the scale the hit values of 20 and 30 below are
        // measured against.
        if (HealthSlider)
        {
            HealthSlider.maxValue = 100;
            HealthSlider.value = 100;
        }
	}
    void OnTriggerEnter(Collider other)
    {
        // Hand hits deal 20 and weapon hits deal 30, but only while the player's vMeleeManager has
        // applyDamage set, so contact outside an attack does nothing.
        if (other.gameObject.tag.Equals("PlayerHand"))
        {
            if (player.GetComponent<vMeleeManager>().applyDamage)
            {
                ApplyDamage(20);
            }
        }
        else if (other.gameObject.tag.Equals("Weapon"))
        {
            if (player.GetComponent<vMeleeManager>().applyDamage)
            {
                ApplyDamage(30);
            }
        }
    }

    void CallFail()
    {
        print("Level Fail");
        // Slows the game to 70% speed during the end sequence. UIManager's restart, next and home
        // buttons set it back to 1.
        Time.timeScale = 0.7f;
        StartCoroutine(FindObjectOfType<UIManager>().ShowLevelFail());       
    }
    void CallComplete()
    {
        print("Level Complete");
        Time.timeScale = 0.7f;
        // The coroutine runs on this component, so it stops if this object is destroyed before
        // UIManager's waitForLevelEnd delay elapses.
        StartCoroutine(FindObjectOfType<UIManager>().ShowLevelSuccess());        
    }
    public void EnableAI()
    {
        
        // Switches every tagged enemy from roaming to following the player and shows its child
        // named Canvas.
        GameObject[] EnemiesInGame = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject Ai in EnemiesInGame)
        {
            Ai.GetComponent<EnemyAiScript>().canFollow = true;
            Ai.GetComponent<EnemyAiScript>().canRoam = false;
            Ai.transform.FindChild("Canvas").gameObject.SetActive(true);
            print("Enable Ai");
        }
    }
    /// <summary>
    /// Which health model is used depends on what is assigned: the slider if set, otherwise the
    /// scaled health-bar object. With neither, only the hit feedback and the end-of-level check
    /// run.
    /// </summary>
    public void ApplyDamage(float Intensity)
    {
        PlayHitAnimation();
       
        if (HealthSlider)
        {
            HealthSlider.value -= Intensity * HealthDecreaseFactor;
            // The isDead guard makes the death branch run once, even if more hits arrive before
            // the object is destroyed.
            if (HealthSlider.value <= 0 && !isDead)
            {
                isDead = true;                
                Anim.SetBool("Dead", true);
                if (isPlayer)
                {                    
                    CallFail();
                }
                else
                {
                    // On an enemy's death, it disables the ShurikenDetection child and its own
                    // collider so no further hits register. It then removes the minimap marker,
                    // hides the slider, shows the optional EnableAfterDeath object and destroys
                    // the object six seconds later.
                    if (transform.FindChild("ShurikenDetection"))
                    {
                        transform.FindChild("ShurikenDetection").gameObject.SetActive(false);
                    }
                    EnemyCount--;
                    GetComponent<Collider>().enabled = false;
                    if (GetComponent<bl_MiniMapItem>())
                    {
                        GetComponent<bl_MiniMapItem>().DestroyItem(true);
                    }
                    HealthSlider.gameObject.SetActive(false);
                    if (EnableAfterDeath)
                    {
                        EnableAfterDeath.SetActive(true);
                    }
                    Destroy(this.gameObject,6);
                }
            }
        }
        else if (healthBar)
        {
            // Bar mode treats the Y scale as remaining health, with each hit's intensity divided
            // by 100. A 30-point hit at factor 1 takes 0.5 to 0.2. A hit that would reach zero or
            // below clamps Y to 0 and counts the death, and later hits see Y at 0, so that death
            // is counted only once.
            if (healthBar.transform.localScale.y > 0 && (healthBar.transform.localScale.y - (Intensity * HealthDecreaseFactor / 100)) <= 0)
            {
                healthBar.transform.localScale = new Vector3(healthBar.transform.localScale.x, 0, healthBar.transform.localScale.z);
                EnemyCount--;
                Destroy(this.gameObject, 4);
            }
            else if ((healthBar.transform.localScale.y - (Intensity * HealthDecreaseFactor / 100)) > 0)
            {
                healthBar.transform.localScale = new Vector3(healthBar.transform.localScale.x, healthBar.transform.localScale.y - (Intensity * HealthDecreaseFactor / 100), healthBar.transform.localScale.z);
            }
        }

        // Checked after every call, including non-lethal hits and hits on the player, not only
        // after an enemy dies.
        if (EnemyCount <= 0 )
        {
            if (EndPoint)
            {                
                StartCoroutine(wait());                
            }
            else
            {
                CallComplete();
            }
        }
    }
    IEnumerator wait()
    {
        // Half-second pause before EndPoint appears. It is used only on the ApplyDamage path when
        // EndPoint is assigned.
        yield return new WaitForSeconds(.5f);
        EndPoint.SetActive(true);
    }
    void SetScaleOfBar()
    {

    }
    public void PlayHitAnimation()
    {
        // DisableHitAnimation clears the GetHit flag 0.7 seconds later. Overlapping hits each
        // start their own timer, so an earlier timer can clear the flag while a later hit is still
        // playing.
        Anim.SetBool("GetHit", true);
        HitSound();
        BloodEffect();
        StartCoroutine("DisableHitAnimation");
    }

    void BloodEffect()
    {
        // Spawns the blood effect half a unit above the object and removes it after two seconds.
        GameObject b = (GameObject)Instantiate(bloodObj, transform.position + new Vector3(0, 0.5f, 0), transform.rotation);
        Destroy(b, 2);
    }
    void HitSound()
    {
        AudioSource sound = GetComponent<AudioSource>();
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be picked.
        sound.clip = hitSounds[Random.Range(0, hitSounds.Length)];
        sound.Play();
    }
    IEnumerator DisableHitAnimation()
    {
        yield return new WaitForSeconds(.7f);
        Anim.SetBool("GetHit", false);
    }

    IEnumerator waitForComplete()
    {
        yield return new WaitForSeconds(10f);
        CallComplete();
    }

    #region Special Ability
    /// <summary>
    /// Starts a stealth kill by stopping the AI and navigation. It also sets isDead so later
    /// ApplyDamage hits cannot enter the normal death branch.
    /// </summary>
    public void SpecialAttackStart()
    {
        GetComponent<EnemyAiScript>().enabled = false;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        isDead = true;
    }
    /// <summary>
    /// Finishes a stealth kill without changing health. It hides the slider, counts the enemy, and
    /// ends the level if this was the last enemy, activating EndPoint immediately rather than after
    /// the half-second delay. The object is destroyed after five seconds.
    /// </summary>
    public void SpecialAttackDead()
    {
        print("StealthDone " + EnemyCount);

        HealthSlider.gameObject.SetActive(false);
        EnemyCount--;
        
        if (EnemyCount <= 0)
        {
            if (EndPoint)
            {                
                EndPoint.SetActive(true);               
            }
            else
            {
                CallComplete();
            }
        }
        Destroy(this.gameObject,5);
    }
    #endregion

}
