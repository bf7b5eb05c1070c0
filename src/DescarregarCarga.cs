/*
 * Holds the item placed on a structure and keeps its 3D model in sync each frame. With an item
 * present and an empty itemPrefab3D, the broken or normal prefab is spawned there; with no item,
 * leftover models are destroyed. Other scripts read item, itemPrefab3D and Canvastarget to repair,
 * polish or paint.
 */
using UnityEngine;

public class DescarregarCarga : MonoBehaviour
{   
    public Item item;
    public Transform transfItemMesa;
    public float speed = 1f;
    public float hoverHeight = 1f;
    public Transform itemPrefab3D;
    public Transform Canvastarget;

    public bool hoverMouse;

    private Vector3 originalPosition;
    private bool isMouseOver = false;


    void Start()
    {
        originalPosition = transform.position;
    }
    void Update()
    {
        ManterObjetoItem();
    }

    private void ManterObjetoItem()
    {
        if (item == null)
        {
            if (itemPrefab3D != null)
            {
                if (itemPrefab3D.childCount > 0)
                {
                    // Only one child per holder goes each frame, and Destroy is deferred, so any
                    // extra children are removed on later frames.
                    Destroy(itemPrefab3D.GetChild(0).gameObject);
                }
                if (transfItemMesa.childCount > 0)
                {
                    
                    Destroy(transfItemMesa.GetChild(0).gameObject);
                }
                    return;
            }
        }
        else
        {
            // A model stays until something destroys it, so a state change such as a finished
            // repair shows only after the old model is removed.
            if (itemPrefab3D.childCount == 0)
            {
                MeshRenderer objetoInstanciado;
                if (item.isBroken)
                {
                    objetoInstanciado = Instantiate(item.prefab3dBroken, itemPrefab3D).
                                                        GetComponent<MeshRenderer>();
                }
                else
                {
                    objetoInstanciado = Instantiate(item.prefab3dNormal, itemPrefab3D).
                                                        GetComponent<MeshRenderer>();
                }
                // Uses the item's own material, so a per-item material, such as the one
                // GameController clones for each customer item, shows on the table.
                objetoInstanciado.sharedMaterial = item.GetComponent<MeshRenderer>().sharedMaterial;
            }
        }
    }

    void DestacarEstruturaEmHoverMouse()
    {
        if (isMouseOver)
        {
            Vector3 targetPosition = new Vector3(originalPosition.x, originalPosition.y + hoverHeight, originalPosition.z);
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * speed);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, originalPosition, Time.deltaTime * speed);
        }
    }

    void OnMouseEnter()
    {

        isMouseOver = true;
    }

    void OnMouseExit()
    {
        isMouseOver = false;
        // Also hides the right-click menu that GameController opens on these objects.
        GameController.gameController.desativarMenuBotaoDireito();
    }
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        float esferaRaio = 1f;
        Gizmos.DrawWireSphere(transform.position, esferaRaio);
    }
}
