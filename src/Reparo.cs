/*
 * Holds a repair task's state and, once at start, derives its reward from the purchase costs of
 * the required resources.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameController;

public class Reparo : MonoBehaviour
{

    public bool pronto_p_reparar;
    public bool reparado;
    public List<RecursosNecessariosUI> listaRecursosNecessarios;

    public int custoMinimo;
    public int somaCustos;

    public float porcentagemGanho;

    public int recompensa;

    private void Start()
    {
        somaCustos = 0;
        for (int i = 0; i < listaRecursosNecessarios.Count; i++)
        {
            somaCustos += listaRecursosNecessarios[i].custoCompra;
        }
        // The summed costs are scaled by porcentagemGanho, then custoMinimo is added and the
        // result rounded; e.g. costs 10 and 20, 0.5 and a minimum of 5 give 20.
        recompensa = Mathf.RoundToInt(somaCustos * porcentagemGanho + custoMinimo);

    }

}
