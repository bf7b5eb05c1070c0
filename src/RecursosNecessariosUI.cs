/*
 * One resource a repair needs, with its quantity and purchase cost; Reparo sums custoCompra.
 */
using UnityEngine;
using static GameController;

public class RecursosNecessariosUI : MonoBehaviour
{

     public GameController.Recurso tipoRecurso;
     public int quantidade;
     public bool concluido;
     public int custoCompra;

}
