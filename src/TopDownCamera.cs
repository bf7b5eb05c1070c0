/*
 * Each frame after updates, places the camera above and behind the target along world axes and
 * aims it at the target.
 */
using UnityEngine;

public class TopDownCamera : MonoBehaviour
{
    public Transform target;
    public float height = 10f;
    public float distance = 20f;

    void Start()
    {
    }

    void LateUpdate()
    {
        Vector3 targetPosition = target.position;
        // E.g. a target at the origin with the default values puts the camera at (0, 10, -20).
        Vector3 newPosition = targetPosition - Vector3.forward * distance + Vector3.up * height;
        transform.position = newPosition;
        transform.LookAt(targetPosition);
    }
}
