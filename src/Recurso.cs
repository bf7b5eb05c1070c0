/*
 * Component holding a resource type, amount, sprite and inventory slot UI.
 */
using UnityEngine;
using static GameController;

public class Recurso : MonoBehaviour
{
    public GameController.Recurso tipoRecurso;
    public int quantidade;
    public Sprite sprite;
    public SlotInventarioUI slotInventarioUI;
}
