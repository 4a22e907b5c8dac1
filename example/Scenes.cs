/*
 * Builds the game's scenes in code rather than loading them from files. Register links each scene
 * name to a builder method. Every builder first calls NewPrefabHolder, because Prefab, Effect and
 * the other prefab helpers put objects under the holder most recently made. Obj, Box and Button
 * are the bricks the larger pieces are made from. Managers assembles what a level needs around the
 * player, and Level1Scene then adds the rooms, the enemy, the doors and a wall. The layer
 * constants and their masks link colliders to the weapons, doors and checkpoints that test against
 * them.
 */
using System;
using BindingsExample;
using Com.LuisPedroFonseca.ProCamera2D;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes the game loads by name, built in code as the scene files would hold them: the objects,
/// their components and the fields the inspector sets. A prefab is an object under the scene's
/// inactive "Prefabs" holder, so it runs only in the copies Instantiate makes. The pieces are
/// public so that tests build the same objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The masks below are single bits of these numbers: the player is 1 &lt;&lt; 8 = 256, the
    /// enemy 512 and the wall 1024.
    /// </summary>
    public const int PlayerLayer = 8;
    public const int EnemyLayer = 9;
    public const int WallLayer = 10;

    /// <summary>
    /// Each int converts implicitly to a LayerMask, and masks combine with |, so EnemyMask |
    /// WallMask is 1536.
    /// </summary>
    public static LayerMask PlayerMask => 1 << PlayerLayer;
    public static LayerMask EnemyMask => 1 << EnemyLayer;
    public static LayerMask WallMask => 1 << WallLayer;

    /// <summary>The inactive holder of the scene being built.</summary>
    public static Transform Prefabs { get; private set; }

    /// <summary>
    /// Passes the builder methods themselves, not built scenes.
    /// </summary>
    public static void Register()
    {
        UnityHost.RegisterScene("MainMenu", MainMenuScene);
        UnityHost.RegisterScene("Level1", Level1Scene);
    }

    // ------------------------------------------------------------------ helpers

    public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default, int layer = 0)
    {
        // The layer is set in the initializer, so it is already in place when the object is
        // parented.
        var go = new GameObject(name) { layer = layer };
        // Passing false keeps local values, so the next line places the object relative to its
        // parent. Without a parent, the position is in world space.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Obj<T>(string name, Transform parent = null, Vector3 localPosition = default, int layer = 0) where T : Component =>
        Obj(name, parent, localPosition, layer).AddComponent<T>();

    /// <summary>Starts a scene: the holder that keeps this scene's prefabs from running.</summary>
    public static Transform NewPrefabHolder()
    {
        // Objects created under this inactive holder inherit its inactive state, so their
        // components do not run.
        GameObject holder = Obj("Prefabs");
        holder.SetActive(false);
        // Replaced on every call, so each later Prefab call goes under the holder of the newest
        // scene.
        Prefabs = holder.transform;
        return Prefabs;
    }

    /// <summary>
    /// If no holder has been made yet, Prefabs is null and the object is created active at the
    /// root.
    /// </summary>
    public static GameObject Prefab(string name) => Obj(name, Prefabs);

    public static T Prefab<T>(string name) where T : Component => Obj<T>(name, Prefabs);

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// A null target adds no listener, as with the upgrade buttons. A null argument selects the
    /// overload without an argument, so null itself can never be passed as a value; a boxed 0 or -1
    /// is passed as usual.
    /// </summary>
    public static Button Button(string name, Transform parent, Component target, string method, object argument = null)
    {
        var button = Obj<Button>(name, parent);
        if (target != null)
        {
            if (argument == null) button.onClick.AddPersistentListener(target, method);
            else button.onClick.AddPersistentListener(target, method, argument);
        }
        return button;
    }

    /// <summary>A visual effect: a sprite that sorts itself, as the effect prefabs have.</summary>
    public static GameObject Effect(string name)
    {
        // The sprite goes on an "art" child. The ChildRotator on the effect is given that child to
        // turn, and the child's TestScript has ifSortOnce set.
        GameObject effect = Prefab(name);
        var rotator = effect.AddComponent<ChildRotator>();
        GameObject art = Obj("art", effect.transform);
        art.AddComponent<SpriteRenderer>();
        art.AddComponent<TestScript>().ifSortOnce = true;
        rotator.childToRotate = art;
        return effect;
    }

    // ------------------------------------------------------------------ scenes

    public static void MainMenuScene()
    {
        // The holder must come first, so that any prefab this scene makes goes under its own
        // holder.
        NewPrefabHolder();
        Sound();
        EventSystem events = Events();
        var menu = Obj<MainMenu>("MainMenu");
        Transform canvas = Obj("Canvas").transform;

        GameObject main = Obj("MainScreen", canvas);
        // Each button calls the named MainMenu method when clicked.
        Button start = Button("StartBut", main.transform, menu, "StartGame");
        Button("VolumeBut", main.transform, menu, "ChangeVolumeOpen");
        Button("QuitBut", main.transform, menu, "QuitGame");

        GameObject volume = Obj("ChangeVolumeScreen", canvas);
        Button back = Button("BackBut", volume.transform, menu, "ChangeVolumeBack");
        // The argument is the step: 1 raises a volume and -1 lowers it.
        Button("MusicUp", volume.transform, menu, "ChangeVolumeMus", 1);
        Button("MusicDown", volume.transform, menu, "ChangeVolumeMus", -1);
        Button("SfxUp", volume.transform, menu, "ChangeVolumeSfx", 1);
        Button("SfxDown", volume.transform, menu, "ChangeVolumeSfx", -1);

        menu.MainScreen = main;
        menu.MainScreenFirstBut = start.gameObject;
        menu.ChangeVolumeScreen = volume;
        menu.ChangeVolumeScreenFirstBut = back.gameObject;
        menu.volumeMusLine = Obj("MusicLine", volume.transform);
        menu.volumeSfxLine = Obj("SfxLine", volume.transform);
        menu.eventSystem = events;
        // Makes StartBut the first selected object, so an early Submit presses Start.
        events.firstSelectedGameObject = start.gameObject;
    }

    public static void Level1Scene()
    {
        NewPrefabHolder();
        Managers(Vector3.zero);
        // Managers returns the player rather than the GameManager, so the GameManager that Game()
        // created is found here.
        GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
        CheckPoint(new Vector3(0, 0, 0));
        // The developer keys 1 to 6 teleport here.
        game.DebugTeleportPoss = new Transform[6];
        // Points lie on a row at z 2 with x = -4 + 2i: Teleport1 is at x -4 and Teleport6 at x 6.
        for (int i = 0; i < game.DebugTeleportPoss.Length; i++) game.DebugTeleportPoss[i] = Obj("Teleport" + (i + 1), null, new Vector3(-4 + 2 * i, 0, 2)).transform;

        // The level: a parent room holding the start room with one enemy, and a corridor behind a door.
        DreamRoomManager level = Obj<DreamRoomManager>("Level");
        // Both flags are set on the outer Level object, which is also stored as the game's
        // parentRoomManager.
        level.ifParentRoom = true;
        level.ifStartRoom = true;
        game.parentRoomManager = level;

        // The trigger box of 12 by 2 by 8 is centred on the room, so it spans x from -6 to 6 and z
        // from -4 to 4.
        DreamRoomManager startRoom = Room("StartRoom", level.transform, new Vector3(0, 0, 0), new Vector3(12, 2, 8));
        EnemyController enemy = MeleeEnemy(startRoom.transform, new Vector3(4, 0, 1));
        // One wave holding the single enemy.
        Wave(startRoom, enemy);

        // A plain RoomManager made with Obj, so unlike Room it has no trigger box, no
        // EnterZoneTrigger and no Waves set here.
        RoomManager corridor = Obj<RoomManager>("Corridor", level.transform, new Vector3(0, 0, 20));
        Door toCorridor = Door("DoorToCorridor", startRoom.transform, new Vector3(6, 0, 0));
        Door toStart = Door("DoorToStart", corridor.transform, new Vector3(-6, 0, 0));
        // Each door names the other, so the pair links both ways.
        toCorridor.SecondDoor = toStart;
        toStart.SecondDoor = toCorridor;
        startRoom.Doors = new DoorBase[] { toCorridor };
        corridor.Doors = new DoorBase[] { toStart };
        // At local z -4, the wall lies on the room's back edge, half of its depth of 8.
        Wall("Wall", startRoom.transform, new Vector3(0, 0, -4), new Vector3(12, 2, 0.5f));
    }

    // ------------------------------------------------------------------ pieces

    /// <summary>
    /// What a level holds besides its rooms: the data kept between scenes (one weapon), sound,
    /// events, dialogue, the checkpoint system, the GameManager, the GUI, the camera following the
    /// player, the input controller and the player.
    /// </summary>
    public static PlayerCotroller Managers(Vector3 playerAt)
    {
        // The data object is made first, and only weaponsToUse is set on it.
        Data().weaponsToUse = 1;
        Sound();
        Events();
        Dialogue();
        CheckPoints();
        Game();
        Gui();
        // The camera exists before the player, and the player is added as a camera target once it
        // is built.
        ProCamera2D camera = Camera();
        Obj<InputController>("InputController");
        PlayerCotroller player = Player(playerAt);
        camera.CameraTargets.Add(new CameraTarget { TargetTransform = player.transform });
        return player;
    }

    public static BetweenSceneData Data() => Obj<BetweenSceneData>("BetweenSceneData");

    /// <summary>The sound manager with blank placeholder clips.</summary>
    public static SoundManager Sound()
    {
        var sound = Obj<SoundManager>("SoundManager");
        // AudioClip.Create with 44100 samples, one channel and 44100 Hz makes a one-second mono
        // clip that is not streamed.
        sound.mus_menu = AudioClip.Create("mus_menu", 44100, 1, 44100, false);
        sound.mus_Boss = AudioClip.Create("mus_Boss", 44100, 1, 44100, false);
        sound.mus_hub = AudioClip.Create("mus_hub", 44100, 1, 44100, false);
        sound.mus_battle = AudioClip.Create("mus_battle", 44100, 1, 44100, false);
        sound.mus_silent = AudioClip.Create("mus_silent", 44100, 1, 44100, false);
        return sound;
    }

    public static EventSystem Events()
    {
        var events = Obj<EventSystem>("EventSystem");
        // The input module sits on the same object as the EventSystem.
        events.gameObject.AddComponent<StandaloneInputModule>();
        return events;
    }

    public static DialogueSystemController Dialogue()
    {
        var controller = Obj<DialogueSystemController>("Dialogue Manager");
        // LevelManager sits on the dialogue controller's own object.
        controller.gameObject.AddComponent<LevelManager>();
        return controller;
    }

    public static CheckPSystem CheckPoints() => Obj<CheckPSystem>("CheckPSystem");

    public static GameManager Game(bool demo = false)
    {
        var game = Obj<GameManager>("GameManager");
        // GameSaver sits on the GameManager's own object, and the demo flag defaults to off.
        game.gameObject.AddComponent<GameSaver>();
        game.ifDemoVersion = demo;
        // These objects go under the inactive holder, so they act only as copies.
        game.TargetCursor = Prefab("TargetCursor");
        game.lvlUP_r = LvlUp("lvlUP_r");
        game.lvlUP_g = LvlUp("lvlUP_g");
        game.lvlUP_b = LvlUp("lvlUP_b");
        // One icon a colour (red, green, blue) over an enemy that takes only that colour; DoFlyMode also spawns the first.
        game.colorsStates = new[] { Prefab("PlayerFly"), Prefab("ColorIcon_g"), Prefab("ColorIcon_b") };
        return game;
    }

    static GameObject LvlUp(string name)
    {
        var effect = Prefab<LvlUP>(name);
        // The LvlUP's art field gets a SpriteRenderer on the same object.
        effect.art = effect.gameObject.AddComponent<SpriteRenderer>();
        return effect.gameObject;
    }

    /// <summary>The GUI root with the HUD and the screen prefabs.</summary>
    public static GUIManager Gui()
    {
        var gui = Obj<GUIManager>("GUI");
        // The icon, log text and folder are children of the GUI root. The bars below are scene
        // objects, not prefabs.
        gui.checkPointIcon = Obj("CheckPointIcon", gui.transform);
        gui.LogField = Obj<Text>("Log", gui.transform);
        gui.folder = Obj("Folder", gui.transform);

        // HUD
        var hp = Obj<HealthBar>("HealthBar", gui.transform);
        // Each bar part is an empty child, referenced by its transform or its Image.
        hp.ForegroundSprite = Obj("Foreground", hp.transform).transform;
        hp.hp_mask = Obj("Mask", hp.transform).transform;
        hp.BloodCorners = Obj<Image>("BloodCorners", hp.transform);
        hp.EnergyArt_b = Obj("Energy_b", hp.transform).transform;
        hp.EnergyArt_g = Obj("Energy_g", hp.transform).transform;
        hp.EnergyArt_r = Obj("Energy_r", hp.transform).transform;
        hp.EnergyArtBG_r = Obj("EnergyBG_r", hp.transform).transform;
        gui.giu_HP = hp.gameObject;
        var mana = Obj<ManaBar>("ManaBar", gui.transform);
        mana.ForegroundSprite = Obj("Foreground", mana.transform).transform;
        var money = Obj<MoneyBar>("MoneyBar", gui.transform);
        money.textMoney = Obj<Text>("Text", money.transform);
        gui.giu_money = money.gameObject;

        // Screens
        var pause = Prefab<PauseScreen>("PauseScreen");
        // Each button calls the screen's own method by name. Resume is the one selected first.
        pause.FirstBut = Button("Resume", pause.transform, pause, "Resume").gameObject;
        Button("Restart", pause.transform, pause, "Restart");
        Button("Exit", pause.transform, pause, "Exit");
        gui.pauseScr_obj = pause.gameObject;

        var restart = Prefab<RestartScreen>("RestartScreen");
        restart.but1 = Button("Restart", restart.transform, restart, "Restart").gameObject;
        restart.but2 = Button("Exit", restart.transform, restart, "Exit").gameObject;
        // The restart screen opens with its Restart button selected.
        restart.FirstBut = restart.but1;
        gui.restartScr_obj = restart.gameObject;

        var final = Prefab<FinalScreen>("FinalScreen");
        final.FirstBut = Button("Exit", final.transform, final, "Exit").gameObject;
        gui.finalScr_obj = final.gameObject;

        var mobile = Prefab<MobileUI>("MobileScreen");
        // A one-element array holding a single Name button.
        mobile.namesBut = new[] { Button("Name", mobile.transform, mobile, "SelectName").gameObject };
        mobile.scrollObj = Obj("Scroll", mobile.transform);
        mobile.scrollContent = Obj("Content", mobile.scrollObj.transform);
        gui.mobileScr_obj = mobile.gameObject;

        var boss = Prefab<BossHp>("BossHp");
        boss.ForegroundSprite = Obj("Foreground", boss.transform).transform;
        gui.bossHp_obj = boss.gameObject;

        // Like the other screens, the upgrade menu is kept as a prefab reference.
        gui.upgradeScr_obj = UpgradeScreenPrefab().gameObject;
        return gui;
    }

    /// <summary>The upgrade menu: the upgrade, combo and inventory pages.</summary>
    static UpgInvParentScreen UpgradeScreenPrefab()
    {
        // The pages are children of this prefab, so they stay inactive along with it.
        var parent = Prefab<UpgInvParentScreen>("UpgradeScreen");

        var upgrade = Obj<UpgradeScreen>("Upgrades", parent.transform);
        upgrade.energyText = Obj<Text>("Money", upgrade.transform);
        upgrade.Energy_gg = Obj("Energy", upgrade.transform).transform;
        upgrade.Energy_Attack1 = Obj("Energy_Attack1", upgrade.transform).transform;
        upgrade.Energy_Attack2 = Obj("Energy_Attack2", upgrade.transform).transform;
        upgrade.Energy_Attack3 = Obj("Energy_Attack3", upgrade.transform).transform;
        // Created with no target, so they have no click listener.
        upgrade.Energy_Attack1_but = Button("But_Upgrade_att1", upgrade.transform, null, null);
        upgrade.Energy_Attack2_but = Button("But_Upgrade_att2", upgrade.transform, null, null);
        upgrade.Energy_Attack3_but = Button("But_Upgrade_att3", upgrade.transform, null, null);
        // Each upgrade button holds its own But_imgChanger child.
        upgrade.energy_Attack1_Img = ImgChanger(upgrade.Energy_Attack1_but.transform);
        upgrade.energy_Attack2_Img = ImgChanger(upgrade.Energy_Attack2_but.transform);
        upgrade.energy_Attack3_Img = ImgChanger(upgrade.Energy_Attack3_but.transform);
        upgrade.FirstBut = upgrade.Energy_Attack1_but.gameObject;

        var combos = Obj<ShopComboScreen>("Combos", parent.transform);
        combos.lvlText_r = Obj<Text>("Level_r", combos.transform);
        combos.lvlText_g = Obj<Text>("Level_g", combos.transform);
        combos.lvlText_b = Obj<Text>("Level_b", combos.transform);
        combos.EnergyArt_b = Obj("Energy_b", combos.transform).transform;
        combos.EnergyArt_g = Obj("Energy_g", combos.transform).transform;
        combos.EnergyArt_r = Obj("Energy_r", combos.transform).transform;
        // An empty array, so the combo page has no cells.
        combos.Cells = new ComboCell[0];
        combos.FirstBut = Button("Back", combos.transform, null, null).gameObject;

        var inventory = Obj<InventoryScreen>("Inventory", parent.transform);
        inventory.infoText = Obj<Text>("Info", inventory.transform);
        inventory.ItemGet = Obj("ItemGet", inventory.transform);
        // Starts hidden, although the whole prefab is already inactive.
        inventory.ItemGet.SetActive(false);
        inventory.Cells = new ShopCell[8];
        for (int i = 0; i < inventory.Cells.Length; i++)
        {
            // The eight cells are spaced 100 apart on x, so Cell0 is at 0 and Cell7 at 700. Each
            // one also gets a Button and an Image.
            inventory.Cells[i] = Obj<ShopCell>("Cell" + i, inventory.transform, new Vector3(100 * i, 0, 0));
            inventory.Cells[i].gameObject.AddComponent<Button>();
            inventory.Cells[i].gameObject.AddComponent<Image>();
        }
        inventory.FirstBut = inventory.Cells[0].gameObject;

        // The page order is upgrade, inventory, combos, which differs from the order they were
        // built in.
        parent.pages = new[] { upgrade.gameObject, inventory.gameObject, combos.gameObject };
        parent.FirstBut = upgrade.FirstBut;
        return parent;
    }

    static But_imgChanger ImgChanger(Transform parent)
    {
        var changer = Obj<But_imgChanger>("Levels", parent);
        changer.imgs = new GameObject[5];
        // Five children, Level0 to Level4.
        for (int i = 0; i < changer.imgs.Length; i++) changer.imgs[i] = Obj("Level" + i, changer.transform);
        return changer;
    }

    public static ProCamera2D Camera()
    {
        // Placed at (0, 10, -10) and tagged MainCamera. ProCamera2D is added to the same object.
        var camera = Obj<Camera>("Main Camera", null, new Vector3(0, 10, -10));
        camera.tag = "MainCamera";
        return camera.gameObject.AddComponent<ProCamera2D>();
    }

    /// <summary>The player: body, state, health, the animated child with melee, and the weapons on the body.</summary>
    public static PlayerCotroller Player(Vector3 position)
    {
        // The root is on the player layer, so PlayerMask picks it up for checkpoints, doors and
        // enemy weapons.
        GameObject root = Obj("Player", null, position, PlayerLayer);
        root.tag = "Player";
        var body = root.AddComponent<Rigidbody>();
        var capsule = root.AddComponent<CapsuleCollider>();
        capsule.radius = 0.3f;
        capsule.height = 1.5f;
        // Centring the capsule at half its height of 1.5 puts its bottom at the root's origin:
        // 0.75 - 0.75 = 0.
        capsule.center = new Vector3(0, 0.75f, 0);
        var state = root.AddComponent<CharacterBehaviorState>();
        var parameters = root.AddComponent<CharacterBehaviorParameters>();
        parameters.DashForce = 0.4f; // units a frame: a 0.2 s dash goes about 5
        var health = root.AddComponent<HealthPlayer>();
        // The player starts at 100 health.
        health.CurrentHealth = 100;
        var player = root.AddComponent<PlayerCotroller>();
        player.BehaviorState = state;
        player.BehaviorParameters = parameters;
        player._HealthPlayer = health;
        player.m_Rigidbody = body;
        // The mask of the layer that Wall puts walls on.
        player.CollisionWallMask = WallMask;
        player.ImpulseForceKoef = 0.9f;
        // Two controllers, named Dream and RealWorld.
        player.animatorDream = new RuntimeAnimatorController { name = "Dream" };
        player.animatorRW = new RuntimeAnimatorController { name = "RealWorld" };

        GameObject animated = Obj("player_obj", root.transform, new Vector3(0, 0.5f, 0), PlayerLayer);
        player.player_obj = animated;
        // The Animator is added before PlayerClips, whose Awake looks the Animator up on this same
        // object. PlayerClips sends its events to this object, so CharacterMelee sits here to
        // receive them.
        player.m_Animator = animated.AddComponent<Animator>();
        animated.AddComponent<SpriteRenderer>();
        animated.AddComponent<TestScript>();
        animated.AddComponent<PlayerClips>();
        var melee = animated.AddComponent<CharacterMelee>();
        player._melee = melee;

        player.dustParticles = Obj("Dust", root.transform);
        player.shadowRW = Obj("ShadowRW", root.transform);
        player.shadowDream = Obj("ShadowDream", root.transform);
        player.longlight = Obj("LongLight", root.transform);
        player.spotLight = Obj<SpriteRenderer>("SpotLight", root.transform);
        player.dashEffectObj = Obj("DashEffect", root.transform);
        player.dashPointEffectObj = Effect("DashPoint");
        player.postImage_r = PostImage("PostImage_r");
        player.postImage_l = PostImage("PostImage_l");
        player.postImage_up = PostImage("PostImage_up");
        player.postImage_d = PostImage("PostImage_d");

        // Weapons: X has three hits, Y two skins, B three hits; each is a trigger box in front.
        melee.attacks_X_lv1 = Weapons("X", root, 2, 3);
        // The arguments are a colour number and a hit count. QteAttack takes the only weapon of a
        // one-long set.
        melee.attacks_Y_lv1 = Weapons("Y", root, 1, 2);
        melee.attacks_B_lv1 = Weapons("B", root, 0, 3);
        melee.QteAttack = Weapons("Qte", root, 2, 1)[0];
        // The same array as the X attacks, not a copy.
        melee.SwordColliders = melee.attacks_X_lv1;
        // Three empty slots, and combos and their rules start empty.
        melee.Magic = new GameObject[3];
        melee.combos = new GameObject[0];
        melee.combosRules = new string[0];
        melee.kick = Prefab("Kick");
        return player;
    }

    static GameObject PostImage(string name)
    {
        var image = Prefab<PostImage>(name);
        // The PostImage's spriteRenderer is a SpriteRenderer on its own object.
        image.spriteRenderer = image.gameObject.AddComponent<SpriteRenderer>();
        return image.gameObject;
    }

    static GameObject[] Weapons(string name, GameObject owner, int color, int count)
    {
        var weapons = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // On the body, not under the mirrored player_obj: RotateBullet turns the box toward the aim in world space.
            GameObject go = Obj(name + "_" + i, owner.transform, new Vector3(0, 0.5f, 0), PlayerLayer);
            // A 2-wide box centred 1 ahead on x spans x 0 to 2 from the body, so it reaches
            // forward only.
            Box(go, new Vector3(2f, 1.5f, 1.6f), true).center = new Vector3(1f, 0, 0);
            var weapon = go.AddComponent<LorlabexWeapon>();
            // Hits enemies and walls: 512 | 1024 = 1536.
            weapon.CollisionMask = EnemyMask | WallMask;
            weapon.Owner = owner;
            weapon.colorNum = color;
            weapon.ShockTime = 0.3f;
            weapon.KnockBackForce = 0.2f;
            weapon.RushFrontForce = 0.1f;
            // Four effect prefabs for each weapon, named from it: for X_0 they are XSlash,
            // XPreSlash, XHit and XHitBig.
            weapon.SlashEffect = Effect(name + "Slash");
            weapon.PreSlashEffect = Effect(name + "PreSlash");
            weapon.HitEffect = Effect(name + "Hit");
            weapon.HitEffect_Big = Effect(name + "HitBig");
            weapons[i] = go;
        }
        return weapons;
    }

    public static CheckPoint CheckPoint(Vector3 position)
    {
        var point = Obj<CheckPoint>("CheckPoint", null, position);
        // A 2-unit trigger cube that responds only to the player layer.
        Box(point.gameObject, new Vector3(2, 2, 2), true);
        point.CollisionMask = PlayerMask;
        // Three empty children are handed to the checkpoint as its on, off and not-found objects.
        point.enableObj = Obj("On", point.transform);
        point.disableObj = Obj("Off", point.transform);
        point.notFindObj = Obj("NotFound", point.transform);
        return point;
    }

    /// <summary>A battle room: entering its trigger area starts its waves.</summary>
    public static DreamRoomManager Room(string name, Transform parent, Vector3 position, Vector3 size)
    {
        var room = Obj<DreamRoomManager>(name, parent, position);
        Box(room.gameObject, size, true);
        room.gameObject.AddComponent<EnterZoneTrigger>().CollisionMask = PlayerMask;
        // Empty arrays rather than nulls, so Wave can read Length and grow them.
        room.Waves = new EnemyWaves[0];
        room.Doors = new DoorBase[0];
        return room;
    }

    public static EnemyWaves Wave(DreamRoomManager room, params EnemyControllerBase[] enemies)
    {
        // Named from the current count, so the first wave is Wave0. Each call copies the array
        // into one a slot longer and puts the new wave last.
        var wave = Obj<EnemyWaves>("Wave" + room.Waves.Length, room.transform);
        wave.enemyes = enemies;
        var waves = new EnemyWaves[room.Waves.Length + 1];
        room.Waves.CopyTo(waves, 0);
        waves[room.Waves.Length] = wave;
        room.Waves = waves;
        return wave;
    }

    public static Door Door(string name, Transform room, Vector3 localPosition)
    {
        GameObject go = Obj(name, room, localPosition);
        // A 1 by 2 by 2 trigger that responds only to the player. Its exit point lies 2 ahead on
        // the door's local z.
        Box(go, new Vector3(1, 2, 2), true);
        var door = go.AddComponent<Door>();
        door.CollisionMask = PlayerMask;
        door.ExitPoint = Obj("ExitPoint", go.transform, new Vector3(0, 0, 2)).transform;
        return door;
    }

    public static BoxCollider Wall(string name, Transform parent, Vector3 localPosition, Vector3 size) =>
        Box(Obj(name, parent, localPosition, WallLayer), size, false);

    /// <summary>A melee enemy: body with agent and health, the animated child with its melee and weapon.</summary>
    public static EnemyController MeleeEnemy(Transform parent, Vector3 localPosition)
    {
        GameObject root = Obj("MeleeEnemy", parent, localPosition, EnemyLayer);
        var capsule = root.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f;
        // The capsule's centre is raised to 1; its height is left as is.
        capsule.center = new Vector3(0, 1, 0);
        root.AddComponent<NavMeshAgent>();
        root.AddComponent<AIState>();
        var health = root.AddComponent<HealthEnemy>();
        health.CurrentHealth = 60;
        health.DamageNumber = DamageNumberPrefab();
        var enemy = root.AddComponent<EnemyController>();
        // Sets speed 2, attack distance 1.2 and a prepare timer of 0.3.
        enemy.DefaultParameters = new EnemyParameters { Speed = 2f, DistanceToAttack = 1.2f, PrepareToAttackTimer = 0.3f };
        enemy.CollisionWallMask = WallMask;
        // colorToHit is -1, unlike the 0 to 2 colour numbers given to the player's weapons.
        enemy.colorToHit = -1;

        GameObject animated = Obj("anim", root.transform, new Vector3(0, 0.5f, 0), EnemyLayer);
        // The Animator must come before EnemyClips, whose Awake looks it up on this object.
        // EnemyMelee sits alongside to receive the clip events.
        enemy.m_Animator = animated.AddComponent<Animator>();
        enemy.spriteRenderer = animated.AddComponent<SpriteRenderer>();
        animated.AddComponent<TestScript>();
        animated.AddComponent<EnemyClips>();
        var melee = animated.AddComponent<EnemyMelee>();
        enemy._EnemyMelee = melee;

        // The weapon deals 10 damage and its box is centred 0.8 ahead.
        melee.MeleeColliderSmall = EnemyWeapon("Enemy", melee.transform, root, 10, 0.8f).gameObject;
        return enemy;
    }

    /// <summary>An enemy's hit box under its melee object, reach ahead of it, hurting the player.</summary>
    public static EnemyWeapon EnemyWeapon(string name, Transform melee, GameObject owner, int damage, float reach)
    {
        GameObject weaponObj = Obj(name, melee, Vector3.zero, EnemyLayer);
        // The reach moves the box's centre along local x.
        Box(weaponObj, new Vector3(1.6f, 1.5f, 1.2f), true).center = new Vector3(reach, 0, 0);
        var weapon = weaponObj.AddComponent<EnemyWeapon>();
        weapon.CollisionMask = PlayerMask;
        weapon.Damage = damage;
        weapon.Owner = owner;
        weapon.ShockTime = 0.3f;
        weapon.KnockBackForce = 0.2f;
        weapon.SlashEffect = Effect(name + "Slash");
        weapon.PreAttackEffect = Effect(name + "PreAttack");
        weapon.HitEffect = Effect(name + "Hit");
        return weapon;
    }

    public static GameObject DamageNumberPrefab()
    {
        var number = Prefab<DamageNumber>("DamageNumber");
        // Three sets of digit images, one for each place.
        number.imagesFirst = Digits("First", number.transform);
        number.imagesSecond = Digits("Second", number.transform);
        number.imagesThird = Digits("Third", number.transform);
        return number.gameObject;
    }

    static GameObject[] Digits(string name, Transform parent)
    {
        // Ten children per set, named with their index from 0 to 9, and each is set inactive as
        // soon as it is made.
        var digits = new GameObject[10];
        for (int i = 0; i < digits.Length; i++)
        {
            digits[i] = Obj(name + i, parent);
            digits[i].SetActive(false);
        }
        return digits;
    }
}
