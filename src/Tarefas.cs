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
    /// A task that is null or not finished adds 0. Repair checks reparado, while the other tasks
    /// check concluido. The total is overwritten each call, so calling it again does not add twice.
    /// </summary>
    public void CalculaRecompensaTotal()
    {
        int tempRepNec=0;
        int tempPol=0;
        int tempPin=0;

        if (tarefaReparo != null)
        {
            if (tarefaReparo.reparado)
            {
                tempRepNec = tarefaReparo.recompensa;
            }
            
        }
        if (tarefaPolimento != null)
        {
            if (tarefaPolimento.concluido)
            {
                tempPol = tarefaPolimento.recompensa;
            }
        }
        if (tarefaPintura != null)
        {
            if (tarefaPintura.concluido)
            {
                tempPin = tarefaPintura.recompensa;
            }
            
        }

        
        recompensaTotal = tempRepNec + tempPol + tempPin;
        // Needs Inventario.inventario to be set.
        Inventario.inventario.textRecompensaTotal.text = recompensaTotal.ToString();

    }



}
