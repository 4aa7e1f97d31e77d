/*
 * Drifts the object toward random points near its home position, choosing a new point every two to
 * three seconds, but only moves while lerping is true.
 */
using UnityEngine;


public class MovingDecal : MonoBehaviour
{
    private Vector3 origin;
    private Vector3 target;
    public bool lerping;
    private float rate = 0.005f;

    void Start()
    {
        origin = transform.position;
        // The integer overload excludes 300, so the repeat interval runs from 2.00 to 2.99
        // seconds.
        int randomAmount = Random.Range(200, 300);

        float finalVal = randomAmount / 100f; // we need floats

        InvokeRepeating("ChangeTarget", 0.1f, finalVal);
    }

    void Update()
    {
        if (lerping)
        {
            // Moves 0.5% of the remaining gap each frame, so the speed depends on frame rate.
            transform.position = Vector3.Lerp(transform.position, target, rate);
        }
    }

    public void startLerping(Vector3 targetPosition)
    {
        transform.position = targetPosition;
        // Later targets are picked around this new position.
        origin = transform.position;
        lerping = true;
    }

    public void stopLerping()
    {
        lerping = false;
    }

    void ChangeTarget()
    {
        float randomX = Random.Range(-0.96f, 0.96f);
        float randomY = Random.Range(-0.96f, 0.96f);
        target = new Vector3(origin.x + randomX, origin.y + randomY, origin.z);
    }
}
