/*
 * Inventory slot button that, when selected, stores the position of the resource it shows as the
 * selected index of either the structure or the player inventory, clearing the other selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using static GameController;

public class SlotInventarioUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Button currentButton;
    public Image image;
    public TextMeshProUGUI textQtd;
    public Recurso recurso;
    public Inventario inventario;
    public bool btnUIEstrutura;
 
    public void slotSelec()
    {
        VerificaBotaoSelecionado();
    }
    void VerificaBotaoSelecionado()
    {
        // The panel is chosen by the slot's parent: contentEstrutura means the structure's
        // resources, anything else the player's.
        if(transform.parent.gameObject == inventario.contentEstrutura.gameObject)
        {
            //UI estrutura

            for (int i = 0; i < inventario.estrutura.transfInventario.childCount; i++)
            {
                // The index is the child position under transfInventario whose Recurso points back
                // to this slot; a child without a Recurso makes this access throw.
                if (inventario.estrutura.transfInventario.GetChild(i).GetComponent<Recurso>().slotInventarioUI == this)
                {
                    inventario.slotSelecionadoEstrutura = i;
                    inventario.slotSelecionado = null;

                }
            }
            
        } else
        {
            //invetnario
            for (int i = 0; i < inventario.transfInventario.childCount; i++)
            {
                if (inventario.transfInventario.GetChild(i).GetComponent<Recurso>().slotInventarioUI == this)
                {
                    inventario.slotSelecionado = i;
                    inventario.slotSelecionadoEstrutura = null;
                }
            }
        }


    }

    /// <summary>
    /// The hover callbacks are empty; they only satisfy the pointer interfaces.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
