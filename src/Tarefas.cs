/*
 * Totals the rewards of a job's repair, polishing and painting tasks and shows the sum in the
 * inventory UI; the total refreshes only when CalculaRecompensaTotal is called.
 */
using UnityEngine;
using static GameController;

public class Tarefas : MonoBehaviour
{
    public Reparo tarefaReparo;
    public Polimento tarefaPolimento;
    public Pintura tarefaPintura;

    public int recompensaTotal;

    void Update()
    {
    }

    /// <summary>
    /// A task counts only if assigned and finished, using reparado for the repair and concluido for
    /// the others; e.g. finished repair 20, unfinished polishing and finished painting 8 show 28.
    /// </summary>
    public void CalculaRecompensaTotal()
    {
        int recompensaReparo=0;
        int recompensaPolimento=0;
        int recompensaPintura=0;

        if (tarefaReparo != null)
        {
            if (tarefaReparo.reparado)
            {
                recompensaReparo = tarefaReparo.recompensa;
            }
            
        }
        if (tarefaPolimento != null)
        {
            if (tarefaPolimento.concluido)
            {
                recompensaPolimento = tarefaPolimento.recompensa;
            }
        }
        if (tarefaPintura != null)
        {
            if (tarefaPintura.concluido)
            {
                recompensaPintura = tarefaPintura.recompensa;
            }
            
        }

        
        recompensaTotal = recompensaReparo + recompensaPolimento + recompensaPintura;
        // Inventario.inventario and its text field must be set before this is called.
        Inventario.inventario.textRecompensaTotal.text = recompensaTotal.ToString();

    }



}
