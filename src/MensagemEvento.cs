/*
 * Destroys itself after three seconds, easing each frame toward local height 300.
 */
using UnityEngine;

public class MensagemEvento : MonoBehaviour
{
    void Start()
    {
        Destroy(this.gameObject, 3);
    }

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, 300, 0), 0.02f);
    }
}
