/*
 * End-of-game screen. Start waits two seconds, plays a sound, waits half a second more and then
 * asks GameManager for a full restart. Exit quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalScreen : MonoBehaviour
{
    public GameObject FirstBut;

    void Start()
    {
        StartCoroutine(WaitForEndGame());
    }
    IEnumerator WaitForEndGame()
    {
        yield return new WaitForSeconds(2);
        SoundManager.Instance.PlaySoundByName("snd_wordsChange", transform.position);
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.DoFullGameRestart();
    }

    public void Restart()
    {
    }

    public void Exit()
    {
        Application.Quit();
    }
}
