/*
 * Exercises the top-down character controller and its third-person camera on level 1. Each test
 * sets axes, buttons, keys and the mouse on the simulated input, steps frames, and then reads the
 * controller's public state, animator flags, HUD texts and stamina. The constructor opens the
 * level and caches the controller and camera. Press holds a button for one frame and releases it
 * on the next, so every Press gives exactly one down edge and one up edge. Near places a tagged
 * component half a unit along x from the origin, which the tests treat as within range of the
 * player. Moving it to x 9 takes it out of range.
 */
using Invector;
using Invector.CharacterController;
using UnityEngine;
using Xunit;

// The player of the example's level scene, driven through the input device.
public class PlayerTests : EngineTest
{
    vTopDownController ctl;
    vThirdPersonCamera cam;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly opened level
    /// 1.
    /// </summary>
    public PlayerTests()
    {
        Level(1);
        ctl = player.GetComponent<vTopDownController>();
        cam = Object.FindObjectOfType<vThirdPersonCamera>();
    }

    /// <summary>
    /// Handlers that act on the down edge run once per Press, and the next Press starts from a
    /// released button.
    /// </summary>
    static void Press(string button)
    {
        Input.SetButton(button, true);
        Engine.Frame();
        Input.SetButton(button, false);
        Engine.Frame();
    }

    /// <summary>
    /// x defaults to 0.5. Callers pass another value to place the object elsewhere, such as at the
    /// player's own x or at -5.
    /// </summary>
    static T Near<T>(string tag, float x = 0.5f) where T : Component, new()
    {
        T c = Add<T>(tag);
        c.tag = tag;
        c.transform.position = new Vector3(x, 0, 0);
        return c;
    }

    [Fact]
    public void MoveByKeyboardTouchStickAndWhileDragging()
    {
        // In keyboard mode, a full Horizontal axis gives input (1, 0).
        Input.SetAxis("Horizontal", 1);
        Engine.Frame();
        Assert.Equal(new Vector2(1, 0), ctl.input);
        // In Mobile mode, input stays zero until the gameplay UI is active, and then the same axis
        // gets through.
        ctl.inputType = vThirdPersonInput.InputType.Mobile;
        Engine.Frame();
        Assert.Equal(Vector2.zero, ctl.input);
        Object.FindObjectOfType<UIManager>().GameplayUI.SetActive(true);
        Engine.Frame();
        Assert.Equal(new Vector2(1, 0), ctl.input);

        ctl.inputType = vThirdPersonInput.InputType.Controler;
        // In controller mode, 0.625 on the stick yields magnitude 0.5 while 0.2 yields zero, so
        // small deflections are dropped and larger ones are rescaled.
        Input.SetAxis("LeftAnalogHorizontal", 0.625f);
        Engine.Frame();
        Assert.Equal(0.5f, ctl.input.magnitude, 4);
        Input.SetAxis("LeftAnalogHorizontal", 0.2f);
        Engine.Frame();
        Assert.Equal(Vector2.zero, ctl.input);

        ctl.inputType = vThirdPersonInput.InputType.KeyBoard;
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 1);
        // While dragging a box with the player turned to 90 degrees about y, Vertical 1 becomes
        // input (-1, 0). One frame later the box sits 0.08 along z.
        ctl.draggableBox = Add<vTriggerDragable>("Box");
        ctl.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Frame();
        Assert.True(new Vector2(-1, 0) == ctl.input);
        Engine.Frame();
        Assert.True(new Vector3(0, 0, 0.08f) == ctl.draggableBox.transform.position);
    }

    [Fact]
    public void ClickAndMoveHeadsForTheClickAndStopsNearIt()
    {
        ctl.gameplayInputStyle = vTopDownController.GameplayInputStyle.ClickAndMove;
        // Clicking at mouse position (3, 4) is expected to put the cursor at world (3, 0, 4). The
        // player then walks there, stops within 0.6 units and hides the cursor.
        Input.mousePosition = new Vector3(3, 4, 0);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Assert.Equal(new Vector3(3, 0, 4), ctl.topDownCursor.transform.position);
        Engine.Run(4f);
        Assert.InRange(Vector3.Distance(ctl.transform.position, new Vector3(3, 0, 4)), 0, 0.6f);
        Assert.False(ctl.topDownCursor.gameObject.activeSelf);
    }

    [Fact]
    public void CameraFollowsInputAndTurnsAStrafingPlayer()
    {
        // Starting in Aim, one frame of mouse and scroll input is expected to leave the camera in
        // Default at distance 3.
        cam.ChangeState("Aim", true);
        Input.SetAxis("Mouse X", 90);
        Input.SetAxis("Mouse ScrollWheel", 2);
        Engine.Frame();
        Input.SetAxis("Mouse X", 0);
        Assert.Equal(3, cam.distance);
        Assert.Equal("Default", cam.currentStateName);
        // Strafing with forward input turns the player to the camera's yaw of 90 degrees.
        ctl.strafing = true;
        Input.SetAxis("Vertical", 1);
        Engine.Run(1f);
        Assert.Equal(90, ctl.transform.eulerAngles.y, 0);
        // With canMoveLeft false, turning the camera 45 degrees left leaves the player at 90
        // degrees.
        ctl.canMoveLeft = false;
        cam.RotateCamera(-45, 0);
        Engine.Run(1f);
        Assert.Equal(90, ctl.transform.eulerAngles.y, 0);
        Input.SetAxis("Vertical", 0);
        // A lock target at x -5, with the player at the origin, turns the player to face it at
        // about 270 degrees.
        ctl.transform.position = Vector3.zero;
        cam.lockTarget = Near<Transform>("Target", -5).transform;
        Engine.Run(1f);
        Assert.InRange(ctl.transform.eulerAngles.y, 269f, 271f);
    }

    [Fact]
    public void SprintCrouchJumpRollAndStrafe()
    {
        Input.SetAxis("Horizontal", 1);
        Press("Sprint");
        Assert.True(ctl.canSprint);
        Assert.True(ctl.currentStamina < ctl.maxStamina);
        Press("Crouch");
        Assert.True(player.GetComponent<Animator>().GetBool("Crouch"));
        Press("Crouch");
        // An AutoCrouch zone at the player's x forces crouch within one frame, even though Crouch
        // was just pressed off. Once the zone moves away, Crouch can turn it off.
        Collider zone = Near<Collider>("AutoCrouch", ctl.transform.position.x);
        Engine.Frame();
        Assert.True(ctl.crouch);
        zone.transform.position = new Vector3(9, 0, 0);
        Press("Crouch");
        Assert.False(ctl.crouch);
        Input.SetAxis("Horizontal", 0);
        // A jump with 30 stamina leaves 30, while 31 drops to 1. So a jump costs 30 and needs more
        // than 30 stamina to fire.
        ctl.currentStamina = 30;
        Press("Jump");
        Assert.Equal(30, ctl.currentStamina, 0);
        ctl.currentStamina = 31;
        Input.SetButton("Jump", true);
        Engine.Run(0.2f);
        Assert.Equal(1, ctl.currentStamina, 0);
        // A roll from 100 stamina leaves 75, a cost of 25.
        ctl.currentStamina = 100;
        Press("Roll");
        Assert.True(ctl.isRolling);
        Assert.Equal(75, ctl.currentStamina, 0);
        Press("Strafe");
        Assert.True(ctl.strafing);
        // After switching to OnlyFree, another Strafe press leaves strafing true instead of
        // toggling it off.
        ctl.locomotionType = vThirdPersonMotor.LocomotionType.OnlyFree;
        Press("Strafe");
        Assert.True(ctl.strafing);
    }

    [Fact]
    public void ActionTriggersPromptAndStartTheAction()
    {
        // A disabled trigger prompts with "Can't" before its message, and Interact then starts no
        // climb.
        vTriggerAction climb = Near<vTriggerAction>("ClimbUp");
        climb.message = "Climb";
        climb.enabled = false;
        Engine.Frame();
        Assert.Equal("Can't Climb", ctl.hud.actionText);
        Press("Interact");
        Assert.False(ctl.climbUp);
        climb.enabled = true;
        climb.transform.rotation = Quaternion.Euler(0, 30, 0);
        // The same object also carries a drag trigger. DragBox grabs it and a second DragBox
        // releases it before Interact runs the climb.
        vTriggerDragable box = climb.gameObject.AddComponent<vTriggerDragable>();
        Press("DragBox");
        Assert.Same(box, ctl.draggableBox);
        Press("DragBox");
        Assert.Null(ctl.draggableBox);
        Press("Interact");
        Assert.True(ctl.climbUp && ctl.actions);
        // Starting the action turns the player to the trigger's 30-degree yaw.
        Assert.Equal(30, ctl.transform.eulerAngles.y, 1);
        Assert.True(player.GetComponent<Animator>().GetBool("ResetState"));
        // Moving the trigger out of range and waiting a second clears the prompt and ends the
        // action.
        climb.transform.position = new Vector3(9, 0, 0);
        Engine.Run(1f);
        Assert.False(ctl.hud.showInteractiveText);
        Assert.False(ctl.climbUp || ctl.actions);

        // Retagged as a ladder bottom at the player's position, the trigger lets Interact enter
        // the ladder.
        climb.tag = "EnterLadderBottom";
        climb.transform.position = ctl.transform.position;
        Press("Interact");
        Engine.Run(1f);
        Assert.True(ctl.usingLadder && ctl.actions);
        Input.SetAxis("Vertical", 1);
        Engine.Run(0.04f);
        Assert.True(climb.transform.position == ctl.transform.position);
        // OnTriggerStay is sent by hand with an ExitLadderTop collider instead of waiting for
        // physics contact. Within 1.1 seconds both ladder flags clear.
        ctl.SendMessage("OnTriggerStay", Near<Collider>("ExitLadderTop"));
        Engine.Run(1.1f);
        Assert.False(ctl.usingLadder || ctl.exitLadderTop);
    }

    [Fact]
    public void WeaponPromptAndEquipOncePerPress()
    {
        // The prompt joins the message with the weapon's damage, so "Sword" and 10 give "Sword (10
        // ATK)".
        vCollectableMelee sword = Near<vCollectableMelee>("Weapon");
        sword.message = "Sword";
        sword._meleeWeapon = sword.gameObject.AddComponent<vMeleeWeapon>();
        sword._meleeWeapon.damage.value = 10;
        ctl.btnEquip = Obj("Equip");
        // The ?? adds a collider only when the object has none. The trigger message is sent
        // directly.
        ctl.SendMessage("OnTriggerStay", sword.GetComponent<Collider>() ?? sword.gameObject.AddComponent<Collider>());
        Assert.Equal("Sword (10 ATK)", ctl.hud.equipText);
        // D-Pad right is held for 0.1 s yet logs a single equip, so equipping acts once per push
        // rather than once per frame.
        Input.SetAxis("D-Pad Horizontal", 1);
        Engine.Run(0.1f);
        Assert.Equal(1, Logged("equipped"));
        Assert.Same(sword._meleeWeapon, ctl.meleeManager.currentMeleeWeaponRA);
        Assert.True(ctl.btnEquip.activeSelf);
        // Set up as a left-hand weapon of type All, it needs the axis released for a frame and
        // then pushed left to go into the left-arm slot.
        sword._meleeWeapon.meleeType = vMeleeWeapon.MeleeType.All;
        sword._meleeWeapon.handEquip = vMeleeWeapon.HandEquip.LeftHand;
        ctl.SendMessage("OnTriggerStay", sword.GetComponent<Collider>());
        Input.SetAxis("D-Pad Horizontal", 0);
        Engine.Frame();
        Input.SetAxis("D-Pad Horizontal", -1);
        Engine.Frame();
        Assert.Same(sword._meleeWeapon, ctl.meleeManager.currentMeleeWeaponLA);
        // With the weapon out of range, the equip button hides, and pushing right again leaves the
        // right-arm slot empty.
        sword.transform.position = new Vector3(9, 0, 0);
        Input.SetAxis("D-Pad Horizontal", 0);
        Engine.Frame();
        Assert.False(ctl.btnEquip.activeSelf);
        Input.SetAxis("D-Pad Horizontal", 1);
        Engine.Frame();
        Assert.Null(ctl.meleeManager.currentMeleeWeaponRA);
    }

    [Fact]
    public void AttacksNeedStaminaAboveTheirCost()
    {
        // A cost of 20 with 20 stamina gives no attack, but 21 does, so stamina must be strictly
        // above the cost.
        ctl.meleeManager.unarmed.staminaCost = 20;
        ctl.currentStamina = 20;
        ctl.recoveryDelay = 5;
        Press("Attack");
        Assert.False(ctl.animator.GetBool("MeleeAttack"));
        ctl.currentStamina = 21;
        Press("Attack");
        // Shoot and Stealth are checked here only through their animator flags.
        Press("Shoot");
        Press("Stealth");
        Assert.True(ctl.animator.GetBool("MeleeAttack"));
        Assert.True(ctl.animator.GetBool("ShootAttack"));
        Assert.True(ctl.animator.GetBool("StealthAttack"));

        // A stealth press in Mobile mode, with an enemy and a reference point set, kills the
        // enemy, disables its AI, moves the reference point onto the player and hides the attack
        // button.
        GameObject enemy = enemies[0];
        ctl.Enemy = enemy;
        ctl.RefPos = Obj("RefPos", enemy).transform;
        ctl.RefPos.gameObject.AddComponent<Collider>();
        ctl.AttackBtn = Obj("AttackBtn");
        ctl.inputType = vThirdPersonInput.InputType.Mobile;
        Press("Stealth");
        Assert.True(enemy.GetComponent<HealthScript>().isDead);
        Assert.False(enemy.GetComponent<EnemyAiScript>().enabled);
        Assert.True(ctl.RefPos.position == ctl.transform.position);
        Assert.False(ctl.AttackBtn.activeSelf);

        // Blocking needs a left-arm weapon of Defense type and lasts only while Defense is held.
        ctl.meleeManager.currentMeleeWeaponLA = player.AddComponent<vMeleeWeapon>();
        ctl.meleeManager.currentMeleeWeaponLA.meleeType = vMeleeWeapon.MeleeType.Defense;
        Input.SetButton("Defense", true);
        Engine.Frame();
        Assert.True(ctl.blocking);
        Input.SetButton("Defense", false);
        Engine.Frame();
        Assert.False(ctl.blocking);
    }

    [Fact]
    public void LockOnTogglesAndSwitchesTargets()
    {
        // With enemy 1 at (-2, 0, 3), LockOn picks it first. X then switches to enemy 0, and the
        // controller's right stick at -1 switches back.
        enemies[1].transform.position = new Vector3(-2, 0, 3);
        Press("LockOn");
        Assert.True(ctl.lockIntoTarget);
        Assert.Same(enemies[1].transform, cam.lockTarget);
        Input.SetKey(KeyCode.X, true);
        Engine.Frame();
        Input.SetKey(KeyCode.X, false);
        Assert.Same(enemies[0].transform, cam.lockTarget);
        ctl.inputType = vThirdPersonInput.InputType.Controler;
        Input.SetAxis("RightAnalogHorizontal", -1);
        Engine.Frame();
        Assert.Same(enemies[1].transform, cam.lockTarget);
        ctl.inputType = vThirdPersonInput.InputType.KeyBoard;
        // Back on the keyboard, a second LockOn clears the target.
        Press("LockOn");
        Assert.Null(cam.lockTarget);
    }

    [Fact]
    public void LockedPlayerStandsAndEscapeShowsTheCursorThenQuits()
    {
        // lockMovement zeroes the input and cancels sprint even while an axis is held.
        Input.SetAxis("Horizontal", 1);
        ctl.canSprint = true;
        ctl.lockMovement = true;
        Engine.Frame();
        Assert.Equal(Vector2.zero, ctl.input);
        Assert.False(ctl.canSprint);
        // With GamePlayManager disabled, the first Escape shows the cursor without quitting.
        // Escape must be released and pressed again before Quit is logged.
        Object.FindObjectOfType<GamePlayManager>().enabled = false;
        Cursor.visible = false;
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Assert.True(Cursor.visible);
        Assert.Equal(0, Logged("Quit"));
        Input.SetKey(KeyCode.Escape, false);
        Engine.Frame();
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Assert.Equal(1, Logged("Quit"));
    }
}
