using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

public class CameraTests : EngineTest
{
    const int PlayerLayer = 8;

    /// <summary>What GameManager.Awake needs, the GameManager and the camera, which registers itself.</summary>
    static ProCamera2D BuildManagerAndCamera()
    {
        new GameObject("SoundManager").AddComponent<SoundManager>();
        new GameObject("BetweenSceneData").AddComponent<BetweenSceneData>();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.TargetCursor = new GameObject("TargetCursor");
        gm.TargetCursor.transform.parent = prefabs.transform;
        GameObject cam = new GameObject("Camera");
        cam.transform.position = new Vector3(0, 10, 0);
        return cam.AddComponent<ProCamera2D>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>The pieces PlayerCotroller, HealthPlayer and CharacterMelee read in Awake and Start.</summary>
    static PlayerCotroller BuildPlayer()
    {
        GameObject go = new GameObject("Player");
        go.layer = PlayerLayer;
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<CharacterBehaviorState>();
        go.AddComponent<HealthPlayer>();
        PlayerCotroller player = go.AddComponent<PlayerCotroller>();
        player.BehaviorParameters = go.AddComponent<CharacterBehaviorParameters>();
        player.player_obj = Child(go, "player_obj");
        player.m_Animator = player.player_obj.AddComponent<Animator>();
        player.dustParticles = Child(go, "dust");
        player.shadowRW = Child(go, "shadowRW");
        player.shadowDream = Child(go, "shadowDream");
        player.longlight = Child(go, "longlight");
        player.spotLight = Child(go, "spotLight").AddComponent<SpriteRenderer>();
        player._melee = go.AddComponent<CharacterMelee>();
        player._melee.QteAttack = Child(go, "QteAttack");
        return player;
    }

    static Door BuildDoor(GameObject room, Vector3 position)
    {
        GameObject go = Child(room, "Door");
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = true;
        Door door = go.AddComponent<Door>();
        door.CollisionMask = 1 << PlayerLayer;
        door.ExitPoint = Child(go, "ExitPoint").transform;
        door.ExitPoint.position = position + new Vector3(3, 0, 0);
        return door;
    }

    [Fact]
    public void J32_Door_moves_play_into_the_second_doors_room()
    {
        GameObject roomA = null, roomB = null;
        RoomManager managerB = null;
        Door doorA = null, doorB = null;
        PlayerCotroller player = null;
        ProCamera2D camera = null;
        UnityHost.Build(() =>
        {
            camera = BuildManagerAndCamera();
            player = BuildPlayer();
            camera.AddCameraTarget(player.transform);
            roomA = new GameObject("RoomA");
            roomA.AddComponent<RoomManager>().ifStartRoom = true;
            doorA = BuildDoor(roomA, new Vector3(5, 0, 0));
            roomB = new GameObject("RoomB");
            managerB = roomB.AddComponent<RoomManager>();
            doorB = BuildDoor(roomB, new Vector3(100, 0, 20));
            doorA.SecondDoor = doorB;
        });
        UnityHost.Frame();
        Assert.False(roomB.activeSelf);

        player.transform.position = doorA.transform.position;
        UnityHost.Frames(3);

        Assert.True(roomB.activeSelf);
        Assert.False(roomA.activeSelf);
        Assert.Same(managerB, GameManager.Instance.roomManager);
        Assert.Equal(new Vector3(103, 0, 20), player.transform.position);
        Assert.False(player.BehaviorState.InDoor);
        Assert.Equal(new Vector3(103, 10, 20), camera.transform.position);
    }

    [Fact]
    public void DoFadeIn_runs_ActionAfterFadeIn_after_its_time_and_pause()
    {
        ProCamera2D camera = null;
        UnityHost.Build(() => camera = BuildManagerAndCamera());
        UnityHost.Frame();

        GameManager.Instance.OnlyFadeInOut(1f, 0.5f);
        UnityHost.Seconds(1.1f);
        Assert.Equal(1f, camera.Fade);
        UnityHost.Seconds(0.3f);
        Assert.Equal(1f, camera.Fade);

        // The pause is over: ActionAfterFadeIn has started DoFadeOut(1).
        UnityHost.Seconds(0.3f);
        Assert.True(camera.Fade < 1f);
        UnityHost.Seconds(1f);
        Assert.Equal(0f, camera.Fade);
    }
}
