/*
 * Steps a room traffic light through timed colours while its zone is active. Each timing entry
 * waits x seconds, then applies colour y to the room and to the matching lamp. The sequence
 * repeats when ifCircle is set and otherwise stops after the last entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class SvetoforForRoom : SvetoforBase {

	/// <summary>
	/// For example, {(2,0),(3,1)} waits 2 seconds and shows colour 0, then waits 3 seconds and
	/// shows colour 1.
	/// </summary>
	public Vector2[] timing;
	int nowStep = 0;
    float changeColorTimer;

    bool ifUse = false;
    public GameObject[] colors;
    public bool ifCircle = true;

    public override void Start()
    {
        if (timing.Length > 0)
        {
            changeColorTimer = timing[nowStep].x;
        }
        SetSvetoforColor(-1);
    }

    void SetSvetoforColor(int someInt)
    {
        foreach (GameObject someCol in colors)
        {
            someCol.SetActive(false);
        }
        // A value of -1 leaves every lamp off.
        if (someInt == -1) return;
        colors[someInt].SetActive(true);
    }

    public override void StartZone()
    {
        print("start svetofor");
        ifUse = true;
        SetRoomColor(roomColor);
    }

    public override void StopZone()
    {
        nowStep = 0;
        // Rerunning Start after the reset reloads the first entry's wait and turns the lamps off.
        Start();
        print("stop svetofor");
        ifUse = false;
        SetRoomColor(-1);
    }

    void Update () {
        if (ifUse)
        {
            changeColorTimer -= Time.deltaTime;
            if(changeColorTimer < 0)
            {
                SetRoomColor((int)timing[nowStep].y);
                nowStep++;
                if (nowStep == timing.Length)
                {
                    if (!ifCircle) ifUse = false;
                    nowStep = 0;
                }
                changeColorTimer = timing[nowStep].x;
            }
        }
	}

    public override void SetRoomColor(int someInt)
    {
        // Values above 3 are treated as -1, which switches everything off.
        if (someInt > 3) someInt = -1;
        roomColor = someInt;
        SetSvetoforColor(roomColor);
        GameManager.Instance.roomManager.ChangeRoomColor(roomColor);
    }
}
