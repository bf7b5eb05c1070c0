/*
 * Paints the item held by the parent structure's DescarregarCarga. Start expects an Estrutura two
 * levels up and registers a fixed child slot as that structure's itemPrefab3D.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaquinaPintar : MonoBehaviour
{
    public Estrutura estrutura;
    public bool isPainted;
    public int tempoPintura;
    public Transform slotPrato;
    float timer = 0f;
    Animator animator;
    void Start()
    {
        animator = this.GetComponent<Animator>();
        estrutura = transform.parent.parent.GetComponent<Estrutura>();
        slotPrato = transform.GetChild(4).GetChild(0).GetChild(0);
        estrutura.GetComponent<DescarregarCarga>().itemPrefab3D = slotPrato;
    }

    void Update()
    {
        // While isPainted is set, the plate turns one degree per frame. After tempoPintura
        // seconds, the item's shared material gets the new base colour, the item is flagged
        // painted, the paint task is marked done and the task list is refreshed.
        if(isPainted)
        {
            timer += Time.deltaTime;
            slotPrato.eulerAngles += Vector3.up;
            if(timer >= tempoPintura){
                slotPrato.eulerAngles =  Vector3.Lerp(slotPrato.eulerAngles, Vector3.up, 0.1f);
                PintarObjeto();
                if(estrutura.GetComponent<DescarregarCarga>().item.tarefas.tarefaPintura != null)
                {
                    estrutura.GetComponent<DescarregarCarga>().item.tarefas.tarefaPintura.concluido = true;
                }
                Inventario.inventario.UIMostraTarefas();
                // Half a second later, the coroutine resets the timer and clears isPainted.
                StartCoroutine(timeFinalizar());
            }
        }
        Animacao();
    }

    void Animacao(){
        // The animator's "to paint" bool follows isPainted on every frame.
        animator.SetBool("to paint", isPainted);
    }

    IEnumerator timeFinalizar(){
        yield return new WaitForSeconds(0.5f);
        timer = 0f;
        isPainted = false;
    }

    void PintarObjeto(){
        estrutura.GetComponent<DescarregarCarga>().item.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_BaseColor", new Color(0.2135991f, 0.547955f, 0.6037736f, 1f));
        estrutura.GetComponent<DescarregarCarga>().item.isPainted = true;
    }
    
    void AlterarTextura()
    {
        estrutura.GetComponent<DescarregarCarga>().item.GetComponent<MeshRenderer>().sharedMaterial.SetTexture("_BaseMap", GameController.gameController.spriteTeste.texture);
        estrutura.GetComponent<DescarregarCarga>().item.isPainted = true;
    }
}
