/*
 * Spawns thrown shurikens and bullets at set transforms. Each projectile gets an impulse of
 * BulletForce and is destroyed after a short lifetime.
 */
using UnityEngine;

public class SpawnShuriken : MonoBehaviour{

    public Transform ShurikenSpawnPos;
    public Transform ShurikenSpawnPos1;
    public Transform ShurikenSpawnPos2;

	public Transform ShurikenPrefab;

    public Transform Enemy;
    public bool isPlayer = false;
    [Header("Gun")]
    public Transform BulletSpawnPos;
    public GameObject BulletPrefab;
    public float BulletForce = 20;

    public void StartShuriken()
    {
        if (Enemy)
        {
            transform.LookAt(Enemy);            
        }

        // The first spawn point always fires. On the player, the two extra points fire only when
        // the PlayerPrefs key BuyBtn4 is 1; on others, they fire whenever ShurikenSpawnPos1 is
        // assigned.
        SpawnNow(ShurikenSpawnPos);
        if (gameObject.tag == "Player")
        {
            if (PlayerPrefs.GetInt("BuyBtn4", 0) == 1)
            {
                SpawnNow(ShurikenSpawnPos1);
                SpawnNow(ShurikenSpawnPos2);
            }
        }
        else
        {
            if (ShurikenSpawnPos1)
            {
                SpawnNow(ShurikenSpawnPos1);
                SpawnNow(ShurikenSpawnPos2);
            }
        }
    }
    void SpawnNow(Transform pos)
    {
        GameObject g = (GameObject)Instantiate(ShurikenPrefab.gameObject, pos.position, pos.rotation);
        g.SetActive(true);
        // The impulse follows the spawn point's forward, and the shuriken is removed after 1.5
        // seconds.
        g.GetComponent<Rigidbody>().AddForce(pos.forward * BulletForce, ForceMode.Impulse);
        Destroy(g, 1.5f);
    }
    public void StartBullet()
    {
        // The bullet is turned toward the player's ShootTarget's first child, or toward the tagged
        // player. Its impulse still uses BulletSpawnPos.forward, so its travel direction follows
        // the spawn point rather than that rotation.
        GameObject g = (GameObject)Instantiate(BulletPrefab, BulletSpawnPos.position, BulletSpawnPos.rotation);
        if (isPlayer)
        {
            if (GetComponent<Invector.CharacterController.vTopDownController>().ShootTarget)
            {
                g.transform.LookAt(GetComponent<Invector.CharacterController.vTopDownController>().ShootTarget.GetChild(0));
            }
        }
        else
        {
            g.transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform);
        }
        g.SetActive(true);
        g.GetComponent<Rigidbody>().AddForce(BulletSpawnPos.forward * BulletForce, ForceMode.Impulse);
        Destroy(g, 1f);
    }
}
