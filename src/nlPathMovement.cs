using UnityEngine;

/// <summary>
/// Move between all current position and a new position, speeding up, cruising at max speed,
/// and decelerating
/// </summary>
[RequireComponent(typeof(nlMovingPlatform))]
public sealed class nlPathMovement : MonoBehaviour
{
    public Vector2 pos2;
    /// <summary>
    /// speed is the cruise speed and force the acceleration; both must be nonzero.
    /// </summary>
    public float speed, force;

    //easier to factor out costly calculations, at cost of code slightly more verbose
    private nlMovingPlatform _platform;
    private float time;
    private Vector3 pos1;
    private Vector2 delta;
    private float accelTime, totalTime, accelDist, normalDist;

    /// <summary>
    /// Corrects swapping points, ensures total time to complete travel, since
    /// forces/distances can differ.
    /// </summary>
    public void Start()
    {
        //compute travel
        pos1 = transform.position;
        delta = pos2 - (Vector2)pos1;
        // Time to reach cruise speed; e.g. speed 4, force 8 gives 0.5 s and 1 unit of distance.
        accelTime = speed / force;
        accelDist = accelTime * accelTime * force * 0.5f;
        // Becomes negative if the path is shorter than the speed-up and slow-down distance
        // together, and then the timings stop matching the motion.
        normalDist = delta.magnitude - accelDist * 2;
        // Example: a 10-unit path with speed 4 and force 8 gives cruising 8 units, so a total of 2
        // + 1 = 3 s one way.
        totalTime = (normalDist / speed) + (accelTime * 2);

        _platform = GetComponent<nlMovingPlatform>();
    }
    
    public void FixedUpdate()
    {
        //compute position from time
        time += Time.fixedDeltaTime;
        // A full cycle is out and back, twice the one-way time.
        if (time >= totalTime * 2)
        {
            time -= totalTime * 2;
        }

        float adjTime = time;
        if (adjTime >= totalTime)
        {
            //to backup can be same thing as move forwards in reverse
            adjTime = totalTime * 2 - adjTime;
        }

        float dist;
        if (adjTime < accelTime) // acceleration phase
        {
            //s = v^2/2a is only for velocity = 0, but since vel/force are never changed its applicable
            dist = adjTime * adjTime * force * 0.5f;
        }
        else if (adjTime > totalTime - accelTime) // deceleration phase
        {
            //use the same formula as before (instead of forming 2 new delta vectors) in
            //the reverse direction, then reverse velocity (to delta.magnitude - dist)
            float backwardsTime = totalTime - adjTime;
            float backwardsDist = backwardsTime * backwardsTime * force * 0.5f;
            
            //transform back to reverse direction
            dist = delta.magnitude - backwardsDist;
        }
        else // cruising phase
        {
            //scale to part of cruising phase and add acceleration phase
            dist = ((adjTime - accelTime) / (totalTime - accelTime * 2)) * normalDist + accelDist;
        }
        // Moves by the difference to the computed point instead of setting the position, so riders
        // are carried the same delta.
        _platform.Move(
            pos1 + (Vector3)(delta.normalized * dist) - transform.position
            );
    }
}
