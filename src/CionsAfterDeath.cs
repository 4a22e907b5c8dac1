using UnityEngine;

/// <summary>
/// Spawns pickups where the owner stands, at y = 0, under the same parent. The spawns are either
/// spawnObjNum plain copies or, with chance randomChance, groups of ten worth cost 10 plus the
/// remaining singles.
/// </summary>
public class CionsAfterDeath : ActionAfterDeath {
	
	public bool		ifNoGroup = false;
	public float	randomChance = 1f;
	
	public override void DoIt(){
		// In no-group mode, spawnObjNum plain copies are spawned every time, ignoring
		// randomChance.
		if( ifNoGroup ){
			Vector3	spawnPos = transform.localPosition;
			spawnPos.y = 0;
			GameObject	spawnObject;
			
			for( int i = 0; i < spawnObjNum; i++){			
				spawnObject = Instantiate( spawnObj, spawnPos , transform.rotation );
				spawnObject.transform.SetParent ( transform.parent, false );
			}
			
			return;
		}
		
		if( Random.value < randomChance ){
			Vector3	spawnPos = transform.localPosition;
			spawnPos.y = 0;
		
			// spawnObjNum 23 gives 2 double-scale items sent SetCost 10 plus 3 normal ones.
			// SetParent with worldPositionStays false turns spawnPos, taken from localPosition,
			// into each item's local position.
			int	numIn10 = spawnObjNum / 10;
			int	numRest = spawnObjNum - numIn10 * 10;
			
			GameObject	spawnObject;
			for(int i = 0; i < numIn10; i++){	
				spawnObject = Instantiate( spawnObj, spawnPos , transform.rotation );
				spawnObject.transform.localScale = Vector3.one * 2f; 
				spawnObject.SendMessage("SetCost", 10);
				spawnObject.transform.SetParent ( transform.parent, false );
			}
			
			for(int i = 0; i < numRest; i++){	
				spawnObject = Instantiate( spawnObj, spawnPos , transform.rotation );
				spawnObject.transform.SetParent ( transform.parent, false );
			}
		}
	}
}
