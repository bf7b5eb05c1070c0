using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Inventario : MonoBehaviour
{
    /// <summary>
    /// Set in Start; other scripts reach this component through it, so it is null until this
    /// component's Start has run.
    /// </summary>
    public static Inventario inventario;
    [Header("Inventario do player")]
    public GameObject UIInventario;
    /// <summary>
    /// Parent for the Recurso objects the player holds; each new stack is reparented under it.
    /// </summary>
    public Transform transfInventario;
    /// <summary>
    /// Holds the player's slot UI; slotSelecionado is used as a child index into it.
    /// </summary>
    public Transform contentTransform;
    public bool abrirInventarioPlayer;
    /// <summary>
    /// Child index of the selected slot in contentTransform, or null when nothing is selected; it
    /// is cleared after each transfer.
    /// </summary>
    public int? slotSelecionado;
    [SerializeField] private List<Recurso> listaRecursos;

    [Header("Inventario da estrutura")]
    public TextMeshProUGUI TextNomeEstrutura;
    public GameObject UIInventarioEstrutura;
    public Transform contentEstrutura;
    /// <summary>
    /// The Estrutura hit by the forward ray this frame, or null. The F, T and task-list code all
    /// read it, so the raycast has to run before them in Update.
    /// </summary>
    public Estrutura estrutura;
    public bool abrirInventarioEstrutura;
    /// <summary>
    /// Child index into contentEstrutura of the selected structure slot, or null.
    /// AdicionarRecursoInventario reads it to tell a transfer from the structure apart from a
    /// pickup.
    /// </summary>
    public int? slotSelecionadoEstrutura;

    [Header("UI text recursos necessarios")]
    public GameObject CanvasRecursosNecessarios;
    public Transform contentRecursosNecessarios;
    public TextMeshProUGUI textRecursosNecessarios;
    public TextMeshProUGUI textNomeItemAReparar;
    public TextMeshProUGUI textRecompensaTotal;

    [Header("UI Barra progresso reparo")]
    [SerializeField]private RectTransform canvasBarraProgressoIF;
    [SerializeField]private RectTransform canvasBarraProgressoIA;
    /// <summary>
    /// Transform the floating bar follows. It is null until BarraProgressoReparo is first called,
    /// and that keeps ConfigBarraProgressoReparo idle.
    /// </summary>
    private Transform posBarraProgresso;
    /// <summary>
    /// Fill fraction for both bars, written to Image.fillAmount, where 0 is empty and 1 is full.
    /// </summary>
    private float valueBarraProgressoReparo;
    /// <summary>
    /// Seconds since the last BarraProgressoReparo call; the floating bar hides once this reaches
    /// 1.
    /// </summary>
    private float timerUpdatingBarraProgresso;
    private void Start() 
    {
        inventario = this;
    }

    /// <summary>
    /// The order matters: the raycast refreshes estrutura before F and T read it, and a structure
    /// that is no longer in view has already closed its panel before F is checked.
    /// </summary>
    private void Update() {
        AbrirFecharUIInventarioPlayer();
        DetectarEstruturaAFrente();
        AbrirInventarioEstrutura();
        TransfereRecursosBotaoT();
        ConfigBarraProgressoReparo();
    }

    void AbrirFecharUIInventarioPlayer()
    {
        if(Input.GetKeyDown(KeyCode.I)){
            if(abrirInventarioPlayer){
                abrirInventarioPlayer = false;
            }else{
                abrirInventarioPlayer = true;
            }
            UIInventario.SetActive(abrirInventarioPlayer);
        }
    }

    private void DetectarEstruturaAFrente()
    {
        // Casts one unit from the player's ponto1RayCast along its forward axis. Only a hit on an
        // object carrying Estrutura keeps a structure selected.
        if (Physics.Raycast(Player.player.ponto1RayCast.position, Player.player.ponto1RayCast.forward, out RaycastHit hit, 1f))
        {
           if (hit.collider.GetComponent<Estrutura>())
            {
                estrutura = hit.collider.GetComponent<Estrutura>();
                if (!abrirInventarioEstrutura){
                    // The prompt is sent on every frame that the structure stays in view while its
                    // panel is closed.
                    GameController.gameController.EnviarMensagemRegraEstrutura("Aperte F para o inventario da estrutura");
                }
            }
            else
            {
                // Looking at something that is not a structure, or at nothing, drops the reference
                // and hides the structure panel, destroying its slots as F does. The player panel
                // stays as it is.
                estrutura = null;
                abrirInventarioEstrutura = false;
                UIInventarioEstrutura.SetActive(abrirInventarioEstrutura);
                ApagarTodosUIContentEstrutura();
            }
        }
        else
        {
            estrutura = null;
            abrirInventarioEstrutura = false;
            UIInventarioEstrutura.SetActive(abrirInventarioEstrutura);
            ApagarTodosUIContentEstrutura();
        }
    }

    /// <summary>
    /// Merges an incoming Recurso into the player's inventory. If a stack of the same tipoRecurso
    /// exists, the quantities are added and its slot text is updated; when boolEstrutura is set,
    /// the incoming object and its structure slot are also destroyed. Otherwise the Recurso itself
    /// joins listaRecursos with a new slot. Example: holding 5 wood and receiving 3 from the
    /// structure leaves one stack of 8 and removes the structure's stack.
    /// </summary>
    public void AdicionarRecursoInventario(Recurso recurso, bool boolEstrutura) //adiciona recurso no inventario
    {
        bool recursoJaExisteNoInventario = false;
        foreach(Recurso r in listaRecursos){
            if(r.tipoRecurso == recurso.tipoRecurso){
                r.quantidade += recurso.quantidade;
                r.slotInventarioUI.textQtd.text = r.quantidade.ToString();
            
                // A matching type appears once in the list, so the loop stops after it (the stack
                // may have been removed).
                if (r.quantidade == 0){
                    Destroy(r.slotInventarioUI.gameObject);
                    Destroy(r.gameObject);
                    listaRecursos.Remove(r);
                    slotSelecionado = null;
                }
                
                // This is the structure-to-player path: the incoming stack has been absorbed, so
                // its object, its structure slot and its list entry are removed.
                if(boolEstrutura){
                    Destroy(recurso.slotInventarioUI.gameObject);
                    Destroy(recurso.gameObject);
                    estrutura.listaRecursos.Remove(recurso);
                    slotSelecionadoEstrutura = null;
                }
                recursoJaExisteNoInventario = true;
                break;
            }   
        }
        if(recursoJaExisteNoInventario){
            UIMostraTarefas();
        }else{
            // Reached for a type the player does not hold. A set structure selection marks a
            // transfer from the structure, so the structure slot and list entry are dropped before
            // the player slot is built.
            if(estrutura != null && slotSelecionadoEstrutura != null) //transfere do inventario da estrutura
            {
               Destroy(recurso.slotInventarioUI.gameObject);
                estrutura.listaRecursos.Remove(recurso);
            }

            // Builds a new player slot and links it both ways, recurso.slotInventarioUI to the
            // slot and the slot's recurso back, so that later merges update this slot's text.
            GameObject go = Instantiate(GameController.gameController.slotInventarioUIPrefab, contentTransform);
            recurso.slotInventarioUI = go.GetComponent<SlotInventarioUI>();
            go.GetComponent<SlotInventarioUI>().recurso = recurso;
            go.GetComponent<SlotInventarioUI>().textQtd.text = recurso.quantidade.ToString();
            go.GetComponent<SlotInventarioUI>().image.sprite = recurso.sprite;
            go.GetComponent<SlotInventarioUI>().inventario = this;
            // The Recurso object itself is kept and reparented under transfInventario rather than
            // copied.
            recurso.transform.SetParent(transfInventario);
            listaRecursos.Add(recurso);
            // Both selections are cleared after every new stack, so T never reuses an index that
            // was chosen before the panels changed.
            slotSelecionadoEstrutura = null;
            slotSelecionado = null;
            UIMostraTarefas();
        }
    }

    /// <summary>
    /// Moves a player stack into the current structure. A structure whose transfInventario is null
    /// refuses with a gray message, and nothing changes. For a type the structure already holds,
    /// the quantity is merged into the structure's stack and the player's object and slot are
    /// destroyed; for a new type, the object and its list entry move across. Example: giving 2
    /// metal to a structure holding 6 metal leaves 8 there and removes the player's stack.
    /// </summary>
    void AdicionarRecursoInventarioEstrutura(Recurso recurso)
    {
        if(inventario.estrutura.transfInventario == null)
        {
            GameController.gameController.EnviarMensagemEvento(inventario.estrutura.name+" não aceita recursos", Color.gray);
            return;
        }
        bool recursoJaExisteNoInventario = false;
        foreach(Recurso r in estrutura.listaRecursos){
            if(r.tipoRecurso == recurso.tipoRecurso){
                r.quantidade += recurso.quantidade;
                r.slotInventarioUI.textQtd.text = r.quantidade.ToString();
            
                if (r.quantidade == 0){
                    Destroy(r.slotInventarioUI.gameObject);
                    Destroy(r.gameObject);
                    estrutura.listaRecursos.Remove(r);
                }
                listaRecursos.Remove(recurso);
                Destroy(recurso.slotInventarioUI.gameObject);
                Destroy(recurso.gameObject);
                recursoJaExisteNoInventario = true;
                break;
            }
        }
        if(recursoJaExisteNoInventario){
            UIMostraTarefas();
        }else{
            // A new type: the existing slot UI is moved to the structure panel and flagged with
            // btnUIEstrutura. With that panel closed it is destroyed, as closing does, and opening
            // rebuilds it.
            SlotInventarioUI sItemPlayer = recurso.slotInventarioUI;
            sItemPlayer.transform.SetParent(contentEstrutura);
            if(!abrirInventarioEstrutura)
                Destroy(sItemPlayer.gameObject);
            // The Recurso object goes under the structure's transfInventario, the same parent that
            // the null check at the top guards.
            recurso.transform.SetParent(estrutura.transfInventario);
            sItemPlayer.recurso = recurso;
            sItemPlayer.btnUIEstrutura = true;
            listaRecursos.Remove(recurso);
            estrutura.listaRecursos.Add(recurso);
            UIMostraTarefas();
        }
    }

    /// <summary>
    /// Passes true so that, if the type merges into an existing player stack, the structure's copy
    /// is destroyed.
    /// </summary>
    public void TransferirRecurso_Estrutura_p_Player(Recurso recurso)
    {
        //recurso que esta dentro da estrutura
        AdicionarRecursoInventario(recurso, true);
    }

    public void TransferirRecurso_Player_p_Estrutura(Recurso recurso)
    {
        AdicionarRecursoInventarioEstrutura(recurso);
    }

    /// <summary>
    /// While a structure is targeted, F toggles both panels together. Closing destroys the
    /// structure slots and the task texts and hides the task canvas. Opening builds one slot per
    /// structure resource and shows the structure's name; if the structure has a DescarregarCarga
    /// holding an item, it also fills in the task list, the item name and the progress value.
    /// </summary>
    void AbrirInventarioEstrutura()
    {
        if(estrutura != null){
            if(Input.GetKeyDown(KeyCode.F)){
                if(abrirInventarioEstrutura){ //fechar inventario
                    abrirInventarioEstrutura = false;
                    abrirInventarioPlayer = false;
                    UIInventarioEstrutura.SetActive(abrirInventarioEstrutura);
                    UIInventario.SetActive(abrirInventarioPlayer);
                    ApagarTodosUIContentEstrutura();
                    DestroiTodosTextRecursosNecessarios();
                    CanvasRecursosNecessarios.SetActive(false);
                }else{ //abrir inventario
                    // The slots are rebuilt each time the panel opens, because closing destroyed
                    // them.
                    CarregarTodosUIRecursosEstrutura();
                    abrirInventarioEstrutura = true;
                    abrirInventarioPlayer = true;
                    TextNomeEstrutura.text = estrutura.nomeEstrutura;
                    UIInventarioEstrutura.SetActive(abrirInventarioEstrutura);
                    UIInventario.SetActive(abrirInventarioPlayer);
                    if(estrutura.GetComponent<DescarregarCarga>())
                    {
                        if(estrutura.GetComponent<DescarregarCarga>().item != null){
                            UIMostraTarefas();
                            textNomeItemAReparar.text = estrutura.GetComponent<DescarregarCarga>().item.itemName;
                            // Seeds the progress value with the item's porcentagemReparo;
                            // ConfigBarraProgressoReparo then writes it into both bars' fill.
                            valueBarraProgressoReparo = estrutura.GetComponent<DescarregarCarga>().item.porcentagemReparo;
                            CanvasRecursosNecessarios.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount and the child indices stay fixed
    /// while the loop runs and every child is reached.
    /// </summary>
    void ApagarTodosUIContentEstrutura()
    {
        for(int i = 0; i < contentEstrutura.childCount; i++)
        {
            Destroy(contentEstrutura.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// For each slot, both the slot's recurso link and the Recurso's slotInventarioUI back link are
    /// set, which replaces any link to a destroyed slot. btnUIEstrutura marks the slot as a
    /// structure slot.
    /// </summary>
    void CarregarTodosUIRecursosEstrutura()
    {
        for(int i = 0; i < estrutura.listaRecursos.Count; i++)
        {
            GameObject go = Instantiate(GameController.gameController.slotInventarioUIPrefab, contentEstrutura);
            go.GetComponent<SlotInventarioUI>().recurso = estrutura.listaRecursos[i];
            go.GetComponent<SlotInventarioUI>().recurso.slotInventarioUI = go.GetComponent<SlotInventarioUI>();
            go.GetComponent<SlotInventarioUI>().textQtd.text = estrutura.listaRecursos[i].quantidade.ToString();
            go.GetComponent<SlotInventarioUI>().image.sprite = estrutura.listaRecursos[i].sprite;
            go.GetComponent<SlotInventarioUI>().inventario = this;
            go.GetComponent<SlotInventarioUI>().btnUIEstrutura = true;
        }
    }

    /// <summary>
    /// T moves the selected stack across. A player selection goes to the structure and takes
    /// precedence over a structure selection, which goes to the player. The selection is a child
    /// index into the panel's content, so with slots A, B and C, a selection of 1 moves B.
    /// </summary>
    void TransfereRecursosBotaoT()
    {
        if(estrutura != null && Input.GetKeyDown(KeyCode.T))
        {
            if(slotSelecionado != null)
            {
                Recurso recurso = contentTransform.GetChild((int)slotSelecionado).GetComponent<SlotInventarioUI>().recurso;
                TransferirRecurso_Player_p_Estrutura(recurso);
                slotSelecionado = null;
            }else if(slotSelecionadoEstrutura  != null){
                Recurso recurso = contentEstrutura.GetChild((int)slotSelecionadoEstrutura).GetComponent<SlotInventarioUI>().recurso;
                TransferirRecurso_Estrutura_p_Player(recurso);
                // Cleared only after the call returns, because the call reads this selection.
                slotSelecionadoEstrutura = null;
            }
        }
    }

    /// <summary>
    /// Rebuilds the task list for the targeted structure's item. With no structure, the list is
    /// cleared and hidden; a structure without DescarregarCarga leaves the list as it was. Lines
    /// are added in this order: the repaired notice, the repair header with one line per needed
    /// resource, then polish and paint, each shown green when done. This method is also where
    /// tarefaReparo.pronto_p_reparar gets set.
    /// </summary>
    public void UIMostraTarefas()
    {
        if(estrutura == null)
        {
            DestroiTodosTextRecursosNecessarios();
            CanvasRecursosNecessarios.SetActive(false);
            return;
        }
       if(!estrutura.GetComponent<DescarregarCarga>())
            return;

        DestroiTodosTextRecursosNecessarios();

        if(estrutura.GetComponent<DescarregarCarga>().item != null)
        {
            Item item = estrutura.GetComponent<DescarregarCarga>().item;
            if(item.tarefas != null)
            {
                if(item.tarefas.tarefaReparo != null && item.tarefas.tarefaReparo.listaRecursosNecessarios != null ) //tarefa reparar
                {
                    List<RecursosNecessariosUI> listaRecursosNecessarios = item.tarefas.tarefaReparo.listaRecursosNecessarios;
                    if(item.tarefas.tarefaReparo.reparado)
                    {
                        InstanciaTextUITarefa($"Consertado R$ {item.tarefas.tarefaReparo.recompensa}", item.tarefas.tarefaReparo.reparado, false, false);
                    }
                    // Requirement lines appear only while the item is broken.
                    if(item.isBroken)
                    {
                        if(listaRecursosNecessarios.Count > 0)
                        {
                             InstanciaTextUITarefa($"Reparo R$ {item.tarefas.tarefaReparo.recompensa}", item.tarefas.tarefaReparo.reparado, false, true);
                             // criteriosPagos counts the needed types found so far in the
                             // structure. Readiness is decided on the last needed type, once all
                             // have been checked. Only presence counts here, not quantity: needing
                             // 3 metal with 1 stored still counts as met.
                             int criteriosPagos = 0;
                             // Example: if the item needs metal 3 and wood 2 and the structure
                             // stores 1 metal, criteriosPagos ends at 1 of 2, ready is false, the
                             // metal line reads 1/3 in green and the wood line reads 0/2 in red.
                             for(int i = 0; i < listaRecursosNecessarios.Count; i++) //recursos necessarios
                             {
                                int qtd = 0;
                                bool criterioPago = false;
                                for(int j = 0; j < estrutura.listaRecursos.Count; j++) //recursos do player
                                {
                                    if(estrutura.listaRecursos[j].tipoRecurso == listaRecursosNecessarios[i].tipoRecurso)
                                    {
                                        qtd = estrutura.listaRecursos[j].quantidade;
                                        criteriosPagos++;
                                        criterioPago = true;
                                        break;
                                    }
                                }
                                bool pagUIOK = false;
                                if(criteriosPagos == listaRecursosNecessarios.Count){ //paga UI essa UI e aperta botao de reparar
                                    pagUIOK = true;
                                }
                                item.tarefas.tarefaReparo.pronto_p_reparar = pagUIOK;
                                InstanciaTextUITarefa($"  {listaRecursosNecessarios[i].tipoRecurso}: {qtd}/{listaRecursosNecessarios[i].quantidade}", criterioPago, true, false);    
                             }
                        }else{
                            // With no needed resources, the item is ready at once and its header
                            // is drawn white.
                            InstanciaTextUITarefa($"Reparo R${item.tarefas.tarefaReparo.recompensa}", false, false, true);
                            item.tarefas.tarefaReparo.pronto_p_reparar = true; //paga UI essa UI e aperta botao de reparar
                        }
                    }
                }
                if(item.tarefas.tarefaPolimento != null)
                {
                    InstanciaTextUITarefa($"Polimento R$ {item.tarefas.tarefaPolimento.recompensa}", item.tarefas.tarefaPolimento.concluido, false, true);
                }
                if(item.tarefas.tarefaPintura != null)
                {
                    InstanciaTextUITarefa($"Pintura R$ {item.tarefas.tarefaPintura.recompensa}", item.tarefas.tarefaPintura.concluido, false, true);
                }
                item.tarefas.CalculaRecompensaTotal();
                // The canvas is shown only when the item has tarefas; otherwise it keeps its
                // earlier visibility, with its lines already cleared.
                CanvasRecursosNecessarios.SetActive(true);
            }   
        }
    }

    /// <summary>
    /// Adds one task line under contentRecursosNecessarios, cloned from the textRecursosNecessarios
    /// template and prefixed with a space. The colour is green when qtdOK, otherwise white when
    /// semCor, otherwise red, so a finished task is green whatever semCor says. Sub-items use font
    /// size 20.
    /// </summary>
    void InstanciaTextUITarefa(string tarefa, bool qtdOK, bool isSubItem, bool semCor)
    {
        TextMeshProUGUI text = Instantiate(textRecursosNecessarios, contentRecursosNecessarios);
        text.text = " "+tarefa;
        if(isSubItem)
        {
            text.fontSize = 20;
        }
        if(qtdOK){
            text.color = Color.green;
        }else if(semCor){
            text.color = Color.white;
        }else{
            text.color = Color.red;
        }
    }

    /// <summary>
    /// Replaces the whole list with a single line of the form type existing/needed, green when the
    /// stock meets the need: 3/2 is green and 1/2 is red.
    /// </summary>
    void InstanciaTextUIRecursosNecessarios(string tipoRecurso, int recursoNecessario, int recursoExistente)
    {
        DestroiTodosTextRecursosNecessarios();
        TextMeshProUGUI text = Instantiate(textRecursosNecessarios, contentRecursosNecessarios);
        text.text = $"{tipoRecurso} {recursoExistente}/{recursoNecessario}";
        if(recursoExistente >= recursoNecessario){
            text.color = Color.green;
        }else{
            text.color = Color.red;
        }
    }

    /// <summary>
    /// Destruction is deferred here too, so the old lines still exist for the rest of this frame
    /// alongside any lines added after this call.
    /// </summary>
    public void DestroiTodosTextRecursosNecessarios()
    {
        if(contentRecursosNecessarios.childCount > 0)
        {
            for(int i = 0; i < contentRecursosNecessarios.childCount; i++)
            {
                Destroy(contentRecursosNecessarios.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Reports repair progress for target: it stores the point and the value and restarts the hide
    /// timer. The floating bar is shown only while the structure panel is closed.
    /// </summary>
    public void BarraProgressoReparo(Transform target, float value)
    {
        posBarraProgresso = target;
        valueBarraProgressoReparo = value;
        timerUpdatingBarraProgresso = 0;
        if(!abrirInventarioEstrutura)
        {
            canvasBarraProgressoIF.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Once a target exists, this runs every frame: it places the floating bar at the target's
    /// screen position and writes the value into the fill image at child index 1 of both bar
    /// canvases.
    /// </summary>
    private void ConfigBarraProgressoReparo()
    {
        if(posBarraProgresso == null)
            return;
        var posScreen = Camera.main.WorldToScreenPoint(posBarraProgresso.position);
        canvasBarraProgressoIF.position = posScreen;
        canvasBarraProgressoIF.GetChild(1).GetComponent<UnityEngine.UI.Image>().fillAmount = valueBarraProgressoReparo;
        canvasBarraProgressoIA.GetChild(1).GetComponent<UnityEngine.UI.Image>().fillAmount = valueBarraProgressoReparo;
        // The timer stops growing past 10 seconds. The floating bar hides once a full second
        // passes with no new BarraProgressoReparo call, so calling it every frame keeps the bar
        // visible.
        if(timerUpdatingBarraProgresso <= 10f) //timer update
        {
            timerUpdatingBarraProgresso += Time.deltaTime;
        }
        if(timerUpdatingBarraProgresso >= 1f)
        {
            canvasBarraProgressoIF.gameObject.SetActive(false);
        }
    }
}
