/*
 * Advances a repair each frame while consertar is set (Estrutura sets it from the R key): it
 * raises the broken item's repair percentage on the structure's DescarregarCarga and shows the
 * progress; at 1 it marks the item fixed and charges the repair task's resources to the structure.
 */
using UnityEngine;

public class Bancada : MonoBehaviour
{   
    //Consegue consertar:
    public bool consertar;

    private Estrutura estrutura;

    // Start is called before the first frame update
    void Start()
    {
        estrutura = transform.parent.parent.GetComponent<Estrutura>();   

    }

    // Update is called once per frame
    void Update()
    {
        if (consertar){
            DescarregarCarga cargaEstrutura = estrutura.GetComponent<DescarregarCarga>();
            if (cargaEstrutura.item == null){
                return;
            }
            if (!cargaEstrutura.item.isBroken){
                return;
            }
            Player.player.darMarretada = true;
            // Progress is counted per frame, not per second: starting from 0, it takes 200 held
            // frames to reach 1.
            cargaEstrutura.item.porcentagemReparo += 0.005f;
            Inventario.inventario.BarraProgressoReparo(cargaEstrutura.Canvastarget, 
                                cargaEstrutura.item.porcentagemReparo);
            if (cargaEstrutura.item.porcentagemReparo >= 1){
                cargaEstrutura.item.porcentagemReparo = 1;
                cargaEstrutura.item.isBroken = false;
                cargaEstrutura.item.tarefas.tarefaReparo.reparado = true;
                estrutura.SubtraiRecursosEstrutura(cargaEstrutura.item.tarefas.tarefaReparo.listaRecursosNecessarios);
                Inventario.inventario.UIMostraTarefas();
                // With the slot empty and isBroken false, DescarregarCarga spawns the normal model
                // on the next frame.
                Destroy(cargaEstrutura.itemPrefab3D.GetChild(0).gameObject);
                Player.player.darMarretada = false;
                GameController.gameController.EnviarMensagemEvento("Item reparado!", new Color(160f/255f, 225f/255f, 1f, 1f));
            }
        }
        else{
            Player.player.darMarretada = false;
        }
    }
}
