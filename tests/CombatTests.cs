/*
 * Drives the combat scripts of a loaded level through the base class. Each test opens a level,
 * finds its player and its Enemy-tagged objects, then sends Unity messages such as ApplyDamage,
 * OnTriggerEnter or OnTriggerStay straight to components, and advances the clock with Engine.Frame
 * or Engine.Run to check timed effects. Helpers build what a test needs: trigger children with
 * colliders, projectile prefabs and configured throwers, and a frame-by-frame counter of animator
 * attack flags. HealthScript.EnemyCount is static and shared, so assertions on it rely on the base
 * constructor resetting it and on test parallelization being disabled.
 */
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

// Damage, enemy AI, stealth, projectiles and walkers on the example's level scene (its player and guards),
// with the objects each test adds.
public class CombatTests : EngineTest
{
    /// <summary>
    /// Reads the slider HealthScript exposes as the visible health value; a fresh level shows 100,
    /// and the tests compare against that after each hit.
    /// </summary>
    static Slider Health(GameObject go) { return go.GetComponent<HealthScript>().HealthSlider; }

    [Fact]
    public void DamageHurtsThenKillsAndTheLastDeathSucceeds()
    {
        // Level 4 holds three enemies, so one death leaves EnemyCount at 2 and the other two
        // deaths end the level.
        Level(4);
        GameObject e = enemies[0];
        HealthScript h = e.GetComponent<HealthScript>();
        // With the factor at 1.5, a hit of 20 removes 30, taking the slider from 100 to 70; the
        // later hit of 50 removes 75 and passes zero.
        h.HealthDecreaseFactor = 1.5f;
        h.EnableAfterDeath = Obj("Loot");
        // Starts hidden so that the assertion after death shows dying switches it on.
        h.EnableAfterDeath.SetActive(false);
        e.SendMessage("ApplyDamage", 20f);
        Assert.Equal(70, h.HealthSlider.value);
        Assert.True(e.GetComponent<Animator>().GetBool("GetHit"));
        Assert.True(e.GetComponent<AudioSource>().isPlaying);
        Assert.True(GameObject.Find("Blood(Clone)"));
        // 0.72 s is enough for the GetHit flag set by the first hit to clear.
        Engine.Run(0.72f);
        Assert.False(e.GetComponent<Animator>().GetBool("GetHit"));
        e.SendMessage("ApplyDamage", 50f);
        Assert.Equal(2, HealthScript.EnemyCount);
        Assert.True(h.isDead && e.GetComponent<Animator>().GetBool("Dead") && h.EnableAfterDeath.activeSelf);
        Assert.False(e.GetComponent<Collider>().enabled || h.HealthSlider.gameObject.activeSelf);
        // By 2.1 s the blood effect and the minimap marker component are gone; by 6.1 s in total
        // the enemy object itself is destroyed, which Unity's bool conversion reports as false.
        Engine.Run(2.1f);
        Assert.False(GameObject.Find("Blood(Clone)"));
        Assert.Null(e.GetComponent<bl_MiniMapItem>());
        Engine.Run(4f);
        Assert.False(e);

        // These are the last two deaths, so time slows to 0.7 and the success panel appears within
        // 2.9 s.
        enemies[1].SendMessage("ApplyDamage", 100f);
        enemies[2].SendMessage("ApplyDamage", 100f);
        Assert.Equal(0.7f, Time.timeScale);
        Engine.Run(2.9f);
        Assert.True(ui.LevelSuccessPanel.activeSelf);
    }

    [Fact]
    public void LastDeathWithAnEndPointShowsItAfterHalfASecond()
    {
        // Every enemy shares one hidden EndPoint, so the final death reveals it and time stays at
        // normal speed rather than the 0.7 slowdown.
        Level(10);
        GameObject end = Obj("EndPoint");
        end.SetActive(false);
        foreach (GameObject e in enemies)
        {
            e.GetComponent<HealthScript>().EndPoint = end;
            e.SendMessage("ApplyDamage", 100f);
        }
        // The end point switches on between 0.4 s and 0.6 s, matching the half-second delay in the
        // test name.
        Engine.Run(0.4f);
        Assert.False(end.activeSelf);
        Engine.Run(0.2f);
        Assert.True(end.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PlayerDeathFailsAtSlowTimeAndHealthBarsShrink()
    {
        // The callback runs while the scene is built, so this enemy starts with no slider and a
        // plain object as its bar; its health then shows as the bar's y scale.
        Level(4, () =>
        {
            HealthScript h = enemies[0].GetComponent<HealthScript>();
            h.HealthSlider = null;
            h.healthBar = Obj("Bar");
        });
        enemies[0].SendMessage("ApplyDamage", 20f);
        // 20 taken from 100 leaves a y scale of 0.8; the precision of 4 digits absorbs float
        // error.
        Assert.Equal(0.8f, enemies[0].GetComponent<HealthScript>().healthBar.transform.localScale.y, 4);
        enemies[0].SendMessage("ApplyDamage", 80f);
        // A further 80 brings health, and with it the scale, to 0.
        Assert.Equal(0, enemies[0].GetComponent<HealthScript>().healthBar.transform.localScale.y);
        // A hit on an enemy that is already dead does not lower the count again, so it stays at 2.
        enemies[0].SendMessage("ApplyDamage", 20f);
        Assert.Equal(2, HealthScript.EnemyCount);

        // Player death also slows time to 0.7, but it leads to the fail panel and leaves the enemy
        // count untouched.
        player.SendMessage("ApplyDamage", 100f);
        Assert.True(player.GetComponent<HealthScript>().isDead);
        Assert.Equal(0.7f, Time.timeScale);
        Engine.Run(2.9f);
        Assert.True(ui.LevelFailPanel.activeSelf);
        Assert.Equal(2, HealthScript.EnemyCount);
    }

    [Fact]
    public void MeleeContactHurtsOnlyInTheHitWindow()
    {
        Level(4);
        GameObject hand = new GameObject("Hand") { tag = "PlayerHand" };
        GameObject sword = new GameObject("Sword") { tag = "Weapon" };
        // PlayerHand contact counts only while the player's vMeleeManager has applyDamage set, so
        // before that the enemy keeps 100.
        enemies[0].SendMessage("OnTriggerEnter", hand.AddComponent<Collider>());
        Assert.Equal(100, Health(enemies[0]).value);
        player.GetComponent<vMeleeManager>().applyDamage = true;
        enemies[0].SendMessage("OnTriggerEnter", hand.GetComponent<Collider>());
        // Hand contact inside the window takes 20, then a Weapon-tagged collider takes 30 more, so
        // the two tags deal different amounts.
        Assert.Equal(80, Health(enemies[0]).value);
        enemies[0].SendMessage("OnTriggerEnter", sword.AddComponent<Collider>());
        Assert.Equal(50, Health(enemies[0]).value);
    }

    [Fact]
    public void TakedownStopsTheVictimThenCountsItOut()
    {
        Level(4);
        HealthScript victim = enemies[0].GetComponent<HealthScript>();
        // SpecialAttackStart disables the AI and the NavMeshAgent and marks the victim dead at
        // once; the slider is hidden after SpecialAttackDead.
        victim.SendMessage("SpecialAttackStart");
        Assert.False(victim.GetComponent<EnemyAiScript>().enabled);
        Assert.False(victim.GetComponent<NavMeshAgent>().enabled);
        Assert.True(victim.isDead);
        victim.SendMessage("SpecialAttackDead");
        Assert.Equal(2, HealthScript.EnemyCount);
        Assert.False(victim.HealthSlider.gameObject.activeSelf);
        // 5.1 s after SpecialAttackDead the victim object has been destroyed.
        Engine.Run(5.1f);
        Assert.False(victim);

        // EnableAI sent to one enemy also sets canFollow and shows the Canvas child on another
        // enemy.
        enemies[1].SendMessage("EnableAI");
        Assert.True(enemies[2].GetComponent<EnemyAiScript>().canFollow);
        Assert.True(enemies[2].transform.FindChild("Canvas").gameObject.activeSelf);
        HealthScript last = enemies[1].GetComponent<HealthScript>();
        last.EndPoint = Obj("End");
        last.EndPoint.SetActive(false);
        // Forcing the static count to 1 makes this the last death, so the hidden EndPoint appears
        // without any time passing.
        HealthScript.EnemyCount = 1;
        last.SpecialAttackDead();
        Assert.True(last.EndPoint.activeSelf);
    }

    // Counts the attacks started, as the animator parameters rise.
    static int Attacks(EnemyAiScript ai, float seconds, params string[] names)
    {
        // Counts rising edges, meaning a flag that is true after a frame but was false before it,
        // so a flag held for several frames counts once.
        int count = 0;
        // Steps 0.02 s per frame, so 3.1 s is about 155 frames.
        for (float t = 0; t < seconds; t += 0.02f)
        {
            // Takes a snapshot of every named flag before the frame runs; ConvertAll calls GetBool
            // once for each name.
            bool[] was = System.Array.ConvertAll(names, ai.GetComponent<Animator>().GetBool);
            Engine.Frame();
            for (int i = 0; i < names.Length; i++)
                if (ai.GetComponent<Animator>().GetBool(names[i]) && !was[i]) count++;
        }
        return count;
    }

    [Fact]
    public void AlertedEnemyShootsFollowsAndStopsForADeadTarget()
    {
        // The gun is configured before the first frame, so start-up already sets the Pistol flag;
        // the gun object itself is shown within the first second.
        Level(4, () =>
        {
            enemies[0].GetComponent<EnemyAiScript>().hasGun = true;
            enemies[0].GetComponent<EnemyAiScript>().Gun = Obj("Gun");
            enemies[0].GetComponent<EnemyAiScript>().Gun.SetActive(false);
        });
        EnemyAiScript ai = enemies[0].GetComponent<EnemyAiScript>();
        Assert.True(ai.GetComponent<Animator>().GetBool("Pistol"));
        Engine.Run(1f);
        Assert.True(ai.Gun.activeSelf);
        ai.canFollow = true;
        // At 25 units away with a gun, the alerted enemy starts two Attack1 shots in 3.1 s.
        ai.transform.position = new Vector3(0, 0, 25);
        Assert.Equal(2, Attacks(ai, 3.1f, "Attack1"));

        // Without the gun and with FollowRange 50, a player 40 units away is chased: the agent
        // targets the player and runs with Walking set, while its speed reads 0 here because
        // nothing moves the animator.
        ai.hasGun = false;
        ai.FollowRange = 50;
        ai.transform.position = new Vector3(0, 0, 40);
        player.transform.position = new Vector3(1, 0, 0);
        Engine.Frame();
        Assert.Equal(player.transform.position, ai.GetComponent<NavMeshAgent>().destination);
        Assert.False(ai.GetComponent<NavMeshAgent>().isStopped);
        Assert.True(ai.GetComponent<Animator>().GetBool("Walking"));
        Assert.Equal(0, ai.GetComponent<NavMeshAgent>().speed);

        // At 60 units, beyond FollowRange 50, the agent stops.
        ai.transform.position = new Vector3(0, 0, 60);
        Engine.Frame();
        Assert.True(ai.GetComponent<NavMeshAgent>().isStopped);

        // A dead player stops the chase even when the enemy is back within range.
        player.GetComponent<HealthScript>().isDead = true;
        ai.transform.position = new Vector3(0, 0, 40);
        Engine.Frame();
        Assert.True(ai.GetComponent<NavMeshAgent>().isStopped);
    }

    [Fact]
    public void EnemyMeleeAndShurikenBands()
    {
        Level(4);
        EnemyAiScript ai = enemies[0].GetComponent<EnemyAiScript>();
        // At 1.5 units with hits and kicks allowed, Attack1 and Attack2 start four times together
        // in 6.1 s; with kicks off, Attack1 alone starts twice in 3.1 s.
        ai.canFollow = ai.canHit = ai.canKick = true;
        ai.transform.position = new Vector3(0, 0, 1.5f);
        Assert.Equal(4, Attacks(ai, 6.1f, "Attack1", "Attack2"));
        ai.canKick = false;
        Assert.Equal(2, Attacks(ai, 3.1f, "Attack1"));

        // Shuriken throws need distance: none within 1.6 s at 7 units, one at 12 units.
        ai.hasShuriken = true;
        ai.transform.position = new Vector3(0, 0, 7);
        Assert.Equal(0, Attacks(ai, 1.6f, "Throw"));
        ai.transform.position = new Vector3(0, 0, 12);
        Assert.Equal(1, Attacks(ai, 1.6f, "Throw"));
    }

    [Fact]
    public void RoamingEnemyWalksItsWaypointsAndWraps()
    {
        Transform[] points = null;
        // Two waypoints with colliders are placed 10 units apart on x before the first frame, so
        // the enemy starts out roaming.
        Level(4, () =>
        {
            EnemyAiScript ai = enemies[0].GetComponent<EnemyAiScript>();
            ai.canRoam = true;
            ai.Waypoints = points = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                points[i] = Obj("W" + i).transform;
                points[i].gameObject.AddComponent<Collider>();
                points[i].position = new Vector3(10 * i, 0, 0);
            }
        });
        EnemyAiScript roamer = enemies[0].GetComponent<EnemyAiScript>();
        Assert.True(roamer.GetComponent<Animator>().GetBool("Walking"));
        // On the next frame the agent's speed takes the 1.5 from the animator's velocity.
        roamer.GetComponent<Animator>().velocity = new Vector3(0, 0, 1.5f);
        Engine.Frame();
        Assert.Equal(1.5f, roamer.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(points[0].position, roamer.GetComponent<NavMeshAgent>().destination);
        // Entering the current waypoint's collider moves the destination on to the next waypoint.
        roamer.SendMessage("OnTriggerEnter", points[0].GetComponent<Collider>());
        Engine.Frame();
        Assert.Equal(points[1].position, roamer.GetComponent<NavMeshAgent>().destination);
        // Reaching the last waypoint leaves followTarget on it; only an entry after 3 s more wraps
        // back to the first.
        roamer.SendMessage("OnTriggerEnter", points[1].GetComponent<Collider>());
        Assert.Same(points[1], roamer.followTarget);
        Engine.Run(3f);
        roamer.SendMessage("OnTriggerEnter", points[1].GetComponent<Collider>());
        Assert.Same(points[0], roamer.followTarget);
    }

    /// <summary>
    /// Adds a T on a new child named name (or a root object when parent is null) and gives it a
    /// Collider so trigger messages can name it; returns the object, not the component.
    /// </summary>
    GameObject Child<T>(GameObject parent, string name) where T : Component, new()
    {
        T c = Add<T>(name, parent);
        c.gameObject.AddComponent<Collider>();
        return c.gameObject;
    }

    [Fact]
    public void GuardVisionAlertsItsParentOrEveryEnemy()
    {
        Level(4);
        GameObject eye = Child<EyeVision>(enemies[0], "EyeVision");
        // While the enemy plays GetStealthAttack the eye ignores the player; from Idle it alerts
        // only its own parent, shows the Canvas and deactivates itself, so it fires once.
        enemies[0].GetComponent<Animator>().Play("GetStealthAttack");
        eye.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.False(enemies[0].GetComponent<EnemyAiScript>().canFollow);
        enemies[0].GetComponent<Animator>().Play("Idle");
        eye.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.True(enemies[0].GetComponent<EnemyAiScript>().canFollow);
        Assert.True(enemies[0].transform.FindChild("Canvas").gameObject.activeSelf);
        Assert.False(eye.activeSelf);
        Assert.False(enemies[1].GetComponent<EnemyAiScript>().canFollow);

        // With EnableAll set, the eye alerts every enemy, clears canRoam as it sets canFollow, and
        // likewise switches itself off.
        GameObject all = Child<EyeVision>(enemies[1], "EyeVision");
        all.GetComponent<EyeVision>().EnableAll = true;
        all.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.True(enemies[2].GetComponent<EnemyAiScript>().canFollow);
        Assert.False(enemies[2].GetComponent<EnemyAiScript>().canRoam);
        Assert.False(all.activeSelf);
    }

    [Fact]
    public void StealthZoneOffersTheTakedownOnlyToACrouchingPlayer()
    {
        Level(4);
        GameObject zone = Child<StealthAttackCol>(enemies[0], "Zone");
        StealthAttackCol col = zone.GetComponent<StealthAttackCol>();
        col.AttackBtn = Obj("AttackBtn");
        col.AttackBtn.SetActive(false);
        vTopDownController controller = player.GetComponent<vTopDownController>();
        // Crouching is not enough while the enemy plays Shoot; from Idle the zone shows the button
        // and hands the enemy and the zone's transform to the controller.
        player.GetComponent<Animator>().SetBool("Crouch", true);
        enemies[0].GetComponent<Animator>().Play("Shoot");
        zone.SendMessage("OnTriggerStay", PlayerCollider);
        Assert.False(col.AttackBtn.activeSelf);
        enemies[0].GetComponent<Animator>().Play("Idle");
        zone.SendMessage("OnTriggerStay", PlayerCollider);
        Assert.True(col.AttackBtn.activeSelf);
        Assert.Same(enemies[0], controller.Enemy);
        Assert.Same(zone.transform, controller.RefPos);
        zone.SendMessage("OnTriggerExit", PlayerCollider);
        Assert.False(col.AttackBtn.activeSelf);

        // A standing player inside the zone alerts the enemy instead, and the zone disables
        // itself.
        player.GetComponent<Animator>().SetBool("Crouch", false);
        zone.SendMessage("OnTriggerStay", PlayerCollider);
        Assert.True(enemies[0].GetComponent<EnemyAiScript>().canFollow);
        Assert.False(zone.activeSelf);
    }

    [Fact]
    public void StealthButtonOrTabStartsTheTakedown()
    {
        Level(4);
        // RefPos is a collider child of the enemy at (5,0,5); the takedown snaps the player onto
        // it.
        GameObject refPos = Child<Transform>(enemies[0], "RefPos");
        refPos.transform.position = new Vector3(5, 0, 5);
        StealthAttackBtn btn = Add<StealthAttackBtn>("StealthBtn");
        btn.Player = player;
        btn.Enemy = enemies[0];
        btn.RefPos = refPos.transform;
        enemies[0].transform.FindChild("Canvas").gameObject.SetActive(true);
        // Holding Tab for one frame does what the button does: both colliders go off, the Canvas
        // hides, both animators get their stealth flags and the button deactivates.
        Input.SetKey(KeyCode.Tab, true);
        Engine.Frame();
        Assert.Equal(refPos.transform.position, player.transform.position);
        Assert.False(enemies[0].GetComponent<Collider>().enabled);
        Assert.False(refPos.GetComponent<Collider>().enabled);
        Assert.False(enemies[0].transform.FindChild("Canvas").gameObject.activeSelf);
        Assert.True(player.GetComponent<Animator>().GetBool("StealthAttack"));
        Assert.True(enemies[0].GetComponent<Animator>().GetBool("GetStealthAttack"));
        Assert.False(btn.gameObject.activeSelf);
    }

    [Fact]
    public void HitboxDamagesOnlyInAttackStatesAndReArms()
    {
        Level(4);
        // The hitbox reads the parent animator's state: in Idle a player contact does nothing, in
        // Attack2 it takes 20 and disables the collider.
        HitCheck hit = Child<HitCheck>(enemies[0], "Hitbox").GetComponent<HitCheck>();
        hit.ParentObj = enemies[0].GetComponent<Animator>();
        hit.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.Equal(100, Health(player).value);
        hit.ParentObj.Play("Attack2");
        hit.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.Equal(80, Health(player).value);
        Assert.False(hit.GetComponent<Collider>().enabled);
        // The collider is still off at 0.48 s and back on by 0.52 s, so it re-arms about half a
        // second after a hit.
        Engine.Run(0.48f);
        Assert.False(hit.GetComponent<Collider>().enabled);
        Engine.Run(0.04f);
        Assert.True(hit.GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// Builds a prefab with a Rigidbody and a ShurikenCollision flagged by kind and owner; spawned
    /// copies carry Unity's (Clone) name suffix, which Thrown and Find rely on.
    /// </summary>
    GameObject Projectile(bool bullet, bool fromPlayer)
    {
        GameObject p = Engine.Prefab(new GameObject(bullet ? "Bullet" : "Shuriken"));
        p.AddComponent<Rigidbody>();
        ShurikenCollision c = p.AddComponent<ShurikenCollision>();
        c.isBullet = bullet;
        c.isPlayer = fromPlayer;
        return p;
    }

    /// <summary>
    /// The bullet and the first shuriken spawn at the owner itself, while two child objects supply
    /// the other shuriken positions.
    /// </summary>
    SpawnShuriken Thrower(GameObject owner, bool fromPlayer)
    {
        SpawnShuriken s = owner.AddComponent<SpawnShuriken>();
        s.isPlayer = fromPlayer;
        s.ShurikenPrefab = Projectile(false, fromPlayer).transform;
        s.BulletPrefab = Projectile(true, fromPlayer);
        s.ShurikenSpawnPos = s.BulletSpawnPos = owner.transform;
        s.ShurikenSpawnPos1 = Obj("Pos1", owner).transform;
        s.ShurikenSpawnPos2 = Obj("Pos2", owner).transform;
        return s;
    }

    /// <summary>
    /// Counts live shuriken copies, first by the Untagged tag, since the prefabs get no tag, then
    /// by the clone name.
    /// </summary>
    static int Thrown() { return System.Array.FindAll(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Shuriken(Clone)").Length; }

    [Fact]
    public void ShurikenAreThrownInThreesByEnemiesAndByPlayersWhoBoughtThem()
    {
        Level(4);
        SpawnShuriken enemy = Thrower(enemies[0], false);
        // An enemy throws three at once, each leaving at speed 20; they still exist at 1.48 s and
        // are gone by 1.52 s.
        enemy.SendMessage("StartShuriken");
        GameObject thrown = GameObject.Find("Shuriken(Clone)");
        Assert.Equal(3, Thrown());
        Assert.Equal(20, thrown.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Engine.Run(1.48f);
        Assert.True(thrown);
        Engine.Run(0.04f);
        Assert.Equal(0, Thrown());

        // A player throws one, or three once PlayerPrefs holds BuyBtn4 as 1, so four are alive
        // after the second throw.
        SpawnShuriken mine = Thrower(player, true);
        mine.SendMessage("StartShuriken");
        Assert.Equal(1, Thrown());
        PlayerPrefs.SetInt("BuyBtn4", 1);
        mine.SendMessage("StartShuriken");
        Assert.Equal(4, Thrown());
    }

    [Fact]
    public void BulletsAimAndHitByTheirRules()
    {
        Level(4);
        // With the player moved to z = -10, the enemy's bullet leaves at yaw 180, facing it.
        player.transform.position = new Vector3(0, 0, -10);
        SpawnShuriken enemy = Thrower(enemies[0], false);
        enemy.SendMessage("StartBullet");
        GameObject bullet = GameObject.Find("Bullet(Clone)");
        Assert.Equal(180, bullet.transform.eulerAngles.y, 0);
        // An enemy bullet that hits the player takes 20 and is destroyed by the next frame.
        bullet.SendMessage("OnCollisionEnter", new Collision(player));
        Assert.Equal(80, Health(player).value);
        Engine.Frame();
        Assert.False(bullet);

        SpawnShuriken mine = Thrower(player, true);
        // The player's aim comes from an EnemyBulletDetect trigger under the target; its Aim child
        // at (10,0,-10) lies along +x from the player at (0,0,-10), which gives yaw 90.
        GameObject target = Obj("Target", enemies[1]);
        Obj("Aim", target).transform.position = new Vector3(10, 0, -10);
        Child<EnemyBulletDetect>(target, "Detect").SendMessage("OnTriggerStay", PlayerCollider);
        Assert.Same(target.transform, player.GetComponent<vTopDownController>().ShootTarget);
        mine.SendMessage("StartBullet");
        bullet = GameObject.Find("Bullet(Clone)");
        Assert.Equal(90, bullet.transform.eulerAngles.y, 0);
        // The player's own bullet leaves the player unharmed and takes 20 from the enemy.
        bullet.SendMessage("OnCollisionEnter", new Collision(player));
        Assert.Equal(80, Health(player).value);
        bullet.SendMessage("OnCollisionEnter", new Collision(enemies[1]));
        Assert.Equal(80, Health(enemies[1]).value);
        Engine.Frame();
        Assert.False(bullet);
    }

    [Fact]
    public void CivilianFacesItsWaypointAndIdlesNearThePlayer()
    {
        MoveToWaypoints walker = null;
        // Waypoint A lies on +x (yaw 90) and B on +z (yaw 0); the walker faces its current
        // waypoint from the start.
        Level(4, () =>
        {
            walker = Add<MoveToWaypoints>("Civilian");
            walker.gameObject.AddComponent<Animator>();
            walker.Waypoints = new[] { Child<Transform>(null, "A").transform, Child<Transform>(null, "B").transform };
            walker.Waypoints[0].position = new Vector3(5, 0, 0);
            walker.Waypoints[1].position = new Vector3(0, 0, 5);
        });
        Assert.Equal(90, walker.transform.eulerAngles.y, 1);
        // Entering A turns the walker toward B; entering B, the last one, keeps its heading until
        // an entry after 3 s wraps back to A.
        walker.SendMessage("OnTriggerEnter", walker.Waypoints[0].GetComponent<Collider>());
        Engine.Frame();
        Assert.Equal(0, walker.transform.eulerAngles.y, 1);
        walker.SendMessage("OnTriggerEnter", walker.Waypoints[1].GetComponent<Collider>());
        Engine.Frame();
        Assert.Equal(0, walker.transform.eulerAngles.y, 1);
        Engine.Run(3f);
        walker.SendMessage("OnTriggerEnter", walker.Waypoints[1].GetComponent<Collider>());
        Engine.Frame();
        Assert.Equal(90, walker.transform.eulerAngles.y, 1);

        // The player's trigger sets ToIdle; leaving it sets ToWalk and clears ToIdle.
        walker.SendMessage("OnTriggerEnter", PlayerCollider);
        Assert.True(walker.GetComponent<Animator>().GetBool("ToIdle"));
        walker.SendMessage("OnTriggerExit", PlayerCollider);
        Assert.True(walker.GetComponent<Animator>().GetBool("ToWalk"));
        Assert.False(walker.GetComponent<Animator>().GetBool("ToIdle"));
    }
}
