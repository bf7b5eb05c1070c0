/*
 * Holds an item's data: its name, normal and broken models, the broken, painted and polished
 * flags, its prices, description, repair percentage and tasks.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public string itemName;
    public GameObject prefab3dNormal;
    public GameObject prefab3dBroken;
    public bool isBroken;
    public bool isPainted;
    public bool isPolished;
    public int precoReparo;
    public int precoVenda;
    public int precoCompra;
    public string descricao;
    public float porcentagemReparo;
    public Tarefas tarefas;
    void Start()
    {
    }
}
