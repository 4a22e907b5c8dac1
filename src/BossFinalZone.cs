/*
 * Starts the boss fight on the first entry by a collider whose layer is in CollisionMask: the
 * background music switches to the boss track and the assigned controller's StartBoss is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossFinalZone: MonoBehaviour {

    public LayerMask CollisionMask;
    bool ifUsed;


	public BossControllerBase bossController;

	void Awake () {
	
	}

	void OnTriggerEnter(Collider collider)
	{
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
		if(ifUsed)
        {
            return;
        }
		// Set before the music and StartBoss calls so every later entry returns early and the
		// fight starts only once.
		ifUsed = true;


        SoundManager.Instance.PlayBackgroundMusic(SoundManager.Instance.mus_Boss, false);

		bossController.StartBoss();
	}

	private IEnumerator WaitForEndGame()
	{
		// After four seconds the background music stops and a sound plays at this zone's position.
		yield return new WaitForSeconds(4);

		
        SoundManager.Instance.StopBackgroundMusic();

        SoundManager.Instance.PlaySoundByName("snd_wordsChange", transform.position); 
    }
}
