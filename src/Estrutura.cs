/*
 * Runs a placed workshop structure each frame. It swaps its slot between the real model and a
 * placement ghost as movendoEstrutura changes. Depending on tipoEstrutura, it turns key presses
 * into flags on its model's machine script (Bancada, Serradeira, MaquinaPolir, MaquinaPintar) and
 * shows prompts through GameController. Interaction depends on Inventario.inventario.estrutura,
 * the structure whose inventory is open. It also owns the resource list that the saw checks for
 * Galho and that a finished repair deducts from.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;


using UnityEngine.UI;

public class Estrutura : MonoBehaviour
{    //Variveis estruturais
    public string nomeEstrutura;
    public GameController.Estrutura tipoEstrutura;
    public GameObject prefab3D;
    public GameObject prefabFicticio;
    /// <summary>
    /// Off while the structure is being moved, and on again once the real model is back.
    /// </summary>
    private BoxCollider boxCollider;


    //variaveis de inventario
    public List<Recurso> listaRecursos;
    public Transform transfInventario; //guarda todas as reservas la dentro
    public Transform slotPrefabEstrutura; //Espaco do inventario na UI
    public bool movendoEstrutura;

    [Header("UI estrutura processos info")]
    [SerializeField] RectTransform canvasBarraProgressoEstruturaIA;
    Transform posBarraProgressoEstrutura;
    float valueBarraProgressoEstrutura;
    float timerUpdatingBarraProgressoestrutura;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
    }
    void Update()
    {
        // Each type handler returns at once unless tipoEstrutura matches, so only one of them acts
        // per structure.
        MovendoEstrutura();
        Bancada();
        Serradeira();
        Polidora();
        Pintura();
    }

    void MovendoEstrutura(){
        if (movendoEstrutura){
            // If the structure is moving with an empty slot, there is nothing to swap and the
            // collider just stays off.
            if (slotPrefabEstrutura.childCount == 0) {
                boxCollider.enabled = false;
                return;
            }
            else if (!slotPrefabEstrutura.GetChild(0).gameObject.GetComponent<Construcao>()) {
                Destroy(slotPrefabEstrutura.GetChild(0).gameObject);
                Instantiate(prefabFicticio, slotPrefabEstrutura);
                boxCollider.enabled = false;
            }
        }
        else{
            // When not moving, an empty slot gets the real model, and a ghost is swapped back for
            // it.
            if (slotPrefabEstrutura.childCount == 0) {
                Instantiate(prefab3D, slotPrefabEstrutura);
                boxCollider.enabled = true;
                return;
            }
            else if (slotPrefabEstrutura.GetChild(0).gameObject.GetComponent<Construcao>()) {
                Destroy(slotPrefabEstrutura.GetChild(0).gameObject);
                GameObject GO = Instantiate(prefab3D, slotPrefabEstrutura);
                // Serradeira models get their back-reference to this structure here, when a ghost
                // is replaced.
                if (GO.GetComponent<Serradeira>()){
                    GO.GetComponent<Serradeira>().estrutura = this;
                }
                GetComponent<BoxCollider>().enabled = true;
            }
        }
        
    }
    void VisualizarInfosSerradeira(){
        // The canvas is shown only while a structure inventory is open and that structure is a
        // saw; if it is open for another type, the canvas keeps its last state.
        if (Inventario.inventario.abrirInventarioEstrutura){
            if (Inventario.inventario.estrutura.tipoEstrutura == GameController.Estrutura.Serradeira){
                //processos ativos serradeira
                canvasBarraProgressoEstruturaIA.gameObject.SetActive(true);
            }
        }
        else{
            canvasBarraProgressoEstruturaIA.gameObject.SetActive(false);
        }
    }
    void Bancada(){
        if (tipoEstrutura == GameController.Estrutura.Bancada){
            // Interaction requires this Bancada to be the open structure in the inventory.
            if (Inventario.inventario.estrutura == null){
                return;
            }
            if (Inventario.inventario.estrutura == this){
                DescarregarCarga cargaEstrutura = GetComponent<DescarregarCarga>();
                // Returning here leaves consertar as it was; Bancada.Update also stops on a null
                // item.
                if (cargaEstrutura.item == null){
                    return;
                }
                if (cargaEstrutura.item.isBroken){ //verifica se o item esta quebrado
                    if (cargaEstrutura.item.tarefas.tarefaReparo.pronto_p_reparar){
                        GameController.gameController.EnviarMensagemRegra("Consertar pressione R");
                        // Uses GetKey, not GetKeyDown, so consertar stays true only while R is
                        // held. Every other branch clears it, so the repair halts on release or
                        // when the item stops qualifying.
                        if (Input.GetKey(KeyCode.R)){
                            slotPrefabEstrutura.GetChild(0).GetComponent<Bancada>().consertar = true;
                        }
                        else{
                            slotPrefabEstrutura.GetChild(0).GetComponent<Bancada>().consertar = false;
                        }
                    }
                    else{
                        slotPrefabEstrutura.GetChild(0).GetComponent<Bancada>().consertar = false;
                    }
                }
                else{
                    slotPrefabEstrutura.GetChild(0).GetComponent<Bancada>().consertar = false;
                }
            }
        }
    }

    void Serradeira(){
        if (tipoEstrutura == GameController.Estrutura.Serradeira){
            if (Inventario.inventario.estrutura == null){
                return;
            }
            // Galho is the only resource the saw accepts.
            if (VerificaSeContemRecursoEstrutura(GameController.Recurso.Galho, out _)){ //verifica se tem galho dentro apenas
                if (Inventario.inventario.estrutura == this){
                    // The prompt and the E key work only after the saw's previous animation has
                    // finished; GetKeyDown sets ativarSerras once per press.
                    if (slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>().boolAnimacaoTerminou){
                        GameController.gameController.EnviarMensagemRegra("Aperte E para cortar material");
                        if (Input.GetKeyDown(KeyCode.E)){
                            slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>().ativarSerras = true;
                        }
                    }
                }
            }
            // Runs even without Galho, so the progress canvas follows the inventory state
            // regardless.
            VisualizarInfosSerradeira();
        }
    }

    void Polidora(){
        if (tipoEstrutura == GameController.Estrutura.Polidora){
            // Unlike Bancada and Serradeira, this only requires some structure inventory to be
            // open, not this one.
            if (Inventario.inventario.estrutura == null || GetComponent<DescarregarCarga>().item == null){
                return;
            }
            //verifica se o item esta quebrado
            if(GetComponent<DescarregarCarga>().item.isBroken){
                GameController.gameController.EnviarMensagemRegra("O objeto nao pode estar quebrado para polir");
                return;
            }
            if (GetComponent<DescarregarCarga>().item.isPolished){
                GameController.gameController.EnviarMensagemRegra("Aperte E para pegar");
            }
            else{
                GameController.gameController.EnviarMensagemRegra("Aperte R para polir");
                if (Input.GetKeyDown(KeyCode.R)){
                    // R only switches the polisher on; nothing here switches it off.
                    if (!slotPrefabEstrutura.GetChild(0).GetComponent<MaquinaPolir>().ligar){
                        slotPrefabEstrutura.GetChild(0).GetComponent<MaquinaPolir>().ligar = true;
                    }
                }
            }
        }
    }

    void Pintura(){
        if (tipoEstrutura == GameController.Estrutura.Pintura){
            if (Inventario.inventario.estrutura == null || GetComponent<DescarregarCarga>().item == null){
                return;
            }
            //verifica se o item esta quebrado
            if(GetComponent<DescarregarCarga>().item.isBroken){
                GameController.gameController.EnviarMensagemRegra("O objeto nao pode estar quebrado para pintar");
                return;
            }
            if (GetComponent<DescarregarCarga>().item.isPainted){
                GameController.gameController.EnviarMensagemRegra("Aperte E para pegar");
            }
            else{
                // Stops prompting once the painter's own isPainted flag is set, even before the
                // item's flag changes.
                if (!slotPrefabEstrutura.GetChild(0).GetComponent<MaquinaPintar>().isPainted){
                    GameController.gameController.EnviarMensagemRegra("Aperte R para pintar");
                    if (Input.GetKeyDown(KeyCode.R)){
                        slotPrefabEstrutura.GetChild(0).GetComponent<MaquinaPintar>().isPainted = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does a linear search for the first entry of tipoRecurso. A null list, an empty list or no
    /// match gives false with a null index. For example, searching [Madeira, Galho] for Galho gives
    /// true with nDaLista 1.
    /// </summary>
    public bool VerificaSeContemRecursoEstrutura(GameController.Recurso tipoRecurso, out int? nDaLista){

        if (listaRecursos != null){

            if (listaRecursos.Count > 0){
                for (int n = 0; n < listaRecursos.Count; n++){
                    if (tipoRecurso == listaRecursos[n].tipoRecurso){
                        nDaLista = n;
                        return true;
                    }
                }
            }
            nDaLista = null;
            return false;
        }else {
            nDaLista = null;
            return false;
        }
    }

    /// <summary>
    /// For each required resource, charges its quantity to the first entry of the same type and
    /// rewrites that slot's count; types the structure lacks are skipped. For example, 5 Madeira
    /// minus 3 leaves 2, while minus 5 leaves 0 and removes the entry.
    /// </summary>
    public void SubtraiRecursosEstrutura(List<RecursosNecessariosUI> recursosObjeto){
        for (int recursosNecessarios  = 0; recursosNecessarios < recursosObjeto.Count; recursosNecessarios ++){
            for (int recursosEstrutura  = 0; recursosEstrutura < listaRecursos.Count; recursosEstrutura ++){
                if (recursosObjeto[recursosNecessarios].tipoRecurso == listaRecursos[recursosEstrutura].tipoRecurso){
                    listaRecursos[recursosEstrutura].quantidade -= recursosObjeto[recursosNecessarios].quantidade;
                    listaRecursos[recursosEstrutura].slotInventarioUI.textQtd.text    //atualiza qtd na UI.
                                                    = listaRecursos[recursosEstrutura].quantidade.ToString();

                    // Only an exact 0 removes the entry, its UI slot and its GameObject; a
                    // negative count is kept.
                    if (listaRecursos[recursosEstrutura].quantidade == 0){
                        if (listaRecursos[recursosEstrutura].slotInventarioUI != null){
                            Destroy(listaRecursos[recursosEstrutura].slotInventarioUI.gameObject);}
                        Destroy(listaRecursos[recursosEstrutura].gameObject);           //Destroi o recurso
                        listaRecursos.Remove(listaRecursos[recursosEstrutura]);
                        // Breaking right after Remove keeps the shifted indices from being read.
                        break;
                    }
                    // Only the first matching entry is charged.
                    break;
                }
            }
        }
    }
}
