/*
 * Projectile damage on collision: sends ApplyDamage with DamageIntesity to the hit object and
 * destroys the projectile.
 */
using UnityEngine;

public class ShurikenCollision : MonoBehaviour {

    public bool isBullet = false; 

    public bool isPlayer = false;

    public float DamageIntesity = 20;

    private void OnEnable()
    {
        // Enemy projectiles aim at the player's first child as soon as they are enabled.
        if (!isPlayer)
        {
            transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform.GetChild(0));
        }
    }
    void OnCollisionEnter(Collision col)
    {
        // Enemy bullets damage only the player, while any bullet damages objects tagged Enemy,
        // including an enemy bullet that hits another enemy. Non-bullet projectiles damage both
        // tags.
        if (isBullet)
        {
            if (!isPlayer && col.gameObject.tag == "Player")
            {
                col.transform.SendMessage("ApplyDamage", DamageIntesity, SendMessageOptions.DontRequireReceiver);
                Destroy(this.gameObject);
            }
            else if (col.gameObject.tag == "Enemy")
            {
                col.transform.SendMessage("ApplyDamage", DamageIntesity, SendMessageOptions.DontRequireReceiver);
                Destroy(this.gameObject);
            }

        }
        else
        {
            if (col.gameObject.tag == "Player" || col.gameObject.tag == "Enemy")
            {
                col.transform.SendMessage("ApplyDamage", DamageIntesity, SendMessageOptions.DontRequireReceiver);
                Destroy(this.gameObject);
            } 
        }
    }
}
