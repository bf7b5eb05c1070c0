/*
 * Component whose Start and two click handlers have empty bodies.
 */
using UnityEngine;

public class ReposicionarObjetos : MonoBehaviour
{
    void Start()
    {

    }

    public void OnClick()
    {
    }

    public void Clicando()
    {
    }


}
