/*
 * Each frame aims the object's forward axis directly away from the main camera.
 */
using UnityEngine;

public class OlhePCamera : MonoBehaviour 
{
    void Start () 
	{

    }

    void Update () 
	{
        Vector3 targetPosition = Camera.main.transform.position;

        transform.LookAt (transform.position + (transform.position - targetPosition));
    }
}
