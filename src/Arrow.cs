/*
 * Moves the projectile each frame by frame-time-scaled velocity, then checks walls.
 */
using UnityEngine;

public class Arrow : BaseMagic
{
    public override void Update()
    {
        var time = Time.deltaTime / 0.01656635f;
        transform.position += velosity * speed * time;
        
        CheckWall();
    }
}
