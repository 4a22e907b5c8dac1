/*
 * Drives pickups, the upgrade menu, drops, keys, doors and the trader inside a running level built
 * by HubTest's constructor. Each test places objects on or near the player, advances frames,
 * seconds or key holds through UnityHost, and then reads state back from Game, the GUI manager,
 * the Lua variables and BetweenSceneData. KilledEnemy and ColourDoor are shared fixtures.
 * KilledEnemy builds an enemy, attaches its drop components during the build step, and burns it to
 * death. ColourDoor builds a closed door with separate trigger and solid boxes. Steps must run in
 * the written order, because zone triggers fire only on a later fixed step and most effects play
 * out over timed frames.
 */
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A level's managers, GUI, camera, input and the player at the origin, without rooms or enemies,
/// after its first frames. Pickups and zones are put on the player, so their triggers fire on the
/// next fixed step.
/// </summary>
public abstract class HubTest : EngineTest
{
    protected HubTest()
    {
        UnityHost.Build(() =>
        {
            Scenes.NewPrefabHolder();
            Scenes.Managers(Vector3.zero);
        });
        UnityHost.Frames(2);
    }

    /// <summary>The prompt icon an interactive object shows.</summary>
    protected static Animator Icon(Component owner) => Scenes.Obj<Animator>("Icon", owner.transform);

    /// <summary>
    /// The object the GUI event system has focused, or null when nothing is selected.
    /// </summary>
    protected static GameObject Selected => GUIManager.Instance.eventSystem.currentSelectedGameObject;

    /// <summary>Holds a key for some frames, then lets it go for a frame.</summary>
    protected static new void HoldFor(string key, int frames)
    {
        // The extra frame after the release means asserts that follow a HoldFor see a frame in
        // which the key is already up.
        EngineTest.HoldFor(key, frames);
        UnityHost.Frame();
    }
}

/// <summary>Loot, the upgrade menu, pickups, upgrades, coins, keys and doors, the trader.</summary>
public class ItemTests : HubTest
{
    /// <summary>
    /// Registers an item prefab in Game.ItemsDictionary so the inventory screen can find it by
    /// code; its info string is what infoText later shows for that item.
    /// </summary>
    static GameObject ItemPrefab(ItemCodeName code, string info)
    {
        var item = Scenes.Prefab<Item>("Item" + code);
        item.codeName = code;
        item.info = info;
        Game.ItemsDictionary.Add(item.gameObject);
        return item.gameObject;
    }

    [Fact]
    public void loot_goes_into_inventory_Lua_and_the_upgrade_screen()
    {
        // Both prefabs must exist before the screen opens, because its cells and info are looked
        // up from them. Chili is owned first, so it takes the first cell.
        ItemPrefab(ItemCodeName.Ricin, "Ricin: poison");
        ItemPrefab(ItemCodeName.Chili, "Chili");
        Game.AddInventoryItem(ItemCodeName.Chili);
        var loot = Zone<PickUpLoot>("Loot");
        loot.codeName = ItemCodeName.Ricin;
        loot.iconAnima = Icon(loot);
        // The Lua code runs when the loot is taken, as the "found" check below shows.
        loot.gameObject.AddComponent<LuaTrigger>().luaCode = "Variable[\"found\"] = \"ricin\"";
        // Three frames let the trigger fire on a fixed step and switch the prompt icon on.
        UnityHost.Frames(3);
        Assert.True(loot.iconAnima.GetBool("IfOn"));

        UnityHost.Tap("space");
        UnityHost.Frame();
        // Codes are appended in the order they were got, each followed by a comma: Chili's code
        // first, then that of the Ricin just picked up.
        Assert.Equal("8,3,", Game.inventoryItems);
        Assert.Equal("8,3,", DialogueLua.GetVariable("inventory").AsString);
        Assert.Equal("ricin", DialogueLua.GetVariable("found").AsString);
        // The same string is copied into the Lua variable and into BetweenSceneData at pickup,
        // with no separate save call.
        Assert.Equal("8,3,", BetweenSceneData.Instance.inventoryItems);

        // The wait covers the loot's pickup sequence; only after it is the loot gone, the upgrade
        // screen up and time frozen.
        UnityHost.Seconds(0.6f);
        Assert.True(loot == null);
        Assert.Equal(0f, Time.timeScale);
        var inventory = GUIManager.Instance.upgradeScr.GetComponentInChildren<InventoryScreen>();
        Assert.NotNull(inventory);
        Assert.Equal("Chili", inventory.infoText.text);
        // Focus starts on the first cell, so infoText shows the first item owned, not the one just
        // picked up.
        Assert.Equal(inventory.Cells[0].gameObject, Selected);
        // The new-item mark shows at the cell of the item just got.
        Assert.True(inventory.ItemGet.activeSelf);
        Assert.Equal(inventory.Cells[1].transform.position, inventory.ItemGet.transform.position);
    }

    [Fact]
    public void Inventory_codes_are_removed_whole_and_the_Lua_copy_follows()
    {
        // Removing the middle entry leaves the other two in order; removing the first then leaves
        // only the last. The Lua variable follows each removal.
        Game.AddInventoryItem(ItemCodeName.nitroglycerin);
        Game.AddInventoryItem(ItemCodeName.GaramMasala);
        Game.AddInventoryItem(ItemCodeName.BlackPepper);
        Game.RemoveInventoryItem(ItemCodeName.GaramMasala);
        Assert.Equal("12,2,", Game.GetInventoryObjects());
        Game.RemoveInventoryItem(ItemCodeName.nitroglycerin);
        Assert.Equal("2,", DialogueLua.GetVariable("inventory").AsString);
    }

    [Fact]
    public void upgrade_menu_pages_item_info_and_X_upgrade()
    {
        ItemPrefab(ItemCodeName.Ricin, "Ricin");
        ItemPrefab(ItemCodeName.Chili, "Chili");
        Game.AddInventoryItem(ItemCodeName.Ricin);
        Game.AddInventoryItem(ItemCodeName.Chili);
        // At 2 per step, the hold below spends 44 of this 45 and leaves 1, which is too little for
        // another step.
        Game.dreamMoney = 45;

        // Tab opens the menu on its upgrade page, pauses the game and focuses the first attack's
        // button.
        Press("tab");
        UpgInvParentScreen menu = GUIManager.Instance.upgradeScr;
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Paused);
        Assert.Equal("But_Upgrade_att1", Selected.name);

        // Holding X on the focused button turns money into that attack's experience, 2 at a time:
        // 22 steps, and attack 2 passes its price of 40 at 42, restarts at 0 on level 1 and gets 2 more.
        var upgrade = menu.GetComponentInChildren<UpgradeScreen>();
        // Moving focus to attack 2's button makes the held X act on attack 2 and leaves attack 1
        // at 0.
        upgrade.Energy_Attack2_but.Select();
        UnityHost.Hold("mouse 0");
        // 200 frames is far more than the 22 steps need, so this also checks that spending stops
        // once the money left is below 2.
        UnityHost.Frames(200);
        Assert.Equal(1, Game.dreamMoney);
        Assert.Equal(1, Game.levelOf_Attack2);
        Assert.Equal(2, Game.expa_Attack2);
        Assert.Equal(0, Game.expa_Attack1);
        // The level image moves on to frame 1, and the bar shows the 2 XP left over as 2/70.
        Assert.Equal(1, upgrade.energy_Attack2_Img.nowImgNum);
        Assert.Equal(2f / 70f, upgrade.Energy_Attack2.localScale.x, 3);

        // Still held: new money is not spent until X is pressed again.
        Game.dreamMoney = 10;
        UnityHost.Frames(30);
        Assert.Equal(10, Game.dreamMoney);
        UnityHost.Release("mouse 0");
        UnityHost.Frame();
        // A new hold after the release spends all 10 in five steps of 2. Attack 2 goes from 2 to
        // 12, and the money text reads 0.
        HoldFor("mouse 0", 45);
        Assert.Equal(0, Game.dreamMoney);
        Assert.Equal(12, Game.expa_Attack2);
        Assert.Equal("0", upgrade.energyText.text);

        // E steps through the pages: upgrade, inventory, shop combos, and round to upgrade again.
        // Q steps back one page.
        Press("e");
        var inventory = menu.GetComponentInChildren<InventoryScreen>();
        Assert.NotNull(inventory);
        Assert.Equal("Ricin", inventory.infoText.text);
        // Selecting a cell refreshes infoText from that item's prefab info.
        inventory.Cells[1].GetComponent<Button>().Select();
        Assert.Equal("Chili", inventory.infoText.text);
        // Only two items are owned, so the third cell is not interactable.
        Assert.False(inventory.Cells[2].GetComponent<Button>().interactable);

        Press("e");
        Assert.NotNull(menu.GetComponentInChildren<ShopComboScreen>());
        Press("e");
        Assert.NotNull(menu.GetComponentInChildren<UpgradeScreen>());
        Press("q");
        Assert.NotNull(menu.GetComponentInChildren<ShopComboScreen>());

        // Closing with Tab restores time scale 1 and takes the player out of the dialogue-zone
        // state.
        Press("tab");
        Assert.True(GUIManager.Instance.upgradeScr == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Player.BehaviorState.InDialogueZone);
    }

    [Fact]
    public void UpgradeZone_opens_the_menu_once_per_visit()
    {
        // The altar stands 6 units ahead, so the player starts outside it and each visit is a real
        // enter and exit.
        var altar = Zone<UpgradeZone>("Altar", new Vector3(0, 0, 6));
        altar.icon = Scenes.Obj("Icon", altar.transform);
        UnityHost.Frame();
        // Two passes show the menu can be opened again on every new entry.
        for (int visit = 0; visit < 2; visit++)
        {
            Player.transform.position = new Vector3(0, 0, 6);
            UnityHost.Frames(3);
            Assert.True(altar.icon.activeSelf);
            Press("space");
            Assert.NotNull(GUIManager.Instance.upgradeScr);
            Assert.Equal(0f, Time.timeScale);
            Press("tab");
            // A second Space while still inside does not reopen the menu.
            Press("space");
            Assert.True(GUIManager.Instance.upgradeScr == null);
            Player.transform.position = Vector3.zero;
            UnityHost.Frames(3);
            Assert.False(altar.icon.activeSelf);
        }
    }

    [Fact]
    public void weapon_pickups_hold_A_press_A_and_the_cut_in()
    {
        // weaponToGet is the value weaponsToUse is set to when this pickup is taken.
        var weapon = Zone<GetWeapon>("RedWeapon");
        weapon.weaponToGet = 2;
        weapon.iconAnima = Icon(weapon);
        weapon.powerIn = Scenes.Prefab("PowerIn");
        weapon.powerEnd = Scenes.Prefab("PowerEnd");
        weapon.gameObject.AddComponent<LuaTrigger>().luaCode = "Variable[\"weapon\"] = \"red\"";
        UnityHost.Frames(3);

        // Let go before doTime (1 s): nothing is taken.
        HoldFor("space", 30);
        Assert.Equal(1, Game.weaponsToUse);
        Assert.False(Player.BehaviorState.InDialogueZone);
        // 30 frames at 1/60 s is half a second, under doTime. 70 frames is about 1.17 s, past it,
        // so the weapon is taken, saved to BetweenSceneData and the Lua code runs.
        HoldFor("space", 70);
        Assert.Equal(2, Game.weaponsToUse);
        Assert.Equal(2, BetweenSceneData.Instance.weaponsToUse);
        Assert.Equal("red", DialogueLua.GetVariable("weapon").AsString);
        Assert.True(weapon == null);
        // The 3.5 s wait lets the first pickup finish before the second one is built.
        UnityHost.Seconds(3.5f);

        GameObject bullArt = Scenes.Obj("BullArt");
        bullArt.SetActive(false);
        // GetWeaponFast spawns this cut-in. targetToEnable lists the objects it switches on
        // partway through, here the hidden BullArt.
        var cutIn = Scenes.Prefab<Weapon2GETfadeInOut>("CutIn");
        cutIn.targetToEnable = new[] { bullArt };
        var fast = Zone<GetWeaponFast>("BlueWeapon");
        fast.weaponToGet = 3;
        fast.iconAnima = Icon(fast);
        fast.objToSpawn = cutIn.gameObject;
        fast.gameObject.AddComponent<LuaTrigger>();
        UnityHost.Frames(3);

        // A single press is enough here, unlike GetWeapon's hold.
        Press("space");
        Assert.Equal(3, Game.weaponsToUse);
        // By 1.1 s the pickup is gone and the screen is fully black, but the art is still off; it
        // turns on one second later.
        UnityHost.Seconds(1.1f);
        Assert.True(fast == null);
        Assert.Equal(1f, Game.Camera.Fade);
        Assert.False(bullArt.activeSelf);
        UnityHost.Seconds(1f);
        Assert.True(bullArt.activeSelf);
        // Black for the 2 s pause, then the fade out.
        UnityHost.Seconds(2f);
        Assert.Equal(0f, Game.Camera.Fade);

        // One with neither icon nor art is taken on entering.
        Zone<GetWeapon>("PlainWeapon", default, w => w.weaponToGet = 2);
        UnityHost.Frames(3);
        // weaponsToUse falls from 3 to 2, so a pickup sets the value rather than raising it.
        Assert.Equal(2, Game.weaponsToUse);
    }

    /// <summary>A melee enemy away from the player, with its drops, spawned and then burnt to death by a floor fire under it.</summary>
    static EnemyController KilledEnemy(System.Action<GameObject> drops)
    {
        EnemyController enemy = null;
        UnityHost.Build(() =>
        {
            Game.roomManager = Scenes.Obj<RoomManager>("Room");
            Game.roomManager.ifStartRoom = true;
            enemy = Scenes.MeleeEnemy(Game.roomManager.transform, new Vector3(6, 0, 6));
            // The drop components are added inside the build step, so they are on the enemy before
            // its first frame.
            drops(enemy.gameObject);
        });
        // 25 frames let the enemy's spawn clip end before the fire is laid under it.
        UnityHost.Frames(25);
        // With an enemy-only mask and damage 100, the burn hurts the enemy and never the player.
        HazardTests.Trap<GroundGorelka>(enemy.transform.position, new Vector3(2, 2, 2), g =>
        {
            g.CollisionMask = Scenes.EnemyMask;
            g.Damage = 100;
        });
        // Waits until the enemy reports death, within the limit passed to Until.
        Until(() => enemy.isDead, 1);
        return enemy;
    }

    [Fact]
    public void HP_upgrade_dropped_by_an_enemy_counts_toward_max_HP()
    {
        // upg_HP starts at 4, so the dropped upgrade is the fifth.
        Game.upg_HP = 4;
        KilledEnemy(enemy =>
        {
            var upgrade = Scenes.Prefab<UpgradeHp>("UpgradeHp");
            Scenes.Box(upgrade.gameObject, Vector3.one, true);
            upgrade.CollisionMask = Scenes.PlayerMask;
            var after = enemy.AddComponent<UpgradeAfterDeath>();
            after.upgradeObj = upgrade.gameObject;
            // spawnPos is the player's own transform, so the upgrade appears on the player and is
            // collected within the next frames.
            after.spawnPos = Player.transform;
            Game.parentRoomManager = Game.roomManager;
        });
        UnityHost.Frames(3);

        // The fifth upgrade adds 20 to the max and fills the player to it.
        HealthPlayer health = Player._HealthPlayer;
        Assert.Equal(5, Game.upg_HP);
        Assert.Equal(120, health.MaxHealth);
        Assert.Equal(120, health.CurrentHealth);
        Assert.Empty(Object.FindObjectsOfType<UpgradeHp>());

        // A new checkpoint's heal stops at the new max, and a restart there keeps it.
        health.CurrentHealth = 105;
        Scenes.CheckPoint(Vector3.zero);
        UnityHost.Frames(12);
        Assert.Equal(120, health.CurrentHealth);
        // 500 damage kills the player. After 2.1 s, Submit restarts at the new checkpoint, and the
        // max stays at 120.
        health.TakeDamage(500, 0.9f, 0, -1);
        UnityHost.Seconds(2.1f);
        Press("Submit");
        Assert.Equal(120, health.MaxHealth);
    }

    [Fact]
    public void mirror_held_gives_the_first_flagged_colour_XP_zoom_glitch_and_pose()
    {
        var mirror = Zone<MirrowUpgrade>("Mirror");
        mirror.iconAnima = Icon(mirror);
        mirror.mirrowColor = Scenes.Obj<SpriteRenderer>("Color", mirror.transform).gameObject;
        mirror.mirrowBroken = Scenes.Obj("Broken", mirror.transform);
        mirror.glichObj = Scenes.Obj("Glitch", mirror.transform);
        mirror.zoomObj = Scenes.Obj<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerZoom>("Zoom", mirror.transform);
        mirror.powerIn = Scenes.Prefab("PowerIn");
        mirror.powerEnd = Scenes.Prefab("PowerEnd");
        // Both blue and red are flagged; only the first flagged colour is rewarded, which the
        // assert checks as attack 1 getting 30 and attack 3 getting 0.
        mirror.ifBlue = mirror.ifRed = true;
        mirror.expaNum = 30;
        UnityHost.Frames(3);

        UnityHost.Hold("space");
        // 70 frames, about 1.17 s, holds Space long enough to take the mirror.
        UnityHost.Frames(70);
        Assert.Equal(30, Game.expa_Attack1);
        Assert.Equal(0, Game.expa_Attack3);
        Assert.Equal(1.8f, mirror.zoomObj.TargetZoom);
        Assert.True(mirror.glichObj.activeSelf);
        Assert.True(mirror.mirrowBroken.activeSelf);
        Assert.False(mirror.mirrowColor.activeSelf);
        Assert.True(Player.m_Animator.GetBool("UpgradeGetFly"));
        UnityHost.Release("space");

        // Once the effect ends, the zoom is back at 1 and the player has left the dialogue-zone
        // state.
        UnityHost.Seconds(3.5f);
        Assert.Equal(1f, mirror.zoomObj.TargetZoom);
        Assert.False(Player.BehaviorState.InDialogueZone);
    }

    static T CoinPrefab<T>(string name) where T : Coin
    {
        T coin = Scenes.Prefab<T>(name);
        // Fills the body, collider and animator fields that Coin reads. A drag of 8 makes each
        // body lose speed quickly after being pushed.
        coin.gameObject.layer = 12;
        coin.rigidBody = coin.gameObject.AddComponent<Rigidbody>();
        coin.rigidBody.drag = 8;
        coin.someCollider = coin.gameObject.AddComponent<SphereCollider>();
        coin.anima = coin.gameObject.AddComponent<Animator>();
        return coin;
    }

    [Fact]
    public void coins_from_a_dead_enemy_home_in_to_money_HP_and_XP()
    {
        Player._HealthPlayer.CurrentHealth = 50;
        KilledEnemy(enemy =>
        {
            // 12 coins: one worth 10 at double size and two worth 1.
            var money = enemy.AddComponent<CionsAfterDeath>();
            money.spawnObj = CoinPrefab<Coin>("Coin").gameObject;
            money.spawnObjNum = 12;
            var hp = enemy.AddComponent<CionsAfterDeath>();
            hp.spawnObj = CoinPrefab<CoinHP>("CoinHP").gameObject;
            // Each HP coin is worth 5, so two of them raise health from 50 to 60.
            hp.spawnObj.GetComponent<Coin>().cost = 5;
            hp.spawnObjNum = 2;
            hp.ifNoGroup = true;
            var xp = enemy.AddComponent<CionsAfterDeath>();
            var coinMP = CoinPrefab<CoinMP>("CoinMP");
            // expaColor 1 sends the XP to attack 2, one per coin, so 3 in all.
            coinMP.expaColor = 1;
            xp.spawnObj = coinMP.gameObject;
            xp.spawnObjNum = 3;
            xp.ifNoGroup = true;
        });
        UnityHost.Frame();
        // Eight coins in all: 3 money coins (10 + 1 + 1), 2 HP coins and 3 XP coins.
        Assert.Equal(8, Object.FindObjectsOfType<Coin>().Length);

        // Four seconds let every coin home in on the player and be collected.
        UnityHost.Seconds(4);
        Assert.Empty(Object.FindObjectsOfType<Coin>());
        Assert.Equal(12, Game.dreamMoney);
        Assert.Equal(60, Player._HealthPlayer.CurrentHealth);
        Assert.Equal(3, Game.expa_Attack2);
    }

    /// <summary>A closed door: a trigger box to touch, the solid box and the animator.</summary>
    static DoorWithAnima ColourDoor(int color, Vector3 position)
    {
        // The 2×2×2 trigger is what the player touches. boxCol, the thin solid box, is what an
        // opening door disables.
        var door = Scenes.Obj<DoorWithAnima>("Door" + color, null, position);
        Scenes.Box(door.gameObject, new Vector3(2, 2, 2), true);
        door.boxCol = Scenes.Box(door.gameObject, new Vector3(1, 2, 0.5f), false);
        door.anima = door.gameObject.AddComponent<Animator>();
        door.CollisionMask = Scenes.PlayerMask;
        door.ifDoorOpened = false;
        door.doorColor = color;
        return door;
    }

    /// <summary>
    /// A door counts as closed only while DoorOpen is false and its solid box is still enabled.
    /// </summary>
    static bool Closed(DoorWithAnima door) => !door.anima.GetBool("DoorOpen") && door.boxCol.enabled;

    [Fact]
    public void blue_key_opens_the_blue_and_keyless_doors_only()
    {
        // A key zone on the player is taken within two frames. Colour 2 sets only the blue flag.
        var key = Zone<KeyForDoor>("BlueKey");
        key.keyColor = 2;
        UnityHost.Frames(2);
        Assert.True(key == null);
        Assert.True(Game.ifHasKeyBlue);
        Assert.False(Game.ifHasKeyRed || Game.ifHasKeyGreen);

        // Colours 0-2 need their key, 3 never opens by touch, others need none.
        DoorWithAnima[] doors = null;
        // All five doors share one spot, so moving the player there touches every trigger at once.
        UnityHost.Build(() => doors = Enumerable.Range(0, 5).Select(c => ColourDoor(c, new Vector3(0, 0, 6))).ToArray());
        UnityHost.Frame();
        Player.transform.position = new Vector3(0, 0, 6);
        UnityHost.Seconds(0.3f);
        Assert.True(Closed(doors[0]) && Closed(doors[1]) && Closed(doors[3]));
        Assert.False(doors[2].boxCol.enabled || doors[4].boxCol.enabled);
        Assert.True(doors[2].anima.GetBool("DoorOpen") && doors[4].anima.GetBool("DoorOpen"));
    }

    [Fact]
    public void Plate_and_enemy_death_open_doors_from_the_puzzle()
    {
        DoorWithAnima plateDoor = null, arenaDoor = null;
        GroundButton plate = null;
        GroundPeak peak = null;
        UnityHost.Build(() =>
        {
            // Both doors use colour 3, which touch never opens, so only the plate and the enemy's
            // death can open them.
            plateDoor = ColourDoor(3, new Vector3(0, 0, 10));
            arenaDoor = ColourDoor(3, new Vector3(0, 0, 14));
            plate = Scenes.Obj<GroundButton>("Plate", null, new Vector3(-6, 0, 0));
            Scenes.Box(plate.gameObject, new Vector3(1, 1, 1), true);
            plate.CollisionMask = Scenes.PlayerMask;
            plate.doorToOpen = plateDoor.gameObject;
            plate.butUp = Scenes.Obj("Up", plate.transform);
            plate.butDown = Scenes.Obj("Down", plate.transform);
            peak = Scenes.Obj<GroundPeak>("Peak", null, new Vector3(-6, 0, 6));
            peak.anima = peak.gameObject.AddComponent<Animator>();
            Scenes.Box(peak.gameObject, Vector3.one, true);
            peak.gameObject.AddComponent<UnityEngine.AI.NavMeshObstacle>();
            // The plate's targets follow its state: the peak's ifOpen is true while the plate is
            // pressed and false after.
            plate.targets = new[] { peak };
        });
        // A second with the player away shows that no door opens on its own.
        UnityHost.Seconds(1);
        Assert.True(Closed(plateDoor));

        // Standing on the plate disables the door's solid box and switches the plate to its down
        // art.
        Player.transform.position = new Vector3(-6, 0, 0);
        UnityHost.Seconds(0.3f);
        Assert.False(plateDoor.boxCol.enabled);
        Assert.True(plate.butDown.activeSelf);
        Assert.True(peak.anima.GetBool("ifOpen"));

        // Stepping off closes the door again, 0.7 s later.
        Player.transform.position = Vector3.zero;
        UnityHost.Seconds(0.8f);
        Assert.True(Closed(plateDoor));
        Assert.True(plate.butUp.activeSelf);
        Assert.False(peak.anima.GetBool("ifOpen"));

        // OpenDoorAfterDeath opens its door when the enemy it is on dies.
        KilledEnemy(enemy => enemy.AddComponent<OpenDoorAfterDeath>().doorToOpen = arenaDoor.gameObject);
        UnityHost.Seconds(0.3f);
        Assert.False(Closed(arenaDoor));
    }

    [Fact]
    public void trader_zone_opens_the_shop_and_Tab_closes_it()
    {
        GameObject trader = Scenes.Obj("Trader", null, new Vector3(0, 0, 6));
        // SetParent with true keeps the zone's world position under the trader.
        Zone<Npc_Trader>("TradeZone", new Vector3(0, 0, 6)).transform.SetParent(trader.transform, true);
        UnityHost.Frame();

        // Two visits show that entering opens the shop again after Tab closed it.
        for (int visit = 0; visit < 2; visit++)
        {
            Player.transform.position = new Vector3(0, 0, 6);
            UnityHost.Frames(3);
            // Entering alone opens the upgrade page and stops time; no key press is needed.
            Assert.NotNull(GUIManager.Instance.upgradeScr.GetComponentInChildren<UpgradeScreen>());
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Player.BehaviorState.InDialogueZone);
            Press("tab");
            Assert.True(GUIManager.Instance.upgradeScr == null);
            Assert.Equal(1f, Time.timeScale);
            Player.transform.position = Vector3.zero;
            UnityHost.Frames(3);
        }
    }
}
