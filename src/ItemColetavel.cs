/*
 * Each frame it checks a radius of 1 around the pickup for the Player tag and shows a prompt.
 * Pressing E gives the recurso to the player's Inventario as a pickup (false) and destroys this
 * object.
 */
using UnityEngine;

public class ItemColetavel : MonoBehaviour
{
    public Recurso recurso;
    void Start()
    {
        
    }

    void Update()
    {
        // The gizmo below draws the same radius of 1.
        Collider[] cols = Physics.OverlapSphere(transform.position, 1);
        foreach(var col in cols){
            if(col.tag == "Player"){
                GameController.gameController.EnviarMensagemRegra("Aperte E para coletar "+ recurso.name);
                if(Input.GetKeyDown(KeyCode.E)){
                    Player.player.GetComponent<Inventario>().AdicionarRecursoInventario(recurso, false);
                    GameController.gameController.EnviarMensagemEvento($"Coletou {recurso.quantidade} {recurso.name}", Color.green);
                    Destroy(this.gameObject);
                }
            }
        }
    }
    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(this.transform.position, 1);
    }
}
