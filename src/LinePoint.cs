/*
 * Moves this object toward nextPoint at two units per second, then snaps it back to startPoint on
 * arrival, repeating for as long as it updates.
 */
using UnityEngine;

public class LinePoint : MonoBehaviour {
    public Vector2 startPoint;
    public Vector2 nextPoint;
    private float speed = 2f;

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, nextPoint, speed * Time.deltaTime);
        
        // The Vector2 cast ignores z, so the loop restarts even if the object's z differs from
        // nextPoint's.
        if ((Vector2)transform.position == nextPoint)
        {
            transform.position = startPoint;
        }
    }
}
