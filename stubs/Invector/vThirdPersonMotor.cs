// Stand-in for the character-controller asset's base classes of vTopDownController: the motor moves
// the character on the ground by input and keeps stamina; the action settings name the buttons.
using System;
using UnityEngine;

namespace Invector.CharacterController
{
    public class vThirdPersonInput
    {
        public enum InputType { Mobile, KeyBoard, Controler }
    }

    public class vActionInput
    {
        public bool use = true;
        public string input;
        public float staminaCost, recoveryDelay;

        public vActionInput(string input, float staminaCost = 0f, float recoveryDelay = 0f)
        {
            this.input = input;
            this.staminaCost = staminaCost;
            this.recoveryDelay = recoveryDelay;
        }
    }

    public class vThirdPersonActions
    {
        public vActionInput Sprint = new vActionInput("Sprint", 10f, 1f), Crouch = new vActionInput("Crouch"), Jump = new vActionInput("Jump", 30f, 1f),
            Strafe = new vActionInput("Strafe"), Roll = new vActionInput("Roll"), Interact = new vActionInput("Interact"), DragBox = new vActionInput("DragBox"),
            LockOn = new vActionInput("LockOn"), Attack = new vActionInput("Attack"), Defense = new vActionInput("Defense"),
            stealth = new vActionInput("Stealth"), shoot = new vActionInput("Shoot");
    }

    public class vThirdPersonMotor : MonoBehaviour
    {
        public enum LocomotionType { FreeWithStrafe, OnlyFree }

        static readonly string[] actionTags = { "ClimbUp", "StepUp", "JumpOver", "EnterLadderBottom", "EnterLadderTop", "AutoCrouch", "Weapon" };

        public vThirdPersonInput.InputType inputType = vThirdPersonInput.InputType.KeyBoard;
        public LocomotionType locomotionType = LocomotionType.FreeWithStrafe;
        public vThirdPersonActions actionsController = new vThirdPersonActions();
        public float maxStamina = 200f, staminaRecovery = 20f, rollStamina = 25f, rollDuration = 0.6f, actionDuration = 1f, moveSpeed = 4f, sprintSpeed = 6f, freeRotationSpeed = 10f, actionReach = 1f;
        public float currentStamina, recoveryDelay, speed;
        public bool lockMovement, ragdolled, actions, inAttack, canMoveLeft = true, canMoveRight = true, stopMove, onGround = true, isJumping, isRolling, usingLadder, roll, hitRecoil, quickTurn;
        public bool strafing, crouch, canSprint, autoCrouch, jump, lockIntoTarget, blocking, exitLadderBottom, exitLadderTop;
        public bool climbUp, stepUp, jumpOver, enterLadderBottom, enterLadderTop;
        public Vector2 input;
        public Transform cameraTransform, matchTarget;
        public Animator animator;
        public GameObject currentCollectable;
        public vTriggerDragable draggableBox;
        public vThirdPersonCamera tpCamera;
        public vHUDController hud;
        public vMeleeManager meleeManager;
        float rollTime, actionTime;

        protected void Init()
        {
            animator = GetComponent<Animator>();
            meleeManager = GetComponent<vMeleeManager>();
            hud = FindObjectOfType<vHUDController>();
            tpCamera = FindObjectOfType<vThirdPersonCamera>();
            cameraTransform = Camera.main.transform;
            currentStamina = maxStamina;
        }

        // Recovers stamina once recoveryDelay has run out, takes the jump and autoCrouch flags, ends a
        // roll or an action and moves the character on the ground by input: in its own space while
        // dragging a box, not at all on a ladder, where speed is the signed vertical input.
        protected void UpdateMotor()
        {
            if (recoveryDelay > 0) recoveryDelay -= Time.fixedDeltaTime;
            else currentStamina = Math.Min(maxStamina, currentStamina + staminaRecovery * Time.fixedDeltaTime);
            jump = autoCrouch = false;
            if (isRolling && (rollTime -= Time.fixedDeltaTime) <= 0) isRolling = false;
            UpdateActions();
            if (lockMovement || ragdolled || !onGround) return;
            speed = usingLadder ? input.y : input.magnitude;
            if (usingLadder) return;
            Vector3 step = new Vector3(input.x, 0, input.y) * ((canSprint ? sprintSpeed : moveSpeed) * Time.fixedDeltaTime);
            if (draggableBox) step = transform.rotation * step;
            transform.position = transform.position + step;
            if (draggableBox) draggableBox.transform.position = draggableBox.transform.position + step;
            RotateWithCamera();
        }

        // An action (climb, step up, jump over, ladder enter or exit) ends after actionDuration and
        // clears its flag; an ended ladder entry keeps the character on the ladder until an exit ends.
        void UpdateActions()
        {
            bool running = climbUp || stepUp || jumpOver || enterLadderBottom || enterLadderTop || exitLadderBottom || exitLadderTop;
            actionTime = running ? actionTime + Time.fixedDeltaTime : 0;
            if (actionTime >= actionDuration)
            {
                usingLadder = (usingLadder || enterLadderBottom || enterLadderTop) && !exitLadderBottom && !exitLadderTop;
                climbUp = stepUp = jumpOver = enterLadderBottom = enterLadderTop = exitLadderBottom = exitLadderTop = running = false;
                actionTime = 0;
            }
            actions = running || usingLadder;
        }

        protected void ReduceStamina(float value, bool accumulative)
        {
            currentStamina = Math.Max(0f, currentStamina - (accumulative ? value * Time.deltaTime : value));
        }

        protected void Rolling()
        {
            if (actions || !onGround || currentStamina <= rollStamina) return;
            isRolling = true;
            rollTime = rollDuration;
            animator.SetTrigger("Roll");
            ReduceStamina(rollStamina, false);
        }

        // The box moves with the character until it is dropped.
        protected void DragBox(GameObject box, vTriggerDragable trigger) { draggableBox = trigger; }
        protected void DropBox() { draggableBox = null; }

        // The nearest active object with an action tag within actionReach, not part of this character.
        protected GameObject CheckActionObject()
        {
            GameObject nearest = null;
            float best = actionReach;
            foreach (string t in actionTags)
                foreach (GameObject go in GameObject.FindGameObjectsWithTag(t))
                {
                    float d = Vector3.Distance(go.transform.position, transform.position);
                    if (d <= best && go.transform.root != transform.root)
                    {
                        best = d;
                        nearest = go;
                    }
                }
            return nearest;
        }

        protected virtual void RotateWithCamera() { }
    }

    public class vThirdPersonAnimator : vThirdPersonMotor
    {
        protected void UpdateAnimator() { animator.SetBool("Crouch", crouch); }

        // The HUD draws nothing here; it keeps the texts the controller shows.
        protected void UpdateHUD() { }
        protected void DebugMode() { }
    }
}
