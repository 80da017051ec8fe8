/*
 * Drives a top-down player character by turning keyboard, controller or mobile input into the
 * inherited motor fields, which the base motor and animator then act on. FixedUpdate advances the
 * motor, animator and HUD and resets the camera state. LateUpdate reads input, so the values it
 * writes are used by the following FixedUpdate. Each action has its own handler, gated by that
 * action's "use" flag in actionsController and by state flags such as actions, onGround and jump.
 * Trigger callbacks track nearby collectable weapons and ladder exits, and the pick-up and drop
 * handlers share isAxisInUse so that a held press fires only once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;


namespace Invector.CharacterController
{
    /// <summary>
    /// Almost all the state read and written here is inherited rather than declared in this class,
    /// including input, strafing, crouch, stamina, hud, tpCamera, meleeManager and the action
    /// flags.
    /// </summary>
    public class vTopDownController : vThirdPersonAnimator
    {
        /// <summary>
        /// ClickAndMove steers the character toward a cursor placed by a mouse raycast.
        /// DirectionalInput reads the movement axes directly.
        /// </summary>
        public enum GameplayInputStyle
        {
            ClickAndMove,
            DirectionalInput
        }
        private static vTopDownController _instance;

        /// <summary>
        /// Finds the scene instance on first access and caches it. If none exists it returns null
        /// and searches again on the next access.
        /// </summary>
        public static vTopDownController instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<vTopDownController>();
                }
                return _instance;
            }
        }

        [HeaderAttribute("--- Topdown Input Type ---")]
        public GameplayInputStyle gameplayInputStyle = GameplayInputStyle.DirectionalInput;
        /// <summary>
        /// Edge latch shared by PickUpMeleeWeaponInput and DropWeaponInput. It is set when an equip
        /// or drop fires and cleared only when the axis reads zero or the mobile button is
        /// released, so a held D-pad or button acts once per press.
        /// </summary>
        private bool isAxisInUse;
        /// <summary>
        /// Reused as the out target of the ClickAndMove cursor raycast.
        /// </summary>
        private RaycastHit hit;
        /// <summary>
        /// Created on demand from the "TopDownCursor" Resources prefab the first time ClickAndMove
        /// input runs.
        /// </summary>
        [HideInInspector]
        public TopDownCursor topDownCursor;

        public GameObject btnEquip;
        /// <summary>
        /// Looked up in Start. Mobile DirectionalInput reads its GameplayUI, so ControllerInput
        /// depends on Start having run.
        /// </summary>
        private UIManager UIM;
        public GameObject AttackBtn;
        /// <summary>
        /// Enemy and RefPos are used only by the mobile stealth takedown, which moves the player to
        /// RefPos and disables Enemy's components.
        /// </summary>
        public GameObject Enemy;
        public Transform RefPos;
        /// <summary>
        /// Optional. Mobile shooting turns the character to face it when it is assigned.
        /// </summary>
        public Transform ShootTarget;

        void Awake()
        {
        }

        void Start()
        {
            UIM = FindObjectOfType <UIManager>();
            // Init is inherited and runs after the UIManager lookup.
            Init();
        
        }

        void FixedUpdate()
        {
            // Order matters: the motor moves first, the animator then reads the resulting state,
            // and the HUD reflects both.
            UpdateMotor();          // updates the ThirdPersonMotor methods
            UpdateAnimator();       // updates the Animator Parameters
            UpdateHUD();
            // Forces the camera back to its "Default" state on every physics step.
            ControlCameraState();
        }

        void LateUpdate()
        {
            InputHandle();
            DebugMode();
        }

        /// <summary>
        /// Camera input and the quit key are always processed. While movement is locked or the
        /// character is ragdolled, none of the action handlers run and LockPlayer clears the input
        /// instead.
        /// </summary>
        void InputHandle()
        {
            CloseApp();
            CameraInput();          // update CameraInputs
            if (!lockMovement && !ragdolled)
            {
                ControllerInput();      // update ControllerInput
                // InteractInput runs before DropWeaponInput. A D-pad press that picks up a weapon
                // sets isAxisInUse, so the drop handler skips that same press.
                InteractInput();        // update InteractInput
                JumpInput();            // update JumpInput
                RollInput();            // update rollInput
                CrouchInput();          // update CrouchInput
                AttackInput();
                DefenseInput();
                SprintInput();
                StrafeInput();
                LockOnInput();
                StealthInput();
                ShootInput();
                // Reads the same D-Pad axis as weapon pick-up and shares its latch.
                DropWeaponInput("D-Pad Horizontal");
            }
            else
            {
                LockPlayer();
            }
        }

        void ControlCameraState()
        {
            tpCamera.ChangeState("Default", true);
        }

        /// <summary>
        /// Acts only while strafing, when no action is playing, movement is unlocked and no box is
        /// held. If the camera has a lock target, the yaw turns toward that target. Otherwise the
        /// yaw follows the camera, but only while there is move input, no attack is in progress,
        /// and the turn direction is allowed by canMoveLeft or canMoveRight.
        /// </summary>
        protected override void RotateWithCamera()                      // this method rotate character using the camera speed
        {
            if (strafing && !actions && !lockMovement && !draggableBox)
            {
                if (tpCamera != null && tpCamera.lockTarget)
                {
                    var lookPos = tpCamera.lockTarget.position - transform.position;
                    var rotation = Quaternion.LookRotation(lookPos);
                    var newEulerY = Quaternion.Euler(transform.eulerAngles.x, rotation.eulerAngles.y, transform.eulerAngles.z);
                    // Only the yaw changes; the x and z tilt are kept. With freeRotationSpeed 10
                    // and a 0.02 fixed step, each step covers 0.2 of the remaining angle.
                    transform.rotation = Quaternion.Slerp(transform.rotation, newEulerY, freeRotationSpeed * Time.fixedDeltaTime);
                }
                else if (input != Vector2.zero && !inAttack)
                {
                    // The difference is not wrapped into -180..180. For example, a camera yaw of
                    // 350 and a character yaw of 10 give +340, which takes the canMoveRight
                    // branch.
                    var diference = cameraTransform.eulerAngles.y - transform.eulerAngles.y;
                    var moveAngle = transform.eulerAngles.y;
                    // If the direction needed is not allowed, moveAngle keeps the current yaw and
                    // the Slerp below leaves the rotation unchanged.
                    if (diference < 0 && canMoveLeft)
                    {
                        moveAngle = cameraTransform.eulerAngles.y;
                    }
                    else if (diference > 0 && canMoveRight)
                    {
                        moveAngle = cameraTransform.eulerAngles.y;
                    }

                    Quaternion newrotation = Quaternion.Euler(transform.eulerAngles.x, moveAngle, transform.eulerAngles.z);
                    transform.rotation = Quaternion.Slerp(transform.rotation, newrotation, (draggableBox != null ? draggableBox.box.cameraSmoothRotation : freeRotationSpeed) * Time.fixedDeltaTime);
                }
            }
        }

        /// <summary>
        /// Writes the inherited input vector from either the cursor or the device axes, depending
        /// on gameplayInputStyle.
        /// </summary>
        protected void ControllerInput()
        {
            if (gameplayInputStyle == GameplayInputStyle.ClickAndMove)
            {
                if (topDownCursor == null)
                {
                    var cursorObj = Instantiate(Resources.Load("TopDownCursor"), transform.position, Quaternion.identity) as GameObject;
                    topDownCursor = cursorObj.GetComponent<TopDownCursor>();
                }

                // move direction to topdowncursor
                Vector3 moveDirection = (topDownCursor.transform.position - transform.position).normalized;

                // move cursor
                if (Input.GetMouseButton(0) && Physics.Raycast(tpCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit))
                {
                    topDownCursor.Enable();
                    topDownCursor.transform.position = hit.point;
                }

                //  verify distance between player and cursor
                if (!topDownCursor.Near(transform.position, 0.5f))
                {
                    // translate topdowncursor direction to player input
                    input = Vector2.Lerp(input, new Vector2(moveDirection.x, moveDirection.z), freeRotationSpeed * Time.deltaTime);
                }
                else
                {
                    topDownCursor.Disable();
                    // Decays faster than it builds up: 20 × 0.0167 removes about a third of the
                    // remaining input each frame at 60 fps.
                    input = Vector2.Lerp(input, Vector3.zero, 20f * Time.deltaTime);
                }
            }
            else if (gameplayInputStyle == GameplayInputStyle.DirectionalInput)
            {
                Vector2 inputDir = Vector2.zero;
                // Returning here leaves input as it was, so whatever value was last written stays
                // in effect.
                if (stopMove) return;
                if (inputType == vThirdPersonInput.InputType.Mobile)
                {
                    // Mobile movement counts only while the gameplay UI is active in the
                    // hierarchy. Otherwise the character receives zero input.
                    if (UIM.GameplayUI.activeInHierarchy)
                        inputDir = new Vector2(CFInput.GetAxis("Horizontal"), CFInput.GetAxis("Vertical"));
                    else
                        inputDir = Vector2.zero;

                }
                else if (inputType == vThirdPersonInput.InputType.KeyBoard)
                    inputDir = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
                else if (inputType == vThirdPersonInput.InputType.Controler)
                {
                    // Radial dead zone with rescaling. A magnitude of 0.25 maps to 0 and 1 maps to
                    // 1. For example, a stick at 0.625 gives (0.625 − 0.25) / 0.75 = 0.5 in the
                    // same direction.
                    float deadZone = 0.25f;
                    inputDir = new Vector2(Input.GetAxis("LeftAnalogHorizontal"), Input.GetAxis("LeftAnalogVertical"));
                    if (inputDir.magnitude < deadZone)
                        inputDir = Vector2.zero;
                    else
                        inputDir = inputDir.normalized * ((inputDir.magnitude - deadZone) / (1 - deadZone));
                }


                // While a box is being dragged, the stick direction is treated as world x/z and
                // converted into the character's local space, so pushing forward moves along the
                // character's facing.
                if (draggableBox != null)
                {

                    Vector3 dragDir = transform.InverseTransformDirection(new Vector3(inputDir.x, 0f, inputDir.y));
                    input = new Vector2(dragDir.x, dragDir.z);
                }
                else
                {
                    input = inputDir;
                }
            }

        }

        /// <summary>
        /// Passes the device's look axes to the camera. Only the keyboard/mouse branch also zooms,
        /// using the scroll wheel.
        /// </summary>
        protected void CameraInput()
        {
            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                tpCamera.RotateCamera(CrossPlatformInputManager.GetAxis("Mouse X"), CrossPlatformInputManager.GetAxis("Mouse Y"));
            }
            else if (inputType == vThirdPersonInput.InputType.KeyBoard)
            {
                tpCamera.RotateCamera(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
                tpCamera.Zoom(Input.GetAxis("Mouse ScrollWheel"));
            }
            else if (inputType == vThirdPersonInput.InputType.Controler)
            {
                tpCamera.RotateCamera(Input.GetAxis("RightAnalogHorizontal"), Input.GetAxis("RightAnalogVertical"));
            }

        }

        /// <summary>
        /// The sprint button toggles canSprint rather than needing to be held. A press counts only
        /// with stamina above 0 and input sqrMagnitude above 0.1, and the toggle itself also needs
        /// the character grounded and not crouching. On frames without a press, sprint turns off
        /// once stamina runs out, input drops below 0.1, or an action plays.
        /// </summary>
        protected void SprintInput()
        {
            if (!actionsController.Sprint.use) return;

            string triggerSprintAxisInput = actionsController.Sprint.input.ToString();

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButtonDown(triggerSprintAxisInput) && currentStamina > 0 && input.sqrMagnitude > 0.1f)
                {
                    // On mobile a qualifying press also turns off strafing, even when the toggle
                    // is then blocked by being airborne or crouched.
                    strafing = false;
                    if (onGround && !crouch) canSprint = !canSprint;
                }
                else if (currentStamina <= 0 || input.sqrMagnitude < 0.1f || actions) canSprint = false;
            }
            else
            {
                if (Input.GetButtonDown(triggerSprintAxisInput) && currentStamina > 0 && input.sqrMagnitude > 0.1f)
                {
                    if (onGround && !crouch) canSprint = !canSprint;
                }
                else if (currentStamina <= 0 || input.sqrMagnitude < 0.1f || actions) canSprint = false;
            }

            // While canSprint stays true, stamina is reduced on every call and the recovery delay
            // is reset, so regeneration waits until sprinting ends.
            if (canSprint)
            {
                recoveryDelay = actionsController.Sprint.recoveryDelay;
                ReduceStamina(actionsController.Sprint.staminaCost, true);
            }
        }

        /// <summary>
        /// While autoCrouch is set, crouch is forced true at the start of each call, so a toggle
        /// press only lasts until the next call.
        /// </summary>
        protected void CrouchInput()
        {
            if (!actionsController.Crouch.use) return;
            string triggerCrouchInput = actionsController.Crouch.input.ToString();

            if (autoCrouch)
            {
                crouch = true;
            }

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                // The mobile toggle ignores the actions flag, while the other devices require that
                // no action is playing.
                if (CrossPlatformInputManager.GetButtonDown(triggerCrouchInput) && onGround)
                {
                    crouch = !crouch;
                }
            }
            else
            {
                if (Input.GetButtonDown(triggerCrouchInput) && onGround && !actions)
                {
                    crouch = !crouch;
                }
            }
        }

        protected void JumpInput()
        {
            if (!actionsController.Jump.use) return;

            string triggerJumpInput = actionsController.Jump.input.ToString();

            // Strictly greater: with a cost of 30, a stamina of exactly 30 refuses the jump.
            bool staminaConditions = currentStamina > actionsController.Jump.staminaCost;


            // Checking both jump and isJumping ignores new presses from the moment of the press
            // through the whole jump.
            bool jumpConditions = !crouch && onGround && !actions && (staminaConditions) && !inAttack && !jump && !isJumping;

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButtonDown(triggerJumpInput) && jumpConditions)
                {
                    jump = true;
                    // Stamina is charged once, at the moment of the press, unlike sprint, which
                    // charges on every call.
                    ReduceStamina(actionsController.Jump.staminaCost, false);
                    recoveryDelay = actionsController.Jump.recoveryDelay;
                }
            }
            else if (Input.GetButtonDown(triggerJumpInput) && jumpConditions)
            {
                jump = true;
                ReduceStamina(actionsController.Jump.staminaCost, false);
                recoveryDelay = actionsController.Jump.recoveryDelay;
            }
        }

        /// <summary>
        /// Has no effect when locomotion is OnlyFree. Each press flips strafing and zeroes the
        /// "Direction" animator float so the old blend value does not carry over.
        /// </summary>
        protected void StrafeInput()
        {
            if (!actionsController.Strafe.use) return;
            string triggerStrafe = actionsController.Strafe.input.ToString();
            if (!locomotionType.Equals(vThirdPersonMotor.LocomotionType.OnlyFree))
            {
                if (inputType == vThirdPersonInput.InputType.Mobile)
                {
                    if (CrossPlatformInputManager.GetButtonDown(triggerStrafe) && !actions)
                    {
                        animator.SetFloat("Direction", 0f);
                        strafing = !strafing;
                    }
                }

                else
                {
                    if (Input.GetButtonDown(triggerStrafe) && !actions)
                    {
                        animator.SetFloat("Direction", 0f);
                        strafing = !strafing;
                    }
                }
            }
        }

        /// <summary>
        /// A roll is refused only while one is already in progress. Unlike most handlers here, it
        /// does not check the actions flag.
        /// </summary>
        protected void RollInput()
        {
            if (!actionsController.Roll.use) return;
            string triggerRollInput = actionsController.Roll.input.ToString();

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButtonDown(triggerRollInput) && !isRolling)
                    Rolling();
            }
            else if (Input.GetButtonDown(triggerRollInput) && !isRolling)
            {
                Rolling();
            }
        }

        /// <summary>
        /// Called from OnTriggerStay while inside ladder exit triggers. At the bottom, the exit
        /// fires on "B" or when moving down (speed ≤ −0.05) if not currently entering from the
        /// bottom. At the top, the exit fires automatically when moving up (speed ≥ 0.05).
        /// </summary>
        protected void ExitLadderInput(GameObject other)
        {
            if (other.gameObject.CompareTag("ExitLadderBottom") && usingLadder)
            {
                if (inputType == vThirdPersonInput.InputType.Mobile)
                {
                    if (CrossPlatformInputManager.GetButtonDown("B") || (speed <= -0.05f && !enterLadderBottom))
                        exitLadderBottom = true;
                }
                else if (Input.GetButtonDown("B") || (speed <= -0.05f && !enterLadderBottom))
                {
                    exitLadderBottom = true;
                }
            }

            if (other.gameObject.CompareTag("ExitLadderTop") && usingLadder && !enterLadderTop && speed >= 0.05f)
                exitLadderTop = true;
        }

        /// <summary>
        /// Each frame the nearest action object from CheckActionObject is checked. Its tag picks
        /// which inherited flag ActionInput may set through ref, and only the first matching tag is
        /// handled. When there is no object, all HUD prompts and the equip button are hidden.
        /// </summary>
        protected void InteractInput()
        {
            if (!actionsController.Interact.use) return;

            string triggerActionInput = actionsController.Interact.input.ToString();

            string triggerDragBoxInput = actionsController.DragBox.input.ToString();

            // get action object
            GameObject actionObject = CheckActionObject();

            if (actionObject != null)
            {
                try
                {
                    if (actionObject.CompareTag("ClimbUp"))
                    {
                        // A ClimbUp trigger can also carry a draggable component, so box dragging
                        // is checked on the same object.
                        ActionInput(actionObject, ref climbUp, triggerActionInput);
                        CheckForDraggableObject(actionObject, triggerDragBoxInput);
                    }

                    else if (actionObject.CompareTag("StepUp"))
                        ActionInput(actionObject, ref stepUp, triggerActionInput);

                    else if (actionObject.CompareTag("JumpOver"))
                        ActionInput(actionObject, ref jumpOver, triggerActionInput);

                    else if (actionObject.CompareTag("EnterLadderBottom") && !jump)
                        ActionInput(actionObject, ref enterLadderBottom, triggerActionInput);

                    else if (actionObject.CompareTag("EnterLadderTop") && !jump)
                        ActionInput(actionObject, ref enterLadderTop, triggerActionInput);

                    else if (actionObject.CompareTag("AutoCrouch"))
                    {
                        // Only sets the flag; CrouchInput then forces crouch from it.
                        autoCrouch = true;
                    }
                    else if (actionObject.CompareTag("Weapon"))
                    {
                        // Weapon pick-up is driven by the D-Pad axis or the mobile equip buttons,
                        // not the Interact binding.
                        PickUpMeleeWeaponInput(actionObject, "D-Pad Horizontal");
                        if (btnEquip && !btnEquip.activeSelf)
                        {
                            btnEquip.SetActive(true);
                        }
                    }
                }
                catch (UnityException e)
                {
                    Debug.LogWarning(e.Message);
                }
            }
            else
            {
                // reset the trigger info when actionObject is null
                if (hud != null)
                {
                    if (hud.showInteractiveText)
                        hud.HideActionText();
                    if (hud.showEquipText)
                        hud.HideEquipText();
                    if (hud.showDragBoxText)
                        hud.HideDragBoxText();
                }

            }
            if (actionObject == null && btnEquip)
            {
                btnEquip.SetActive(false);
            }
        }

        /// <summary>
        /// Shows a prompt for manual triggers and then fires on a button press. If the trigger
        /// cannot be used, or a box is being held, it shows a "Can't" message and returns without
        /// acting. Auto actions fire without any press as soon as no other action is playing.
        /// </summary>
        void ActionInput(GameObject hitObject, ref bool action, string _input)
        {
            vTriggerAction triggerAction = hitObject.transform.GetComponent<vTriggerAction>();
            if (!triggerAction)
            {
                Debug.LogWarning("Missing TriggerAction Component on " + hitObject.transform.name + "Object");
                return;
            }

            if (triggerAction.CanUse() && !draggableBox)
            {
                if (hud != null)
                    if (!triggerAction.autoAction)      // show interact text if it is a manual action
                        hud.ShowActionText(triggerAction.message, true);
            }
            else
            {
                if (hud != null)
                    if (!triggerAction.autoAction)      // show interact text if it is a manual action
                        hud.ShowActionText("Can't " + triggerAction.message, false);
                return;
            }

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if ((CrossPlatformInputManager.GetButtonDown(_input) && !actions) || (triggerAction.autoAction && !actions))
                {
                    DoAction(triggerAction, hitObject, ref action);
                }
            }
            else
            {
                if ((Input.GetButtonDown(_input) && !actions) || (triggerAction.autoAction && !actions))
                    DoAction(triggerAction, hitObject, ref action);
            }
        }

        /// <summary>
        /// Sets the caller's flag through ref, for example climbUp. It aligns the character with
        /// the trigger object's rotation so the animation starts facing it, and hands the trigger's
        /// target over as matchTarget.
        /// </summary>
        void DoAction(vTriggerAction triggerAction, GameObject hitObject, ref bool action)
        {
            action = true;      // activate action behaviour
            // hide Action text 
            if (hud != null) hud.HideActionText();

            matchTarget = triggerAction.target;                 // send the matchtarget position to MatchTarget method
            transform.rotation = hitObject.transform.rotation;
            // Fires the "ResetState" trigger on the animator after the flag and the alignment are
            // set.
            animator.SetTrigger("ResetState");
        }

        /// <summary>
        /// One button toggles dragging: it grabs the box when nothing is held and drops it when one
        /// is. Both require that no action is playing.
        /// </summary>
        void DragBoxInput(GameObject hitObject, vTriggerDragable triggerDraggable, string _input)
        {
            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButtonDown(_input) && !actions && draggableBox == null)
                {
                    DragBox(hitObject, triggerDraggable);
                }
                else if (CrossPlatformInputManager.GetButtonDown(_input) && !actions && draggableBox != null)
                {
                    DropBox();
                }
            }
            else
            {
                if (Input.GetButtonDown(_input) && !actions && draggableBox == null)
                    DragBox(hitObject, triggerDraggable);
                else if (Input.GetButtonDown(_input) && !actions && draggableBox != null)
                    DropBox();
            }
        }

        /// <summary>
        /// Returns quietly if the object has no vTriggerDragable. The vTriggerAction on the same
        /// object decides whether dragging is allowed; if it is not, a "Can't" message is shown and
        /// no drag input is read.
        /// </summary>
        void CheckForDraggableObject(GameObject hitObject, string _input)
        {
            vTriggerDragable triggerDraggable = hitObject.GetComponent<vTriggerDragable>();
            vTriggerAction draggableAction = hitObject.transform.GetComponent<vTriggerAction>();
            if (triggerDraggable == null)
                return;
            if (draggableAction.CanUse())
            {
                if (hud != null)
                    hud.ShowDragBoxText(triggerDraggable.message, true);
            }
            else
            {
                if (hud != null)
                    hud.ShowDragBoxText("Can't " + triggerDraggable.message, false);
                return;
            }
            DragBoxInput(hitObject, triggerDraggable, _input);
        }

        /// <summary>
        /// Toggles lockIntoTarget and notifies the camera by message. DontRequireReceiver avoids an
        /// error when no handler exists. SwitchTargets runs afterward even under OnlyFree or
        /// without a press.
        /// </summary>
        protected void LockOnInput()
        {
            if (!actionsController.LockOn.use) return;
            string lockTriggerInput = actionsController.LockOn.input.ToString();
            if (!locomotionType.Equals(vThirdPersonMotor.LocomotionType.OnlyFree))
            {
                if (inputType == vThirdPersonInput.InputType.Mobile)
                {
                    if (CrossPlatformInputManager.GetButtonDown(lockTriggerInput) && !actions)
                    {
                        lockIntoTarget = !lockIntoTarget;
                        tpCamera.gameObject.SendMessage("UpdateLockOn", lockIntoTarget, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    if (Input.GetButtonDown(lockTriggerInput) && !actions)
                    {
                        lockIntoTarget = !lockIntoTarget;
                        tpCamera.gameObject.SendMessage("UpdateLockOn", lockIntoTarget, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            SwitchTargets();
        }

        /// <summary>
        /// Acts only while the camera has a lock target, and mobile has no switching. The keyboard
        /// uses GetKey, so a ChangeTarget message is sent on every frame X or Z is held.
        /// </summary>
        protected void SwitchTargets()
        {
            if (tpCamera.lockTarget)
            {
                if (inputType == vThirdPersonInput.InputType.KeyBoard)
                {
                    if (Input.GetKey(KeyCode.X))
                        tpCamera.gameObject.SendMessage("ChangeTarget", 1, SendMessageOptions.DontRequireReceiver);
                    else if (Input.GetKey(KeyCode.Z))
                        tpCamera.gameObject.SendMessage("ChangeTarget", -1, SendMessageOptions.DontRequireReceiver);
                }
                else if (inputType == vThirdPersonInput.InputType.Controler)
                {
                    // Raw axis value, so only a full ±1 deflection switches targets. A partial
                    // tilt such as 0.8 sends nothing.
                    var axisX = Input.GetAxisRaw("RightAnalogHorizontal");

                    if (axisX == 1)
                        tpCamera.gameObject.SendMessage("ChangeTarget", 1, SendMessageOptions.DontRequireReceiver);
                    else if (axisX == -1)
                        tpCamera.gameObject.SendMessage("ChangeTarget", -1, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Uses the Attack "use" flag and the same right-arm stamina condition as AttackInput, but
        /// with the stealth binding. A current right-arm attack must exist, and stamina must be
        /// strictly greater than its cost.
        /// </summary>
        protected void StealthInput()
        {
            if (!actionsController.Attack.use) return;

            if (meleeManager == null) return;

            string triggerAttackInput = actionsController.stealth.input.ToString();

            bool MeleeAttackConditions = (!actions || roll) &&
                                         onGround &&
                                         (meleeManager.CurrentMeleeAttack(HitboxFrom.RightArm) && currentStamina > meleeManager.CurrentMeleeAttack(HitboxFrom.RightArm).staminaCost) &&
                                         !isJumping &&
                                         (!jump);     // can't attack when 're already attacking or using secundary action 

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButtonDown(triggerAttackInput) && MeleeAttackConditions)
                {
                    animator.SetTrigger("StealthAttack");
                    // Mobile takedown: the player snaps to the RefPos pose, and Enemy is turned to
                    // face the player and then rotated 180° to face away. Enemy's collider, AI and
                    // NavMeshAgent are disabled and it is marked dead. RefPos's collider and the
                    // "Canvas" child of its parent are switched off, then Enemy plays its
                    // reaction. Enemy, RefPos and AttackBtn must be assigned.
                    gameObject.transform.position = RefPos.position;
                    gameObject.transform.rotation = RefPos.rotation;
                    Enemy.GetComponent<Collider>().enabled = false;
                    Enemy.transform.LookAt(gameObject.transform);
                    Enemy.transform.Rotate(0, 180, 0);
                    Enemy.GetComponent<EnemyAiScript>().enabled = false;
                    Enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    Enemy.GetComponent<HealthScript>().isDead = true;
                    RefPos.transform.parent.transform.FindChild("Canvas").gameObject.SetActive(false);
                    RefPos.GetComponent<Collider>().enabled = false;
                    Enemy.GetComponent<Animator>().SetTrigger("GetStealthAttack");
                    AttackBtn.SetActive(false);
                }   
            }
            else
            {
                if (Input.GetButtonDown(triggerAttackInput) && MeleeAttackConditions)
                {
                    // The non-mobile branch only plays the animation, without moving the player or
                    // changing the enemy.
                    animator.SetTrigger("StealthAttack");

                }
            }
        }
        /// <summary>
        /// Uses the same melee attack conditions as AttackInput, with the shoot binding.
        /// </summary>
        protected void ShootInput()
        {
            if (!actionsController.Attack.use) return;

            if (meleeManager == null) return;

            string triggerAttackInput = actionsController.shoot.input.ToString();

            bool MeleeAttackConditions = (!actions || roll) &&
                                         onGround &&
                                         (meleeManager.CurrentMeleeAttack(HitboxFrom.RightArm) && currentStamina > meleeManager.CurrentMeleeAttack(HitboxFrom.RightArm).staminaCost) &&
                                         !isJumping &&
                                         (!jump);     // can't attack when 're already attacking or using secundary action 

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButtonDown(triggerAttackInput) && MeleeAttackConditions)
                {
                    if(ShootTarget)
                    {
                        // LookAt turns the whole transform, so a target at a different height also
                        // tilts the character.
                        gameObject.transform.LookAt(ShootTarget);
                    }
                    animator.SetTrigger("ShootAttack");

                }
            }
            else
            {
                if (Input.GetButtonDown(triggerAttackInput) && MeleeAttackConditions)
                {
                    animator.SetTrigger("ShootAttack");

                }
            }
        }
        /// <summary>
        /// Only fires the animator trigger. The `!actions || roll` condition lets an attack start
        /// during a roll.
        /// </summary>
        protected void AttackInput()
        {
            if (!actionsController.Attack.use) return;

            if (meleeManager == null) return;

            string triggerAttackInput = actionsController.Attack.input.ToString();

            bool MeleeAttackConditions = (!actions || roll) &&
                                         onGround &&
                                         (meleeManager.CurrentMeleeAttack(HitboxFrom.RightArm) && currentStamina > meleeManager.CurrentMeleeAttack(HitboxFrom.RightArm).staminaCost) &&
                                         !isJumping &&
                                         (!jump);     // can't attack when 're already attacking or using secundary action 

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButtonDown(triggerAttackInput) && MeleeAttackConditions)
                {
                    animator.SetTrigger("MeleeAttack");

                }
            }
            else
            {
                if (Input.GetButtonDown(triggerAttackInput) && MeleeAttackConditions)
                {
                    animator.SetTrigger("MeleeAttack");

                }
            }
        }

        /// <summary>
        /// Blocking is recomputed on every call from a held button (GetButton), so it ends as soon
        /// as the button is released or a condition fails. Blocking is allowed during a roll, hit
        /// recoil or quick turn, but not while attacking, and needs a current defense weapon.
        /// </summary>
        protected void DefenseInput()
        {
            if (!actionsController.Defense.use) return;

            if (meleeManager == null) return;

            string triggerDefenseInput = actionsController.Defense.input.ToString();

            bool defenseConditions = (!actions || roll || hitRecoil || quickTurn) &&
                                     onGround &&
                                     (meleeManager.CurrentMeleeDefense()) &&
                                     (!inAttack);

            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if (CrossPlatformInputManager.GetButton(triggerDefenseInput) && defenseConditions) { blocking = true; }
                else { blocking = false; }
            }
            else
            {
                if (Input.GetButton(triggerDefenseInput) && defenseConditions) { blocking = true; }
                else { blocking = false; }
            }
        }

        /// <summary>
        /// On mobile, separate buttons equip the weapon to the left hand (−1) or the right hand
        /// (1). On other devices, the D-Pad axis at exactly +1 equips right and −1 equips left, and
        /// the axis must return to 0 before the next equip.
        /// </summary>
        void PickUpMeleeWeaponInput(GameObject collectableItem, string _input)
        {
            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if ((CrossPlatformInputManager.GetButtonDown("EquipLeftMobile")) && !actions)
                {
                    if (!isAxisInUse)
                    {
                        EquipMeleeWeapon(collectableItem, -1);
                        isAxisInUse = true;
                    }
                }
                else if (CrossPlatformInputManager.GetButtonUp("EquipLeftMobile"))
                {
                    isAxisInUse = false;
                }
                if ((CrossPlatformInputManager.GetButtonDown("EquipRightMobile")) && !actions)
                {
                    if (!isAxisInUse)
                    {
                        EquipMeleeWeapon(collectableItem, 1);
                        isAxisInUse = true;
                    }
                }
                else if (CrossPlatformInputManager.GetButtonUp("EquipRightMobile"))
                {
                    isAxisInUse = false;
                }
            }
            else
            {
                if (Input.GetAxisRaw(_input) == 1 && !actions)
                {
                    if (!isAxisInUse)
                    {
                        EquipMeleeWeapon(collectableItem, 1);
                        isAxisInUse = true;
                    }
                }
                else if (Input.GetAxisRaw(_input) == -1 && !actions)
                {
                    if (!isAxisInUse)
                    {
                        EquipMeleeWeapon(collectableItem, -1);
                        isAxisInUse = true;
                    }
                }
                // The latch clears only at exactly zero, so an axis resting at a partial value
                // blocks further equips.
                if (Input.GetAxisRaw(_input) == 0)
                {
                    isAxisInUse = false;
                }


            }
        }

        /// <summary>
        /// side 1 is the right hand and −1 the left. If the weapon suits that side, it is set as
        /// that hand's weapon. Otherwise any weapon already held in that hand is dropped. The throw
        /// button is enabled and currentCollectable is cleared whether or not the equip succeeds.
        /// </summary>
        void EquipMeleeWeapon(GameObject collectableItem, int side)
        {
            print("equipped");
            vCollectableMelee collectable = collectableItem.GetComponent<vCollectableMelee>();
            vMeleeWeapon weapon = collectable.GetComponentInChildren<vMeleeWeapon>();
            if (collectable.btnThrow)
            {
                collectable.btnThrow.SetActive(true);
            }
            // equip right weapon
            if (meleeManager != null)
            {
                print("han");
                // Example: a Defense-only weapon on side 1 fails the check, so the right-hand
                // weapon is dropped if one is held.
                if (side == 1 && CheckEquipConditions(1, weapon))
                    meleeManager.SetRightWeaponHandler(collectable);
                else if (side == 1 && meleeManager.currentMeleeWeaponRA != null)
                    meleeManager.DropRightWeapon();
                else if (side == -1 && CheckEquipConditions(-1, weapon))
                    meleeManager.SetLeftWeaponHandler(collectable);
                else if (side == -1 && meleeManager.currentMeleeWeaponLA != null)
                    meleeManager.DropLeftWeapon();
            }

            if (hud != null)
                hud.HideEquipText();

            currentCollectable = null;
        }

        /// <summary>
        /// The right hand accepts Attack weapons, and All weapons marked BothHand or RightHand;
        /// two-handed weapons are allowed there. Any side value other than 1 or −1 returns false.
        /// </summary>
        bool CheckEquipConditions(int side, vMeleeWeapon weapon)
        {

            if (side == 1)
            {
                if (weapon.meleeType == vMeleeWeapon.MeleeType.All)
                    if (weapon.handEquip == vMeleeWeapon.HandEquip.BothHand || weapon.handEquip == vMeleeWeapon.HandEquip.RightHand)
                        return true;
                if (weapon.meleeType == vMeleeWeapon.MeleeType.Attack)
                    return true;

            }
            else if (side == -1)
            {
                // Two-handed weapons are never equipped on the left. Defense weapons are accepted
                // there, and All weapons marked BothHand or LeftHand.
                if (weapon.useTwoHand) return false;
                if (weapon.meleeType == vMeleeWeapon.MeleeType.All)
                    if (weapon.handEquip == vMeleeWeapon.HandEquip.BothHand || weapon.handEquip == vMeleeWeapon.HandEquip.LeftHand)
                        return true;
                if (weapon.meleeType == vMeleeWeapon.MeleeType.Defense)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs on every unlocked frame. A left drop happens only while a defense weapon is held,
        /// while a right drop is always requested. The keyboard branch tests ≥ 1 and ≤ −1, where
        /// pick-up tests for exactly ±1.
        /// </summary>
        void DropWeaponInput(string _input)
        {
            if (inputType == vThirdPersonInput.InputType.Mobile)
            {
                if ((CrossPlatformInputManager.GetButtonDown("EquipLeftMobile")) && !actions)
                {
                    if (!isAxisInUse)
                    {
                        if (meleeManager != null)
                            if (meleeManager.CurrentMeleeDefense())
                                meleeManager.DropLeftWeapon();
                        isAxisInUse = true;
                    }
                }
                else if (CrossPlatformInputManager.GetButtonUp("EquipLeftMobile"))
                {
                    isAxisInUse = false;
                }

                if ((CrossPlatformInputManager.GetButtonDown("EquipRightMobile")) && !actions)
                {
                    if (!isAxisInUse)
                    {
                        if (meleeManager != null)
                            meleeManager.DropRightWeapon();
                        isAxisInUse = true;
                    }
                }
                else if (CrossPlatformInputManager.GetButtonUp("EquipRightMobile"))
                {
                    isAxisInUse = false;
                }
            }
            else
            {
                if (Input.GetAxisRaw(_input) >= 1)
                {
                    if (!isAxisInUse)
                    {
                        if (meleeManager != null)
                            meleeManager.DropRightWeapon();
                        isAxisInUse = true;
                    }
                }
                else if (Input.GetAxisRaw(_input) <= -1)
                {
                    if (!isAxisInUse)
                    {
                        if (meleeManager != null)
                            if (meleeManager.CurrentMeleeDefense())
                                meleeManager.DropLeftWeapon();
                        isAxisInUse = true;
                    }
                }
                if (Input.GetAxisRaw(_input) == 0)
                {
                    isAxisInUse = false;
                }
            }
        }

        /// <summary>
        /// Records the collectable as currentCollectable and shows an equip prompt with its stats.
        /// The type must match vMeleeWeapon exactly, so subclasses get no prompt. For example,
        /// message "Sword" with damage 15 gives "Sword (15 ATK)". The last argument is 1 for
        /// two-handed weapons and the handEquip value otherwise.
        /// </summary>
        void CheckForCollectableWeapon(GameObject other)
        {
            if (other.gameObject.CompareTag("Weapon"))
            {
                vCollectableMelee collectableMelee = other.gameObject.GetComponent<vCollectableMelee>();
                if (collectableMelee != null)
                {
                    currentCollectable = collectableMelee.gameObject;
                    if (collectableMelee._meleeWeapon.GetType().Equals(typeof(vMeleeWeapon)))
                    {
                        var collectableMeleeWeapon = collectableMelee.gameObject.GetComponent<vMeleeWeapon>();
                        if (collectableMeleeWeapon == null)
                            collectableMeleeWeapon = collectableMelee.gameObject.GetComponentInChildren<vMeleeWeapon>();

                        if (hud != null && collectableMeleeWeapon.meleeType == vMeleeWeapon.MeleeType.Attack)
                            hud.ShowEquipText(collectableMelee.message + " (" + collectableMeleeWeapon.damage.value + " ATK)", collectableMeleeWeapon.meleeType, collectableMeleeWeapon.useTwoHand ? 1 : (int)collectableMeleeWeapon.handEquip);
                        else if (hud != null && collectableMeleeWeapon.meleeType == vMeleeWeapon.MeleeType.Defense)
                            hud.ShowEquipText(collectableMelee.message + " (" + collectableMeleeWeapon.defenseRate + " DEF)", collectableMeleeWeapon.meleeType, (int)collectableMeleeWeapon.handEquip);
                        else if (hud != null && collectableMeleeWeapon.meleeType == vMeleeWeapon.MeleeType.All)
                            hud.ShowEquipText(collectableMelee.message + " (" + collectableMeleeWeapon.damage.value + " ATK) (" + collectableMeleeWeapon.defenseRate + " DEF)", collectableMeleeWeapon.meleeType, collectableMeleeWeapon.useTwoHand ? 1 : (int)collectableMeleeWeapon.handEquip);
                    }
                }
            }
        }
        /// <summary>
        /// Called on each physics step for every overlapping trigger. UnityException is logged
        /// rather than thrown.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            try
            {
                CheckForCollectableWeapon(other.gameObject);
                ExitLadderInput(other.gameObject);
            }
            catch (UnityException e)
            {
                Debug.LogWarning(e.Message);
            }
        }
        /// <summary>
        /// Leaving any weapon collectable clears currentCollectable, even if a different
        /// collectable was the one stored.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            if (other.gameObject.CompareTag("Weapon"))
            {
                vCollectableMelee collectableMelee = other.gameObject.GetComponent<vCollectableMelee>();
                if (collectableMelee != null)
                {
                    currentCollectable = null;
                }
            }
        }

        /// <summary>
        /// Called on every locked frame. It zeroes input, speed and sprint but does not cancel an
        /// action already playing.
        /// </summary>
        void LockPlayer()
        {
            input = Vector2.zero;
            speed = 0;
            canSprint = false;
            if (hud != null)
                hud.HideActionText();
        }

        /// <summary>
        /// When the cursor is hidden, the first Escape press only shows it; a press with the cursor
        /// already visible quits. Application.Quit has no effect inside the editor.
        /// </summary>
        void CloseApp()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Cursor.visible == false)
                {
                    Cursor.visible = true;
                    return;
                }

                Application.Quit();
            }
        }
    }
}
