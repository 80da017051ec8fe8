// Stand-ins for the character-controller asset's melee, trigger, camera, HUD and cursor components,
// with the members vTopDownController and HealthScript use.
using System;
using UnityEngine;

public class vMeleeManager : MonoBehaviour
{
    // The melee hit window, set by the attack animation.
    public bool applyDamage;
    public Invector.vMeleeWeapon unarmed, currentMeleeWeaponRA, currentMeleeWeaponLA;

    public Invector.vMeleeWeapon CurrentMeleeAttack(Invector.HitboxFrom from) { return currentMeleeWeaponRA ? currentMeleeWeaponRA : unarmed; }
    public bool CurrentMeleeDefense() { return currentMeleeWeaponLA && currentMeleeWeaponLA.meleeType != Invector.vMeleeWeapon.MeleeType.Attack; }
    public void SetRightWeaponHandler(Invector.vCollectableMelee collectable) { currentMeleeWeaponRA = collectable._meleeWeapon; }
    public void SetLeftWeaponHandler(Invector.vCollectableMelee collectable) { currentMeleeWeaponLA = collectable._meleeWeapon; }
    public void DropRightWeapon() { currentMeleeWeaponRA = null; }
    public void DropLeftWeapon() { currentMeleeWeaponLA = null; }
}

namespace Invector
{
    public enum HitboxFrom { RightArm }

    public class vDamage
    {
        public int value;
    }

    public class vMeleeWeapon : MonoBehaviour
    {
        public enum MeleeType { All, Attack, Defense }
        public enum HandEquip { BothHand, RightHand, LeftHand }

        public MeleeType meleeType = MeleeType.Attack;
        public HandEquip handEquip = HandEquip.RightHand;
        public bool useTwoHand;
        public vDamage damage = new vDamage();
        public int defenseRate;
        public float staminaCost;
    }

    public class vCollectableMelee : MonoBehaviour
    {
        public GameObject btnThrow;
        public vMeleeWeapon _meleeWeapon;
        public string message;
    }

    public class vTriggerAction : MonoBehaviour
    {
        public bool autoAction;
        public string message;
        public Transform target;

        public bool CanUse() { return enabled; }
    }

    public class vTriggerDragable : MonoBehaviour
    {
        public string message;
        public float cameraSmoothRotation = 4f;
        public vTriggerDragable box { get { return this; } }
    }

    public class vThirdPersonCamera : MonoBehaviour
    {
        public string currentStateName = "Default";
        public Transform lockTarget;
        public float mouseX, mouseY, distance = 5f;

        public void ChangeState(string stateName, bool smooth) { currentStateName = stateName; }

        public void RotateCamera(float x, float y)
        {
            mouseX += x;
            mouseY += y;
            transform.rotation = Quaternion.Euler(0, mouseX, 0);
        }

        public void Zoom(float scroll) { distance = Math.Max(1f, distance - scroll); }

        // Locks onto the guard nearest the player, or lets go.
        void UpdateLockOn(bool value)
        {
            lockTarget = null;
            if (!value) return;
            Vector3 player = GameObject.FindGameObjectWithTag("Player").transform.position;
            foreach (GameObject guard in GameObject.FindGameObjectsWithTag("Enemy"))
                if (!lockTarget || Vector3.Distance(guard.transform.position, player) < Vector3.Distance(lockTarget.position, player))
                    lockTarget = guard.transform;
        }

        // Moves the lock to the next guard on that side of the view: right (1) or left (-1).
        void ChangeTarget(int side)
        {
            GameObject[] guards = GameObject.FindGameObjectsWithTag("Enemy");
            float[] across = Array.ConvertAll(guards, g => (Quaternion.Inverse(transform.rotation) * g.transform.position).x);
            Array.Sort(across, guards);
            int next = Array.FindIndex(guards, g => g.transform == lockTarget) + side;
            if (next >= 0 && next < guards.Length) lockTarget = guards[next].transform;
        }
    }

    public class vHUDController : MonoBehaviour
    {
        public bool showInteractiveText, showEquipText, showDragBoxText;
        public string actionText, equipText, dragBoxText;

        public void ShowActionText(string message, bool canUse) { actionText = message; showInteractiveText = true; }
        public void ShowDragBoxText(string message, bool canUse) { dragBoxText = message; showDragBoxText = true; }
        public void ShowEquipText(string message, vMeleeWeapon.MeleeType type, int hand) { equipText = message; showEquipText = true; }
        public void HideActionText() { showInteractiveText = false; }
        public void HideEquipText() { showEquipText = false; }
        public void HideDragBoxText() { showDragBoxText = false; }
    }

    public class TopDownCursor : MonoBehaviour
    {
        // The "TopDownCursor" resource prefab.
        public static GameObject Prefab()
        {
            GameObject go = Engine.Prefab(new GameObject("TopDownCursor"));
            go.AddComponent<TopDownCursor>();
            return go;
        }

        public void Enable() { gameObject.SetActive(true); }
        public void Disable() { gameObject.SetActive(false); }

        // Within range on the ground plane.
        public bool Near(Vector3 position, float range)
        {
            Vector3 d = position - transform.position;
            return Math.Sqrt(d.x * d.x + d.z * d.z) <= range;
        }
    }
}
