/*
 * Turns player input into game actions. OnEnable builds an InControl action set with keyboard,
 * mouse and gamepad bindings, Update reads it for one-shot presses, and FixedUpdate reads the
 * movement axes. Update is a priority chain: restart, QTE, UI screens, pause, dialogue and the
 * real-world mode each get the input first, and most of them return early, so combat only runs
 * when none of them took the frame. FixedUpdate snaps the stick to half steps and stores the
 * result in m_Move. Update also reads m_Move on later frames to choose between dash and combo
 * moves. The character and melee references come from GameManager in Start.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using InControl;

namespace BindingsExample
{
    /// <summary>
    /// Needs a GameManager whose Player is already set when Start runs.
    /// </summary>
    public class InputController : MonoBehaviour
    {

        /// <summary>
        /// Set in Start from GameManager.Instance.Player; Update and FixedUpdate dereference it
        /// without a null check.
        /// </summary>
        private PlayerCotroller m_Character;
        private Transform m_Cam;
        private Vector3 m_CamForward;
        /// <summary>
        /// Stick input snapped to steps of 0.5 on each axis in FixedUpdate; Update reads the value
        /// from the latest physics step to pick a dash, a dash attack or a spell.
        /// </summary>
        private Vector3 m_Move;
        private Vector3 draw_Move;
        /// <summary>
        /// Melee component found on the player's player_obj in Start; every attack call in Update
        /// goes through it.
        /// </summary>
        CharacterMelee characterMelee;
        private bool ifTriggerPressedL = false;
        private bool ifTriggerPressedR = false;

        public GameObject mouseTargetObj;

        /// <summary>
        /// Created in OnEnable and destroyed in OnDisable, so each enable starts from the default
        /// bindings only.
        /// </summary>
        private PlayerActions playerInput;



        private void OnEnable()
        {
            // Each action can hold several bindings, and any one of them, whether keyboard, mouse
            // or gamepad, triggers the action.
            playerInput = new PlayerActions();

            // Mouse clicks are entered as buttons via Mouse.Left, Right, Middle.
            playerInput.butX.AddDefaultBinding(Mouse.LeftButton);
            playerInput.butX.AddDefaultBinding(InputControlType.Action3);// квадрат - плойстейшен дуалшок 4

            playerInput.butY.AddDefaultBinding(Key.Shift);
            playerInput.butY.AddDefaultBinding(InputControlType.Action4);
            playerInput.butY.AddDefaultBinding(Mouse.MiddleButton);

            playerInput.butB.AddDefaultBinding(Mouse.RightButton);
            playerInput.butB.AddDefaultBinding(InputControlType.Action2);

            playerInput.butA.AddDefaultBinding(Key.Space);
            playerInput.butA.AddDefaultBinding(InputControlType.Action1);

            playerInput.Pause.AddDefaultBinding(Key.Escape); //esq
            playerInput.Pause.AddDefaultBinding(InputControlType.Start);
            playerInput.Menu.AddDefaultBinding(Key.Tab);//tab
            playerInput.Menu.AddDefaultBinding(InputControlType.Back);
            playerInput.Menu.AddDefaultBinding(InputControlType.Select);

            // Keyboard keys and left stick directions go to the same four actions, so either one
            // can drive them.
            playerInput.Up.AddDefaultBinding(Key.W);//W
            playerInput.Down.AddDefaultBinding(Key.S);
            playerInput.Left.AddDefaultBinding(Key.A);
            playerInput.Right.AddDefaultBinding(Key.D);
            playerInput.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
            playerInput.Right.AddDefaultBinding(InputControlType.LeftStickRight);
            playerInput.Up.AddDefaultBinding(InputControlType.LeftStickUp);
            playerInput.Down.AddDefaultBinding(InputControlType.LeftStickDown);

            // Mouse motion gets its own four actions, separate from Up, Down, Left and Right.
            playerInput.UpMW.AddDefaultBinding(Mouse.PositiveY);
            playerInput.DownMW.AddDefaultBinding(Mouse.NegativeY);
            playerInput.LeftMW.AddDefaultBinding(Mouse.NegativeX);
            playerInput.RightMW.AddDefaultBinding(Mouse.PositiveX);

            playerInput.RightBumper.AddDefaultBinding(InputControlType.RightBumper);
            playerInput.RightBumper.AddDefaultBinding(Key.E);
            playerInput.LeftBumper.AddDefaultBinding(InputControlType.LeftBumper);
            playerInput.LeftBumper.AddDefaultBinding(Key.Q);

            // Cheat and test bindings; Update only reads these outside the demo version.
            playerInput.FlyMode_O.AddDefaultBinding(Key.O);
            playerInput.ManyExpa_P.AddDefaultBinding(Key.L);
            playerInput.GodMode_G.AddDefaultBinding(Key.G);

            playerInput.butZoomZ.AddDefaultBinding(Key.Z);
            playerInput.butZoomX.AddDefaultBinding(Key.X);
            playerInput.butZoomC.AddDefaultBinding(Key.C);

            // Kick has only a gamepad binding; FullRestart on P sends the game back to the menu
            // from Update.
            playerInput.Kick.AddDefaultBinding(InputControlType.RightTrigger);
            playerInput.FullRestart.AddDefaultBinding(Key.P);



            // Limits how many bindings an action may hold when new ones are captured by listening.
            playerInput.ListenOptions.MaxAllowedBindings = 4u;
        }

        private void OnDisable()
        {
            // The set built in OnEnable is taken out of the input manager; the next enable builds another.
            playerInput.Destroy();
        }


        // Use this for initialization
        void Start()
        {
            // get the transform of the main camera
            if (Camera.main != null)
            {
                m_Cam = Camera.main.transform;
            }
            else
            {
                Debug.LogWarning(
                    "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
            }

            // Relies on PlayerCotroller.Awake having registered itself as
            // GameManager.Instance.Player; Unity runs Awake on scene objects present at load
            // before any Start, so the reference is set by now.
            m_Character = GameManager.Instance.Player;
            // Read from player_obj rather than from the controller's own object.
            characterMelee = GameManager.Instance.Player.player_obj.GetComponent<CharacterMelee>();
        }


        // Update is called once per frame
        private void Update()
        {
            // Checked before the death test so a full restart works even while dead; the return
            // skips the rest of this frame's input.
            if (playerInput.FullRestart.WasPressed)
            {
                GameManager.Instance.ExitToMenu();
                return;
            }


            // Any key or stick movement restores GameManager's restart timer; this runs before the
            // dead and pause returns, so input counts in those states too.
            if (Input.anyKey || playerInput.Move.X != 0 || playerInput.Move.Y != 0)
            {
                GameManager.Instance.RestoreRestartTimer();
            }


            // Past this point a dead player's input is ignored, except for the restart and timer
            // checks above.
            if (GameManager.Instance.isDead)
            {
                return;
            }

            // During a QTE only the QTE button, read by name through CrossPlatformInputManager, is
            // consumed; other buttons fall through to the checks below.
            if (GameManager.Instance.ifQteGame
                && CrossPlatformInputManager.GetButtonDown(GameManager.Instance.QteGame.butToHit))
            {
                GameManager.Instance.QteGame.PushButton();
                return;
            }

            // Closes dialogue UI but does not return. The dialogue-zone return further down keeps
            // B from also attacking. An open phone goes back one step instead (MobileUI.GoBack).
            if (playerInput.butB.WasPressed)
            {
                if (GUIManager.Instance.mobileScr != null)
                {
                    GUIManager.Instance.MobileGoBack();
                }
                else if (GameManager.Instance.Player.BehaviorState.InDialogueZone)
                {
                    GUIManager.Instance.CloseAll();
                }
            }


            // Pause returns at once, so nothing else reacts to the same press.
            if (playerInput.Pause.WasPressed)
            {
                GameManager.Instance.Pause();
                return;
            }
            // Letting go of A releases a held interactive object; this is skipped while paused,
            // and without an object the frame goes on.
            if (playerInput.butA.WasReleased)
            {
                if (!GameManager.Instance.Paused)
                {
                    var objAtHand = GameManager.Instance.GetInteractiveObject();
                    if (objAtHand != null)
                    {
                        objAtHand.SendMessage("ReleaseIt");
                            return;
                    }
                }
            }
            if (playerInput.Menu.WasPressed)
            {
                // Menu closes the upgrade screen only when inside a dialogue zone with the screen
                // open, and opens it only outside a zone when none is open; the other two
                // combinations do nothing. Both sides of each & are always evaluated.
                if ((m_Character.BehaviorState.InDialogueZone & GUIManager.Instance.upgradeScr != null)
                    || (!m_Character.BehaviorState.InDialogueZone & GUIManager.Instance.upgradeScr == null))
                    {
                    GUIManager.Instance.AddRemoveUpgradeScreen();
                    return;
                }
            }

            // While the upgrade screen is open, bumpers and X press/release are forwarded to it as
            // strings; there is no return, so the same presses also reach the checks below unless
            // a later return stops them.
            if (GUIManager.Instance.upgradeScr != null)
            {
                if (playerInput.RightBumper.WasPressed)
                {
                    GUIManager.Instance.SendUpgradeScrCommands("RightBumper");
                }
                if (playerInput.LeftBumper.WasPressed)
                {
                    GUIManager.Instance.SendUpgradeScrCommands("LeftBumper");
                }
                if (playerInput.butX.WasPressed)
                {
                    GUIManager.Instance.SendUpgradeScrCommands("Xpressed");
                }
                if (playerInput.butX.WasReleased)
                {
                    GUIManager.Instance.SendUpgradeScrCommands("Xreleased");
                }

            }

            // Dialogue blocks everything below, including the attack that B would otherwise start.
            if (m_Character.BehaviorState.InDialogueZone)
            {
                return;
            }


            // In the real world Y opens the phone screen and B steps back; the return keeps
            // combat, dash and debug keys out of that mode.
            if (GameManager.Instance.IfRealWorld)
            {
                if (playerInput.butY.WasPressed)
                {
                    GUIManager.Instance.AddMobileScreen();
                }
                if (playerInput.butB.WasPressed)
                {
                    GUIManager.Instance.MobileGoBack();
                }
                return;
            }

            if (GameManager.Instance.Paused)
            {
                return;
            }

            // Cheat keys outside demo builds; fly mode and the level boost each end the frame.
            if (!GameManager.Instance.ifDemoVersion)
            {
                if (playerInput.FlyMode_O.WasPressed)
                {
                    GameManager.Instance.DoFlyMode();
                    return;
                }

                if (playerInput.GodMode_G.WasPressed)
                {
                    GameManager.Instance.Player._HealthPlayer.AddAllHP();
                }
                if (playerInput.butZoomZ.WasPressed)
                {
                    GameManager.Instance.Camera.TestResizeCamera(3);
                }

                if (playerInput.butZoomX.WasPressed)
                {
                    GameManager.Instance.Camera.TestResizeCamera(4);
                }

                if (playerInput.butZoomC.WasPressed)
                {
                    GameManager.Instance.Camera.TestResizeCamera(5);
                }
                if (playerInput.ManyExpa_P.WasPressed)
                {

                    // Raises all three attack levels by one per press, then clamps once the first
                    // reaches totalLevels - 2. For example, with totalLevels 10, a press at level
                    // 7 gives 8, and later presses stay at 8. Only levelOf_Attack1 is compared,
                    // and all three are set to the cap.
                    GameManager.Instance.levelOf_Attack1++;
                    GameManager.Instance.levelOf_Attack2++;
                    GameManager.Instance.levelOf_Attack3++;
                    if (GameManager.Instance.levelOf_Attack1 >= GameManager.Instance.totalLevels - 2)
                    {
                        GameManager.Instance.levelOf_Attack1 = (GameManager.Instance.totalLevels - 2);
                        GameManager.Instance.levelOf_Attack2 = (GameManager.Instance.totalLevels - 2);
                        GameManager.Instance.levelOf_Attack3 = (GameManager.Instance.totalLevels - 2);
                    }

                    // Combo availability is recomputed after the levels change.
                    GameManager.Instance.CheckComboLevels();
                    return;
                }
                // In fly mode every action below is skipped; FixedUpdate moves the fly object
                // instead.
                if (GameManager.Instance.ifFlyMode)
                {
                    return;
                }

            }

            // A press of A uses an interactive object when one is at hand; otherwise it becomes a
            // combo move or a dash.
            if (playerInput.butA.WasPressed)
            {
                var objAtHand = GameManager.Instance.GetInteractiveObject();
                if (objAtHand != null)
                {
                    objAtHand.SendMessage("DoIt");
                    return;
                }
                else
                {
                    // When comboNum is 2, a tilt gives dash attack 3; otherwise the current combo
                    // string picks spell 1 or 2 if GameManager allows it. m_Move is snapped, so
                    // (0.5, 0) has magnitude 0.5 and is not a tilt, while (0.5, 0.5) at about 0.71
                    // is.
                    if (characterMelee.comboNum == 2)
                    {
                        if (m_Move.magnitude > 0.5f)
                        {
                            characterMelee.Melee(3, 0);
                        }
                        else if (m_Character._melee.combosRuleNow == "XX" && GameManager.Instance.XXA)
                        {
                            characterMelee.CastMagic(1);
                        }
                        else if (m_Character._melee.combosRuleNow == "BB" && GameManager.Instance.BBA)
                        {
                            characterMelee.CastMagic(2);
                        }
                    }
                    else
                    {
                        // In any other combo state A dashes with the same tilt test; with the
                        // stick centred nothing happens.
                        if (m_Move.magnitude > 0.5f)
                        {
                            m_Character.Dash(m_Move);
                        }
                    }
                }
            }

            // While hurt or stunned, attacks are blocked and any pending hard attack is dropped; B
            // still closes open GUI.
            if (m_Character.BehaviorState.IsGettingDemage || m_Character.BehaviorState.IsShocked)
            {
                if (playerInput.butB.WasPressed)
                {
                    GUIManager.Instance.CloseAll();
                }


                m_Character.BehaviorState.PreparingHardAttack = false;
                return;
            }

            // X, Y and B start attacks 0, 1 and 2. X needs weaponsToUse above 0 and B needs it
            // above 1, while Y has no such check.
            if (playerInput.butX.WasPressed)
            {
                if (GameManager.Instance.weaponsToUse > 0)
                {
                    characterMelee.Melee(0, 0);
                }

            }
            if (playerInput.butX.WasReleased)
            {
            }
            if (playerInput.butY.WasPressed)
            {
                characterMelee.Melee(1, 0);
            }
            if (playerInput.butB.WasPressed)
            {
                if (GameManager.Instance.weaponsToUse > 1)
                {
                    characterMelee.Melee(2, 0);
                }
            }
            if (playerInput.Kick.WasPressed)
            {
                characterMelee.PrepareKick();
            }
            if (!GameManager.Instance.ifDemoVersion)
            {

                // Debug keys are read by name through Unity's legacy Input, bypassing the action
                // set: = loads level one, 1 to 6 teleport to points 0 to 5, and 0 sets
                // weaponsToUse to 3, which passes both weapon checks above.
                if (Input.GetKeyDown("="))
                {
                    GameManager.Instance.ToLevelOne();
                }

                if (Input.GetKeyDown("1"))
                {
                    GameManager.Instance.DebugTeleportTo(0);
                }
                if (Input.GetKeyDown("2"))
                {
                    GameManager.Instance.DebugTeleportTo(1);
                }
                if (Input.GetKeyDown("3"))
                {
                    GameManager.Instance.DebugTeleportTo(2);
                }
                if (Input.GetKeyDown("4"))
                {
                    GameManager.Instance.DebugTeleportTo(3);
                }
                if (Input.GetKeyDown("5"))
                {
                    GameManager.Instance.DebugTeleportTo(4);
                }
                if (Input.GetKeyDown("6"))
                {
                    GameManager.Instance.DebugTeleportTo(5);
                }
                if (Input.GetKeyDown("0"))
                {
                    GameManager.Instance.weaponsToUse = 3;
                }
            }
        }


        // Fixed update is called in sync with physics
        private void FixedUpdate()
        {
            // The raw axes go to FreeTargetVector before snapping, so aiming keeps analog values
            // while movement uses steps.
            float InpX = playerInput.Move.X;
            float InpZ = playerInput.Move.Y;
            GameManager.Instance.FreeTargetVector = InpZ * Vector3.forward + InpX * Vector3.right;
            // Each axis is snapped to -1, -0.5, 0, 0.5 or 1; for example 0.6 becomes 0.5, 0.2
            // becomes 0 and -0.8 becomes -1. A value exactly on a threshold falls to the lower
            // step, so 0.75 gives 0.5.
            if (InpZ > 0.75f)
            {
                InpZ = 1f;
            }
            else if (InpZ > 0.25f)
            {
                InpZ = 0.5f;
            }
            else if (InpZ > -0.25f)
            {
                InpZ = 0f;
            }
            else if (InpZ > -0.75f)
            {
                InpZ = -0.5f;
            }
            else
            {
                InpZ = -1f;
            }

            if (InpX > 0.75f)
            {
                InpX = 1f;
            }
            else if (InpX > 0.25f)
            {
                InpX = 0.5f;
            }
            else if (InpX > -0.25f)
            {
                InpX = 0f;
            }
            else if (InpX > -0.75f)
            {
                InpX = -0.5f;
            }
            else
            {
                InpX = -1f;
            }
            // The snapped vector is not normalized here, so a full diagonal has magnitude about
            // 1.41; PlayerCotroller.Move normalizes it.
            m_Move = InpZ * Vector3.forward + InpX * Vector3.right;

            // In fly mode the fly object moves 8 units per second along the snapped input (about
            // 11.3 on a full diagonal), and the character gets no move.
            if (GameManager.Instance.ifFlyMode)
            {
                GameManager.Instance.PlayerFly.transform.position = GameManager.Instance.PlayerFly.transform.position + m_Move * 8f * Time.deltaTime;
                return;
            }
           

            // The target cursor follows the input unless the character is both waiting for its
            // next attack and mid-attack.
            if (!m_Character.BehaviorState.isWaitingForNextAttack || !m_Character.BehaviorState.MeleeAttacking)
            {
                GameManager.Instance.MoveTargetCursor(m_Move.normalized);

            }

            // pass all parameters to the character control script
            m_Character.Move(m_Move);
        }
    }
}
