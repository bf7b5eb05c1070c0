/*
 * Handlers for the inventory canvas buttons. They move the selected resource between the player's
 * inventory and the open structure's inventory through Inventario, and close the panels. A
 * selected slot number is used as a child index into the matching inventory transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnInventario : MonoBehaviour
{
    /// <summary>
    /// Script de botao devera ficar no Canvas, pois sera ele quem gerencia os controles do inventario.
    /// </summary>

    public Inventario inventario;

    public void TransfereRecurso_p_Estrutura(){
        // slotSelecionado is nullable; a transfer needs a selection and at least one slot child.
        if (!inventario.slotSelecionado.HasValue)
            {
                return;
            }
            else{
                if (inventario.transfInventario.childCount > 0){
                    inventario.TransferirRecurso_Player_p_Estrutura(inventario.transfInventario.
                    GetChild(inventario.slotSelecionado.Value).GetComponent<Recurso>());
                }
            }
    }

    public void TransfereRecurso_p_Player(){
        // Without a structure slot selected, only a console message is printed.
        if (!inventario.slotSelecionadoEstrutura.HasValue)
        {
            print("selecione um slot trouxa");
        }
        else{
            if (inventario.estrutura.transfInventario.childCount > 0){
                inventario.TransferirRecurso_Estrutura_p_Player(inventario.estrutura.transfInventario.
                    GetChild(inventario.slotSelecionadoEstrutura.Value).GetComponent<Recurso>());
            }
        }
    }

    public void FecharInventarioPlayer(){
        inventario.abrirInventarioPlayer = false;
        inventario.UIInventario.SetActive(false);
        
        inventario.abrirInventarioEstrutura = false;
        inventario.UIInventarioEstrutura.SetActive(false);
        }
    public void FecharInventarioEstrutura(){
        inventario.abrirInventarioEstrutura = false;
        inventario.UIInventarioEstrutura.SetActive(false);
        // Closing the structure panel always closes the player panel too.
        FecharInventarioPlayer();
        }
}
