/*
 * Polishes the item held by the parent structure's DescarregarCarga. While ligar is set, the disc
 * turns speedRotate degrees per frame.
 */
using UnityEngine;

public class MaquinaPolir : MonoBehaviour
{
    public Transform boinaGiratoria;
    public bool ligar;
    public int speedRotate;
    private Animator animator;
    public float timeToEnd;
    float timer = 0f;
    private Estrutura estrutura;
    void Start()
    {
        animator = this.GetComponent<Animator>();
        estrutura = transform.parent.parent.GetComponent<Estrutura>();
    }

    void Update()
    {
        if(ligar)
        {
            boinaGiratoria.localEulerAngles += new Vector3(0f, speedRotate, 0f);
            timer += Time.deltaTime;
            // After timeToEnd seconds it stops, sets the shared material's smoothness to 0.8,
            // flags the item polished, marks the polish task done and refreshes the task list.
            if(timer >= timeToEnd)
            {
                timer = 0f;
                ligar = false;
                PolirObjeto();
            }
        }
        Animacao();
    }

    void PolirObjeto(){
        estrutura.GetComponent<DescarregarCarga>().item.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_Smoothness", 0.8f);
        estrutura.GetComponent<DescarregarCarga>().item.isPolished = true;
        if(estrutura.GetComponent<DescarregarCarga>().item.tarefas.tarefaPolimento != null){
            estrutura.GetComponent<DescarregarCarga>().item.tarefas.tarefaPolimento.concluido = true;
        }
        Inventario.inventario.UIMostraTarefas();
    }

    void Animacao(){
        animator.SetBool("to polish", ligar);
    }
}
