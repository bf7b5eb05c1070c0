/*
 * Central singleton for money, on-screen prompts, popups that follow world objects and customer
 * spawning, reached through the static gameController set in Awake. Update ticks each popup and
 * message timer and spawns a customer every intervaloInstancCliente seconds, on a random route
 * with a copy of a random listaItem entry. It also turns right clicks on DescarregarCarga objects
 * into the right-click menu. Other scripts call the EnviarMensagem methods each frame, and a
 * prompt stays visible only while it keeps being re-sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameController : MonoBehaviour
{
    public enum Recurso{
        Madeira,
        Galho,
        Metal,
        Cimento,

    }
    
    public enum Estrutura{
        Serradeira,
        Bancada,
        Polidora,
        Pintura,
    }

    /// <summary>
    /// Set in Awake, which runs before any Start, so other scripts can use it from Start on; a
    /// later instance would overwrite it.
    /// </summary>
    public static GameController gameController;
    public GameObject marreta;

    [Header("Area de construção")]
    public GameObject GOChao;
    public Transform parentPointsChaoConstrucao;

    [Space]
    [Header("UI Interface usuario")]
    public Transform CanvasUI;
    public Text textCarteiraPlayer;
    int CarteiraPlayer;

    [Header("Prefabs de Itens")]
    public List<Item> listaItem;
    
    [Header("Texturas")]
    public Sprite spriteTeste;



    [Header("Prefabs Recursos")]
    public GameObject GOMadeira;
    public GameObject GOGalho;
    public GameObject GOCimento;


    [Header("Prefabs de Estruturas")]
    public GameObject estruturaBancada;
    public GameObject bancada;
    public GameObject bancadaFicticia;

    [Header("Clientes")]
    public bool instanciarClientes;
    public GameObject cliente1;

    [Header("Rotas Cliente")]
    public List<Transform> RotasCliente;


    public float intervaloInstancCliente;
    float timerInstantCliente;

    [Header("UI Cara de bravo")]
    [SerializeField] RectTransform canvasCaraBravo;
    Transform posBarraCaraBravo;
    float timerUpdatingCaraBravo;


    [Header("UI Menu botao direito")]
    [SerializeField] RectTransform canvasMenuBotaoDireito;
    Transform posMenuBotaoDireito;
    float timerUpdatingMenuBotaoDireito;

    [Header("UI InventarioUI")]
    public GameObject slotInventarioUIPrefab;

    [Header("UI Mensagens e Text")]
    [SerializeField] GameObject textMensagemRegra;
    string stringMensagemRegra;
    float timerUpdatingMensagemRegra;
    [SerializeField] GameObject textMensagemRegraEstrutura;
    string stringMensagemRegraEstrutura;
    float timerUpdatingMensagemRegraEstrutura;
    [SerializeField] GameObject textMensagemMoverEstrutura;
    string stringMensagemMoverEstrutura;
    float timerUpdatingMensagemMoverEstrutura;

    [SerializeField] GameObject textMensagemEvento;
    string stringMensagemEvento;
    float timerUpdatingMensagemEvento;

    private void Awake() {
        gameController = this;
            }

    void Start()
    {
        // Spawns the first customer on route 0 with item 0; both lists need at least one entry or
        // the indexer throws.
        InstanciarCliente(cliente1, RotasCliente[0], listaItem[0]);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !Inventario.inventario.abrirInventarioPlayer){ 
            Application.Quit();
        }
        ConfigCaraBravo();
        ExibirMensagemRegra();
        ExibirMensagemRegraEstrutura();
        ExibirMensagemMoverEstrutura();
        ExibirMensagemEvento();
        ExibirMenuBotaoDireito();
        InstanciarClientesAleatoriamente();
        DetectarMouseClick();
    }
    public void MostrarMenuBotaoDireito(Transform target){
        posMenuBotaoDireito = target;
        // Converts the target's world position to screen space so the menu sits over the object.
        Vector3 menuPosition = Camera.main.WorldToScreenPoint(posMenuBotaoDireito.position); 
        canvasMenuBotaoDireito.position = menuPosition;
        timerUpdatingMenuBotaoDireito = 0;
        canvasMenuBotaoDireito.gameObject.SetActive(true);
    }

    public void desativarMenuBotaoDireito(){
        canvasMenuBotaoDireito.gameObject.SetActive(false);
    }

    void ExibirMenuBotaoDireito(){
        if (posMenuBotaoDireito == null) {
            return;
        }
        Vector3 menuPosition = Camera.main.WorldToScreenPoint(posMenuBotaoDireito.position); 
        canvasMenuBotaoDireito.position = menuPosition;
        timerUpdatingMenuBotaoDireito += Time.deltaTime;
        // Auto-hides 8 s after the last MostrarMenuBotaoDireito. desativarMenuBotaoDireito hides
        // the canvas but keeps the target, so this timer still runs until it clears the target.
        if (timerUpdatingMenuBotaoDireito >= 8) {
            canvasMenuBotaoDireito.gameObject.SetActive(false);
            posMenuBotaoDireito = null;
        }
    }

    void InstanciarClientesAleatoriamente()
    {
        timerInstantCliente += Time.deltaTime;
        // The timer resets to 0 instead of subtracting the interval, so any excess time is
        // dropped. Integer Random.Range excludes its upper bound, so any valid route and item
        // index can come out.
        if (timerInstantCliente >= intervaloInstancCliente){
            InstanciarCliente(cliente1, RotasCliente[UnityEngine.Random.Range(0, RotasCliente.Count)], listaItem[UnityEngine.Random.Range(0, listaItem.Count)]);
            timerInstantCliente = 0;
        }
    }
    void InstanciarCliente(GameObject clienteModel, Transform rota, Item item){
        // With spawning off, the timer keeps cycling and only the instantiation is skipped.
        if (!instanciarClientes){
            return;
        }
        GameObject cliente = Instantiate(clienteModel);
        cliente.GetComponent<NPCController>().TransfRota = rota;
        // The customer starts at the first child point of its route.
        cliente.transform.position = cliente.GetComponent<NPCController>().TransfRota.GetChild(0).position;
        addItemInventario(null, cliente.GetComponent<NPCController>(), item);
    }

    public static void addItemInventario(Player player, NPCController npcController, Item item){

        // Only the customer path is handled. With player null, a copy of the template item goes
        // into the NPC's hand and its fields are copied; a non-null player leaves everything
        // unchanged.
        if (player == null){
            GameObject objetoInstanciado = Instantiate(item.gameObject, npcController.slotItemMao);
            objetoInstanciado.name = item.itemName;
            Item itemInventario = objetoInstanciado.GetComponent<Item>();
            itemInventario.itemName = item.itemName;
            itemInventario.prefab3dNormal = item.prefab3dNormal; //itemInventario fica com os objetos da lista
            itemInventario.prefab3dBroken = item.prefab3dBroken;

            itemInventario.porcentagemReparo = item.porcentagemReparo;
            itemInventario.precoCompra    = item.precoCompra;
            itemInventario.precoVenda     = item.precoVenda;
            itemInventario.precoReparo    = item.precoReparo;
            itemInventario.isBroken    = item.isBroken;
            itemInventario.descricao    = item.descricao;
            
            // Each customer item gets its own clone of the normal prefab's material, so later
            // changes to it affect only this item and, through DescarregarCarga's sharing, its
            // table model.
            Material mat = Instantiate(item.prefab3dNormal.GetComponent<MeshRenderer>().sharedMaterial);
            itemInventario.gameObject.GetComponent<MeshRenderer>().sharedMaterial = mat;
            npcController.item = itemInventario;
        }
    } 
    public void MostrarCaraBravo(Transform target){
        posBarraCaraBravo = target;
        timerUpdatingCaraBravo = 0;
        canvasCaraBravo.gameObject.SetActive(true);
    }

    void ConfigCaraBravo()
    {
        if (posBarraCaraBravo == null)
        {
            return;
        }

        Vector3 caraBravoPosition = Camera.main.WorldToScreenPoint(posBarraCaraBravo.position); 
        canvasCaraBravo.position = caraBravoPosition;

        timerUpdatingCaraBravo += Time.deltaTime;
        // The angry face follows its target for 2 s after the last MostrarCaraBravo, then hides
        // and drops the target.
        if (timerUpdatingCaraBravo >= 2)
        {
            canvasCaraBravo.gameObject.SetActive(false);
            posBarraCaraBravo = null;
        }
    }
    public void AddOuSub_DinheiroCarteiraPlayer(int valor){
        // valor may be negative to spend money. The floating copy shows valor followed by '+', so
        // 30 shows as '30+'.
        CarteiraPlayer += valor;
        textCarteiraPlayer.text = "Grana: " + CarteiraPlayer.ToString();
        textMensagemEvento.SetActive(true);
        GameObject copiaMensagem = Instantiate(textMensagemEvento, CanvasUI);
        copiaMensagem.GetComponent<Text>().text = valor.ToString() + "+";
        copiaMensagem.GetComponent<Text>().color = new Color(240f / 255f, 240f/255, 120f/255f); //amarelinho decepcionad
    }
    public void EnviarMensagemEvento(string mensagemEvento, Color corTexto)
    {
        if (!string.IsNullOrEmpty(mensagemEvento))
        {
            stringMensagemEvento = mensagemEvento;
            textMensagemEvento.SetActive(true);
            timerUpdatingMensagemEvento = 0;
            // Each call also spawns a separate copy of the template under CanvasUI with the given
            // text and colour, while the template itself hides after 0.1 s.
            GameObject copiaMensagem = Instantiate(textMensagemEvento, CanvasUI);
            copiaMensagem.GetComponent<Text>().text = mensagemEvento;
            copiaMensagem.GetComponent<Text>().color = corTexto;
        }
    }
    void ExibirMensagemEvento()
    {

        // Timers stop growing just past 10 s. Once a timer passes 0.1 s the message hides and its
        // text is cleared, so at 60 fps a prompt lasts about 6 frames after the last send.
        if (timerUpdatingMensagemEvento <= 10)
        {
            timerUpdatingMensagemEvento += Time.deltaTime;
        }

        if (timerUpdatingMensagemEvento >= 0.1f)
        {
            textMensagemEvento.SetActive(false);
            stringMensagemEvento = "";
        }

        textMensagemRegra.GetComponent<Text>().text = stringMensagemRegra;

    }
    public void EnviarMensagemRegra(string mensagemRegra)
    {
        // Null or empty text is ignored, so the current prompt is not reset.
        if (!string.IsNullOrEmpty(mensagemRegra))
        {
            stringMensagemRegra = mensagemRegra;
            textMensagemRegra.SetActive(true);
            timerUpdatingMensagemRegra = 0;
        }
    }
    void ExibirMensagemRegra()
    {

        if (timerUpdatingMensagemRegra <= 10)
        {
            timerUpdatingMensagemRegra += Time.deltaTime;
        }

        if (timerUpdatingMensagemRegra >= 0.1f)
        {
            textMensagemRegra.SetActive(false);
            stringMensagemRegra = "";
        }

        // Rewritten every frame, so the label always mirrors the stored string, which is empty
        // once hidden.
        textMensagemRegra.GetComponent<Text>().text = stringMensagemRegra;

    }
    public void EnviarMensagemRegraEstrutura(string mensagemRegraEstrutura)
    {
        if (!string.IsNullOrEmpty(mensagemRegraEstrutura))
        {
            stringMensagemRegraEstrutura = mensagemRegraEstrutura;
            textMensagemRegraEstrutura.SetActive(true);
            timerUpdatingMensagemRegraEstrutura = 0;
        }
    }
    /// <summary>
    /// Uses the same scheme as the rule prompt, for the structure-specific label.
    /// </summary>
    void ExibirMensagemRegraEstrutura()
    {

        if (timerUpdatingMensagemRegraEstrutura <= 10)
        {
            timerUpdatingMensagemRegraEstrutura += Time.deltaTime;
        }

        if (timerUpdatingMensagemRegraEstrutura >= 0.1f)
        {
            textMensagemRegraEstrutura.SetActive(false);
            stringMensagemRegraEstrutura = "";
        }

        textMensagemRegraEstrutura.GetComponent<Text>().text = stringMensagemRegraEstrutura;

    }
    public void EnviarMensagemMoverEstrutura(string mensagemMoverEstrutura)
    {
        if (!string.IsNullOrEmpty(mensagemMoverEstrutura))
        {
            stringMensagemMoverEstrutura = mensagemMoverEstrutura;
            textMensagemMoverEstrutura.SetActive(true);
            timerUpdatingMensagemMoverEstrutura = 0;
        }
    }
    void ExibirMensagemMoverEstrutura()
    {

        if (timerUpdatingMensagemMoverEstrutura <= 10)
        {
            timerUpdatingMensagemMoverEstrutura += Time.deltaTime;
        }

        if (timerUpdatingMensagemMoverEstrutura >= 0.1f)
        {
            textMensagemMoverEstrutura.SetActive(false);
            stringMensagemMoverEstrutura = "";
        }

        textMensagemMoverEstrutura.GetComponent<Text>().text = stringMensagemMoverEstrutura;

    }
    /// <summary>
    /// Static, so it reaches the instance through gameController.
    /// </summary>
    static void DetectarMouseClick()
    {
        if (Input.GetMouseButtonDown(1))
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = Camera.main.nearClipPlane;
            Ray ray = Camera.main.ScreenPointToRay(mousePos);
            // The mask -9 has every bit set except bit 3, so colliders on layer 3 are skipped;
            // only the nearest hit is tested.
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, -9))
            {
                GameObject hitObject = hit.collider.gameObject;
                // Only objects carrying DescarregarCarga open the menu, anchored to the hit
                // object.
                if (hitObject.GetComponent<DescarregarCarga>()){
                    gameController.MostrarMenuBotaoDireito(hitObject.transform);
                }
                
            }
        }
    }
}
