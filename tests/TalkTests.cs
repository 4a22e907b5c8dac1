/*
 * Tests for conversations, quests, rewards and named events, run in a hub scene. Each test builds
 * its conversation, zones and UI objects, then drives input and game time through UnityHost and
 * Press. It then checks the player's behaviour state, the GUIManager screens, health and quest
 * states. The static Stan and Mole characters are shared by every conversation that Conversation
 * registers. UseZone builds the usable zones that start the talks, and QuestStates reads quest
 * progress back through the Dialogue System's Lua.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Conversations and quests, their reactions, and the named events.</summary>
public class TalkTests : HubTest
{
    /// <summary>
    /// The portrait textures are named so that the portrait asserts can compare sprite names: when
    /// the mole speaks, the NPC image's sprite is expected to be named "mole".
    /// </summary>
    static readonly CharacterInfo Stan = new CharacterInfo { nameInDatabase = "Stan_autsider", portrait = new Texture2D(64, 64) { name = "stan" } };
    static readonly CharacterInfo Mole = new CharacterInfo { nameInDatabase = "Mole", portrait = new Texture2D(64, 64) { name = "mole" } };

    /// <summary>Lines of ids 1, 2, 3 spoken by the mole, Stan and the mole, 2 s each.</summary>
    static void Conversation(string title)
    {
        var conversation = new Conversation { title = title, actor = Stan, conversant = Mole };
        conversation.lines.Add(new DialogueEntry { id = 1, speaker = Mole, text = "Mail for you." });
        conversation.lines.Add(new DialogueEntry { id = 2, speaker = Stan, text = "Thanks." });
        conversation.lines.Add(new DialogueEntry { id = 3, speaker = Mole, text = "Sign here." });
        DialogueManager.Instance.conversations.Add(conversation);
    }

    /// <summary>A use zone with its icon and no event, on the player unless placed elsewhere.</summary>
    static CollideAndUseZone UseZone(string name, Vector3 position = default)
    {
        // The icon animator is what the zone switches on through its IfOn parameter when the
        // player stands inside.
        var zone = Zone<CollideAndUseZone>(name, position);
        zone.iconAnima = Icon(zone);
        // An empty EventToDo fires no named event; the lift test sets it to LiftButton instead.
        zone.EventToDo = string.Empty;
        return zone;
    }

    /// <summary>
    /// The portrait images are parented under the DialogueManager's object.
    /// </summary>
    static Image UiImage(string name) => Scenes.Obj<Image>(name, DialogueManager.Instance.transform);

    [Fact]
    public void use_zone_conversation_freezes_the_player_and_its_lines_and_end_react()
    {
        Conversation("Mail");
        var portraits = DialogueManager.Instance.gameObject.AddComponent<DialogImageChanger>();
        portraits.NPC_image = UiImage("Npc");
        portraits.GG_Stan_image = UiImage("Stan");
        portraits.GG_outsider_image = UiImage("Outsider");
        CollideAndUseZone mole = UseZone("Mole");
        var trigger = mole.gameObject.AddComponent<ConversationTrigger>();
        trigger.conversation = "Mail";
        trigger.actor = Player.transform;
        GameObject parcel = Scenes.Obj("Parcel"), gate = Scenes.Obj("Gate"), sign = Scenes.Obj("Sign");
        var onLine = mole.gameObject.AddComponent<EnableObjectOnDialogEvent>();
        onLine.ActID = 3;
        onLine.targetToEnable = parcel;
        var onEnd = mole.gameObject.AddComponent<DialogEndToPlayer>();
        onEnd.targetToEnable = new[] { gate };
        onEnd.targetToDisable = new[] { sign };
        mole.gameObject.AddComponent<RevardForDialog>().PP = 30;
        Game.healthNow = 90;
        // A few frames let the zone see the player overlapping it, so its icon turns on before
        // anything is pressed.
        UnityHost.Frames(3);
        Assert.True(mole.iconAnima.GetBool("IfOn"));
        Assert.False(parcel.activeSelf || gate.activeSelf);

        Press("space");
        Assert.True(Player.BehaviorState.InDialogueZone);
        Assert.Equal("mole", portraits.NPC_image.sprite.name);
        Assert.Equal(Color.white, portraits.NPC_image.color);
        Assert.True(portraits.GG_Stan_image.enabled);
        Assert.False(portraits.GG_outsider_image.enabled);
        // The pause is refused in a conversation.
        Press("escape");
        // Unity's overloaded equality makes a missing or destroyed screen compare equal to null,
        // so this checks that no pause screen was opened.
        Assert.True(GUIManager.Instance.pauseScr == null);
        Vector3 start = Player.transform.position;
        HoldFor("d", 128);
        Assert.Equal(start, Player.transform.position);
        Assert.Equal(Color.white, portraits.GG_Stan_image.color);
        Assert.Equal(Color.gray, portraits.NPC_image.color);
        Assert.False(parcel.activeSelf);

        UnityHost.Seconds(2);
        Assert.True(parcel.activeSelf);
        Assert.False(gate.activeSelf);
        UnityHost.Seconds(2);
        Assert.True(gate.activeSelf);
        Assert.False(sign.activeSelf);
        // The dialog reward adds 30 to 90, and the sum of 120 is clamped to 100.
        Assert.Equal(100, Game.healthNow);
        Assert.False(Player.BehaviorState.InDialogueZone);
        HoldFor("d", 30);
        Assert.True(Player.transform.position.x > start.x + 1);
    }

    [Fact]
    public void Rewards_are_clamped_to_0_and_100_and_a_dialog_reward_pays_once()
    {
        // Worked clamp: 70 + 50 = 120 reads as 100, then 100 − 150 = −50 reads as 0.
        var action = Scenes.Obj<RevardForAction>("Deed");
        action.PP = 50;
        action.de_PP = 150;
        Game.healthNow = 70;
        action.GetRevard();
        Assert.Equal(100, Game.healthNow);
        action.GetDeRevard();
        Assert.Equal(0, Game.healthNow);

        Conversation("Scold");
        CollideAndUseZone npc = UseZone("Npc");
        var trigger = npc.gameObject.AddComponent<ConversationTrigger>();
        trigger.conversation = "Scold";
        trigger.actor = Player.transform;
        var penalty = npc.gameObject.AddComponent<RevardForDialog>();
        penalty.ActID = 2;
        penalty.PP = 30;
        penalty.ifNegative = true;
        Game.healthNow = 50;
        // Talked to twice, leaving the zone in between.
        for (int i = 0; i < 2; i++)
        {
            UnityHost.Frames(3);
            Press("space");
            // 6.1 s lets all three 2-s lines finish before the player leaves.
            UnityHost.Seconds(6.1f);
            // Stepping out to z 6 and back makes the player exit and re-enter the zone, so the
            // second pass can use it again.
            Player.transform.position = new Vector3(0, 0, 6);
            UnityHost.Frames(3);
            Player.transform.position = Vector3.zero;
        }
        Assert.Equal(20, Game.healthNow);
    }

    [Fact]
    public void Zones_start_talks_and_quests_once_MRT_after_3_s_and_the_mole_when_it_has_mail()
    {
        Conversation("Mind");
        var mrt = Zone<MRT_start>("Mrt");
        mrt.mindTrigger = Scenes.Obj<ConversationTrigger>("Mind");
        mrt.mindTrigger.conversation = "Mind";
        mrt.mindTrigger.actor = Player.transform;
        var pose = Zone<CollideAndPlayAnimaZone>("Pose");
        pose.ActionAnimaName = "Think";
        // Both zones sit on the player. The pose zone freezes the player in its Think pose at
        // once, while the MRT zone has not started its thought yet.
        UnityHost.Frames(3);
        Assert.True(Player.m_Animator.GetBool("Think") && Player.m_Animator.GetBool("InDialog"));
        Assert.True(Player.BehaviorState.InDialogueZone);
        Assert.Null(DialogueManager.ConversationController);

        // The pose clip's end frees the player; then the thought starts.
        UnityHost.Seconds(1);
        Assert.False(Player.m_Animator.GetBool("InDialog") || Player.BehaviorState.InDialogueZone);
        // Three seconds after entering, MRT starts the "Mind" conversation through its trigger.
        UnityHost.Seconds(2);
        Assert.NotNull(DialogueManager.ConversationController);
        Assert.True(Player.BehaviorState.InDialogueZone);
        UnityHost.Seconds(6.1f);
        Assert.False(Player.BehaviorState.InDialogueZone);

        // Both are spent: leaving and coming back starts nothing.
        Player.transform.position = new Vector3(0, 0, 6);
        UnityHost.Frames(3);
        Player.transform.position = Vector3.zero;
        UnityHost.Frames(3);
        Assert.False(Player.BehaviorState.InDialogueZone);
        // 3.5 s is past MRT's 3 s delay, so no conversation starting here means MRT is spent, not
        // just waiting.
        UnityHost.Seconds(3.5f);
        Assert.Null(DialogueManager.ConversationController);

        // A quest zone used once; the mole's quest starts only with mail to send.
        CollideAndUseZone board = UseZone("Board", new Vector3(0, 0, 6));
        board.ifOnlyOnce = true;
        var quest = board.gameObject.AddComponent<QuestTrigger>();
        quest.questName = "Board";
        // The mail quest trigger starts disabled and fires on being enabled, so the Mail quest can
        // only start once something enables it.
        var mole = Scenes.Obj<MailMole>("Mole");
        var mail = mole.gameObject.AddComponent<QuestTrigger>();
        mail.questName = "Mail";
        mail.onEnable = true;
        mail.enabled = false;
        Player.transform.position = new Vector3(0, 0, 6);
        UnityHost.Frames(3);
        // AddMail and GoAway reach the mole as messages (animation events).
        Press("space");
        UnityHost.AnimationEvent(mole.gameObject, "GoAway");
        Assert.Equal("active/", QuestStates());
        // Board still reads "active" after this, so the once-only board did not fire again with
        // the changed state. AddMail followed by GoAway is what starts Mail.
        quest.questState = "done";
        Press("space");
        UnityHost.AnimationEvent(mole.gameObject, "AddMail");
        UnityHost.AnimationEvent(mole.gameObject, "GoAway");
        Assert.Equal("active/active", QuestStates());
    }

    [Fact]
    public void named_events_from_a_zone_and_a_line_reach_DangerZone_and_GameEventsController()
    {
        Conversation("Last");
        CollideAndUseZone npc = UseZone("Npc", new Vector3(0, 0, 6));
        var trigger = npc.gameObject.AddComponent<ConversationTrigger>();
        trigger.conversation = "Last";
        trigger.actor = Player.transform;
        var lineEvent = npc.gameObject.AddComponent<DoDialogEvent>();
        lineEvent.ActID = 3;
        lineEvent.eventID = "AddFinalScreen";
        Scenes.Obj<GameEventsController>("GameEvents");
        var danger = Zone<DangerZone>("Meteor");
        BoxCollider box = danger.GetComponent<BoxCollider>();

        // Armed with the player inside, it stuns the player out of its swing at once and turns
        // solid, before its 0.3 s timer.
        UnityHost.Tap("mouse 0");
        UnityHost.Frames(3);
        Assert.True(Player.BehaviorState.MeleeAttacking);
        // Entering the gate fires the danger zone's event. The gate deactivates itself after
        // firing.
        var gate = Zone<EnterZoneEvent>("Gate");
        gate.ZoneEvent = danger.eventName;
        UnityHost.Frames(4);
        Assert.False(gate.gameObject.activeSelf);
        Assert.False(Player.BehaviorState.MeleeAttacking);
        Assert.False(box.isTrigger);

        // Armed again with nobody in it, it turns solid by itself after 0.3 s.
        Zone<EnterZoneEvent>("FarGate", new Vector3(0, 0, 6)).ZoneEvent = danger.eventName;
        Player.transform.position = new Vector3(0, 0, 6);
        UnityHost.Frames(3);
        Assert.True(box.isTrigger);
        UnityHost.Seconds(0.3f);
        Assert.False(box.isTrigger);

        // The npc's third line sends AddFinalScreen.
        Press("space");
        UnityHost.Seconds(3);
        Assert.True(GUIManager.Instance.finalScr == null);
        UnityHost.Seconds(1.1f);
        Assert.NotNull(GUIManager.Instance.finalScr);
    }

    [Fact]
    public void Lift_answers_LiftButton_from_a_use_zone_an_animation_and_a_portal()
    {
        LIft lift = null;
        UnityHost.Build(() =>
        {
            // The lift and all its buttons, doors and particles are built at x 20, away from the
            // zones the test walks into.
            lift = Scenes.Obj<LIft>("Lift", null, new Vector3(20, 0, 0));
            lift.Particles = Scenes.Obj<ParticleSystem>("Sparks", lift.transform);
            lift.ButEmpty = Scenes.Obj("Empty", lift.transform);
            lift.ButUp = Scenes.Obj("Up", lift.transform);
            lift.ButDown = Scenes.Obj("Down", lift.transform);
            lift.doorUp = Scenes.Obj("DoorUp", lift.transform);
            lift.doorBottom = Scenes.Obj("DoorBottom", lift.transform);
        });
        UseZone("LiftButton", new Vector3(0, 0, 6)).EventToDo = "LiftButton";
        UnityHost.Frame();
        Assert.False(lift.Particles.isPlaying);

        Player.transform.position = new Vector3(0, 0, 6);
        UnityHost.Frames(3);
        Press("space");
        // The first LiftButton starts a trip: sparks play, ButDown shows and both doors are shut.
        Assert.True(lift.Particles.isPlaying);
        Assert.True(lift.ButDown.activeSelf);
        Assert.False(lift.doorUp.activeSelf || lift.doorBottom.activeSelf);
        // The lever pulled during the trip changes nothing.
        GameObject lever = Scenes.Obj<EventInAnima>("Lever").gameObject;
        UnityHost.Seconds(1);
        // This lever pulse arrives mid-trip. The trip ends at floor 0 with the bottom door open,
        // and 1.5 s later nothing has moved, so the pulse was dropped, not queued.
        UnityHost.AnimationEvent(lever, "doEvent", "LiftButton");
        UnityHost.Seconds(2.1f);
        Assert.Equal(0, lift.nowFloorNum);
        Assert.True(lift.doorBottom.activeSelf && lift.ButEmpty.activeSelf);
        UnityHost.Seconds(1.5f);
        Assert.True(lift.nowFloorNum == 0 && !lift.doorUp.activeSelf);

        // A pulse while the lift is idle at floor 0 starts a trip up, which reaches floor 1 with
        // the upper door open after about 3 s.
        UnityHost.AnimationEvent(lever, "doEvent", "LiftButton");
        Assert.True(lift.ButUp.activeSelf);
        UnityHost.Seconds(3.1f);
        Assert.Equal(1, lift.nowFloorNum);
        Assert.True(lift.doorUp.activeSelf);

        var portal = Zone<EnterPortal>("Portal", new Vector3(-6, 0, 0));
        portal.ZoneEvent = "LiftButton";
        portal.secondPortal = Scenes.Obj("Exit", null, new Vector3(-20, 0, 0));
        Player.transform.position = new Vector3(-6, 0, 0);
        UnityHost.Frames(3);
        // Entering the portal moves the player to x −21, one unit past the exit at −20, and also
        // fires LiftButton, which starts a new trip.
        Assert.Equal(-21f, Player.transform.position.x);
        Assert.True(lift.Particles.isPlaying);
        UnityHost.Seconds(3.1f);

        // The talk zone is placed where the portal left the player. It fires LiftButton on entry
        // and then deactivates itself; ButUp shows the new trip going up.
        var talk = Zone<EnterDialoge>("TalkZone", new Vector3(-21, 0, 0));
        talk.ZoneEvent = "LiftButton";
        UnityHost.Frames(3);
        Assert.False(talk.gameObject.activeSelf);
        Assert.True(lift.ButUp.activeSelf);
    }

    [Fact]
    public void ChangeWorld_hides_the_HUD_and_the_real_world_mobile_screen_opens_with_Y()
    {
        // Passing false switches to the real world: the flag is set, the HP HUD is hidden and the
        // player's animator controller becomes the one named RealWorld.
        Game.ChangeWorld(false);
        Assert.True(Game.IfRealWorld);
        Assert.False(GUIManager.Instance.giu_HP.activeSelf);
        Assert.Equal("RealWorld", Player.m_Animator.runtimeAnimatorController.name);

        // Left shift opens the phone, selects its first name button and freezes the player.
        Press("left shift");
        MobileUI mobile = GUIManager.Instance.mobileScr;
        Assert.Equal(mobile.namesBut[0], Selected);
        Assert.True(Player.BehaviorState.InDialogueZone);
        Press("Submit");
        Assert.True(mobile.scrollObj.activeSelf);
        Assert.False(mobile.namesBut[0].activeSelf);
        Assert.Equal(mobile.scrollObj, Selected);
        // B goes back from the scroller to the names, and from the names closes the phone.
        Press("mouse 1");
        Assert.True(mobile != null && !mobile.scrollObj.activeSelf);
        Assert.Equal(mobile.namesBut[0], Selected);
        Press("mouse 1");
        // The mobile screen has been destroyed, which Unity's equality reports as null; the player
        // is free again.
        Assert.True(mobile == null);
        Assert.False(Player.BehaviorState.InDialogueZone);

        Game.ChangeWorld(true);
        Assert.True(GUIManager.Instance.giu_HP.activeSelf);
    }

    [Fact]
    public void SpeakBooble_fades_in_stays_fades_out_once()
    {
        var booble = Zone<SpeakBooble>("Booble");
        booble.textMesh = Scenes.Obj<TextMesh>("Text", booble.transform);
        booble.textMesh.gameObject.AddComponent<MeshRenderer>();
        // Half a second into the fade-in, alpha is about 0.5. The box collider is already off, so
        // the bubble fires once.
        UnityHost.Seconds(0.5f);
        Assert.InRange(booble.textMesh.color.a, 0.4f, 0.6f);
        Assert.False(booble.GetComponent<BoxCollider>().enabled);
        // At 2 s the text is fully opaque. At 3.6 s it has faded to 0 and the component has
        // disabled itself.
        UnityHost.Seconds(1.5f);
        Assert.Equal(1f, booble.textMesh.color.a);
        UnityHost.Seconds(1.6f);
        Assert.Equal(0f, booble.textMesh.color.a);
        Assert.False(booble.enabled);
    }

    [Fact]
    public void MindCarousel_adds_inserts_skips_twins_removes_and_hides_its_buttons()
    {
        var carousel = Scenes.Obj<MindCarousel>("Carousel");
        carousel.buttonS = new System.Collections.Generic.List<GameObject>();
        carousel.buttonS_pos = new System.Collections.Generic.List<Vector3>();
        var prefab = Scenes.Prefab<ActionButRW>("ActionBut");
        prefab.button = Scenes.Obj<Button>("Button", prefab.transform).gameObject;
        Scenes.Obj<Text>("Label", prefab.button.transform);
        CollideAndUseZone zone = UseZone("Thought", new Vector3(0, 0, 20));

        carousel.addButton(prefab.gameObject, zone, "Ask", "ask");
        carousel.addButton(prefab.gameObject, zone, "Look", "look");
        // "ask" is already on the carousel, so this twin is skipped and its label "Ask again"
        // never appears.
        carousel.addButton(prefab.gameObject, zone, "Ask again", "ask");
        carousel.addButton(prefab.gameObject, zone, "Leave", "leave");
        var buttons = carousel.buttonS.ConvertAll(b => b.GetComponent<ActionButRW>());
        // "leave" was added after "look" but is placed before it, giving the order ask, leave,
        // look.
        Assert.Equal(new[] { "ask", "leave", "look" }, buttons.ConvertAll(b => b.butName));
        Assert.Equal("Leave", buttons[1].button.GetComponentInChildren<Text>().text);
        Assert.Same(zone, buttons[1].ZoneObj);
        // With three buttons the middle one rests at x −150. After "leave" is removed, the new
        // middle button rests at −300.
        Assert.Equal(-150f, carousel.buttonS_pos[1].x, 2);
        // The last button in the list, "look", is the one selected.
        Assert.Equal(buttons[2].button, Selected);
        UnityHost.Frames(30);
        // After 30 frames the buttons have moved off the origin toward their target positions.
        Assert.True(buttons[0].button.transform.localPosition.magnitude > 1);

        // The button is removed by its name alone; no zone is given.
        carousel.removeButton(null, "leave");
        Assert.Equal(2, carousel.buttonS.Count);
        Assert.Equal(-300f, carousel.buttonS_pos[1].x, 2);
        // Hiding the buttons also switches the UI input's horizontal axis to the in-dialog one,
        // and showing them puts the vertical axis back to UIVertical.
        carousel.HideAllButtons();
        Assert.False(buttons[0].gameObject.activeSelf);
        var input = GUIManager.Instance.eventSystem.GetComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        Assert.Equal("UIHorisontalInDialog", input.horizontalAxis);
        carousel.ShowAllButtons();
        Assert.True(buttons[0].gameObject.activeSelf);
        Assert.Equal("UIVertical", input.verticalAxis);
    }

    /// <summary>Quest["Board"].State and Quest["Mail"].State, read through Lua.</summary>
    static string QuestStates()
    {
        var read = Scenes.Obj<LuaTrigger>("Read");
        // Each quest contributes its State, or an empty string if it does not exist, and the two
        // are joined by a slash. For example, "active/" means Board is active and Mail has no
        // state.
        read.luaCode = "Variable[\"q\"] = (Quest[\"Board\"] and Quest[\"Board\"].State or \"\") .. \"/\" .. (Quest[\"Mail\"] and Quest[\"Mail\"].State or \"\")";
        read.OnUse();
        return DialogueLua.GetVariable("q").AsString;
    }
}
