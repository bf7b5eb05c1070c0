/*
 * Painting task state: a completion flag and the reward Tarefas sums.
 */
using UnityEngine;
using static GameController;

public class Pintura : MonoBehaviour
{
    public bool concluido;
    public int recompensa;

}
