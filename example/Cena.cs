// A cena do jogo montada em codigo, como o carregador do motor a montaria: cada objeto que os
// scripts procuram, ligado como uma cena o ligaria (os campos privados [SerializeField] por
// reflexao). Os modelos sao marcadores vazios: um objeto com MeshRenderer e Material.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Tipo = GameController.Recurso;

/// <summary>
/// Builds the whole playable scene in code and wires each script's fields. Construir begins with
/// Engine.Clear, so calling it again drops every earlier object and rebuilds from nothing.
/// </summary>
public static class Cena
{
    /// <summary>
    /// Inactive root for templates (slots, texts, models, the client). An object under an inactive
    /// parent is inactive in the hierarchy, so these templates take no part in frames until copies
    /// are placed elsewhere.
    /// </summary>
    static Transform prefabs;

    public static void Construir()
    {
        Engine.Clear();
        // The root is deactivated before any template is parented to it, so no template is ever
        // active while under it.
        prefabs = Novo("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        // The box is 1 thick and centered at y -0.5, so it spans y -1 to 0 and its top is the
        // ground at y 0.
        Caixa(Novo("Chao"), new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
        GameObject camera = Novo("Main Camera", null, 0f, 10f, -20f);
        // The tag is what makes this the camera Camera.main returns, which the engine loop uses to
        // cast the mouse ray for hover messages.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.LookAt(Vector3.zero);

        // Jogador
        GameObject jogador = Novo("Player");
        jogador.tag = "Player";
        jogador.layer = 3; // o raio do botao direito (mascara -9) passa pelo jogador
        Player player = jogador.AddComponent<Player>();
        Inventario inventario = jogador.AddComponent<Inventario>();
        jogador.AddComponent<Rigidbody>();
        // Centered at y 1 with height 2, the collider spans y 0 to 2 and so stands on the floor's
        // top.
        Caixa(jogador, new Vector3(0f, 1f, 0f), new Vector3(0.8f, 2f, 0.8f));
        player.animator = jogador.AddComponent<Animator>();
        player.speed = 3;
        // These empty children are attachment points. Their offsets are local to the player, so
        // they follow it as it moves.
        player.transfMaoDireita = Novo("MaoDireita", jogador.transform, 0.4f, 1f, 0f).transform;
        Novo("Mao", player.transfMaoDireita);
        player.transfItemNaMao = Novo("MaoItem", jogador.transform, 0f, 1f, 0.5f).transform;
        player.itemPrefab3D = Novo("ModeloItem", jogador.transform, 0f, 1f, 0.5f).transform;
        player.estruturaPrefab = Novo("EstruturaCarregada", jogador.transform, 0f, 0.7f, 0.8f).transform;
        player.ponto1RayCast = Novo("PontoRaio", jogador.transform, 0f, 0.5f, 0.6f).transform;
        inventario.transfInventario = Novo("Recursos", jogador.transform).transform;
        camera.AddComponent<TopDownCamera>().target = jogador.transform;

        // Interface
        GameObject canvas = Novo("Canvas", null, 0f, 0f, 0f, true);
        btnInventario botoes = canvas.AddComponent<btnInventario>();
        botoes.inventario = inventario;
        // This starts as "Grana: 0" and is handed to the controller further down as the wallet
        // text.
        Text grana = Texto("Grana", canvas.transform, "Grana: 0");
        // These three message texts start empty. The screen output skips empty texts, so nothing
        // prints for them until a script fills them.
        GameObject mensagemRegra = Texto("MensagemRegra", canvas.transform).gameObject;
        GameObject mensagemRegraEstrutura = Texto("MensagemRegraEstrutura", canvas.transform).gameObject;
        GameObject mensagemMoverEstrutura = Texto("MensagemMoverEstrutura", canvas.transform).gameObject;

        GameObject painelPlayer = Novo("InventarioPlayer", canvas.transform, 0f, 0f, 0f, true);
        inventario.UIInventario = painelPlayer;
        inventario.contentTransform = Novo("Conteudo", painelPlayer.transform, 0f, 0f, 0f, true).transform;
        // The button calls the named btnInventario method when clicked. nameof keeps the string in
        // step with the method name.
        Botao("Transferir", painelPlayer.transform, botoes, nameof(btnInventario.TransfereRecurso_p_Estrutura));
        Botao("Fechar", painelPlayer.transform, botoes, nameof(btnInventario.FecharInventarioPlayer));
        // The panel is hidden only after its children exist, so its buttons are inactive too. A
        // click sent to them is ignored until the panel opens.
        painelPlayer.SetActive(false);

        GameObject painelEstrutura = Novo("InventarioEstrutura", canvas.transform, 0f, 0f, 0f, true);
        inventario.UIInventarioEstrutura = painelEstrutura;
        inventario.TextNomeEstrutura = Novo("Nome", painelEstrutura.transform, 0f, 0f, 0f, true).AddComponent<TextMeshProUGUI>();
        inventario.contentEstrutura = Novo("Conteudo", painelEstrutura.transform, 0f, 0f, 0f, true).transform;
        Botao("Transferir", painelEstrutura.transform, botoes, nameof(btnInventario.TransfereRecurso_p_Player));
        Botao("Fechar", painelEstrutura.transform, botoes, nameof(btnInventario.FecharInventarioEstrutura));
        // The progress-bar fields are private, so they are set through Definir. The field name
        // must match exactly.
        Definir(inventario, "canvasBarraProgressoIA", Barra("BarraProgresso", painelEstrutura.transform));
        // This bar is built inside the structure panel now but is handed to the Serradeira
        // structure further down.
        RectTransform processosSerradeira = Barra("ProcessosSerradeira", painelEstrutura.transform);
        painelEstrutura.SetActive(false);

        GameObject tarefas = Novo("Tarefas", canvas.transform, 0f, 0f, 0f, true);
        inventario.CanvasRecursosNecessarios = tarefas;
        inventario.textNomeItemAReparar = Novo("NomeItem", tarefas.transform, 0f, 0f, 0f, true).AddComponent<TextMeshProUGUI>();
        inventario.contentRecursosNecessarios = Novo("Conteudo", tarefas.transform, 0f, 0f, 0f, true).transform;
        inventario.textRecompensaTotal = Novo("Total", tarefas.transform, 0f, 0f, 0f, true).AddComponent<TextMeshProUGUI>();
        // This text lives under the template root, so it serves as a template rather than a
        // visible text.
        inventario.textRecursosNecessarios = Novo("TextoTarefa", prefabs, 0f, 0f, 0f, true).AddComponent<TextMeshProUGUI>();
        tarefas.SetActive(false);

        RectTransform barraFlutuante = Barra("BarraProgresso", canvas.transform);
        barraFlutuante.gameObject.SetActive(false);
        Definir(inventario, "canvasBarraProgressoIF", barraFlutuante);
        // The cast holds because ui: true created the object with a RectTransform.
        RectTransform caraBravo = (RectTransform)Novo("CaraBravo", canvas.transform, 0f, 0f, 0f, true).transform;
        Texto("Rosto", caraBravo, ">:(");
        caraBravo.gameObject.SetActive(false);
        RectTransform menu = (RectTransform)Novo("MenuBotaoDireito", canvas.transform, 0f, 0f, 0f, true).transform;
        Texto("Titulo", menu, "Menu");
        menu.gameObject.SetActive(false);

        // Inventory slot template: clicking its Button calls slotSelec on the slot's own
        // SlotInventarioUI.
        GameObject slot = Novo("Slot", prefabs, 0f, 0f, 0f, true);
        SlotInventarioUI slotUI = slot.AddComponent<SlotInventarioUI>();
        slotUI.image = slot.AddComponent<Image>();
        Button botaoSlot = slot.AddComponent<Button>();
        botaoSlot.onClickTarget = slotUI;
        botaoSlot.onClickMethod = nameof(SlotInventarioUI.slotSelec);
        slotUI.textQtd = Novo("Qtd", slot.transform, 0f, 0f, 0f, true).AddComponent<TextMeshProUGUI>();
        // Event-message template, kept under the inactive root like the slot.
        Text mensagemEvento = Texto("MensagemEvento", prefabs);
        mensagemEvento.gameObject.AddComponent<MensagemEvento>();

        // Controlador do jogo
        GameController controlador = Novo("GameController").AddComponent<GameController>();
        controlador.marreta = Modelo("Marreta", prefabs);
        controlador.GOChao = Modelo("Piso", prefabs);
        controlador.GOCimento = Modelo("Cimento", prefabs);
        // The wood template is a Recurso of type Madeira with quantity 1, and the controller gets
        // its GameObject.
        controlador.GOMadeira = Recurso(Tipo.Madeira, 1, prefabs).gameObject;
        controlador.CanvasUI = canvas.transform;
        controlador.textCarteiraPlayer = grana;
        controlador.slotInventarioUIPrefab = slot;
        // Each tuple is (resource type, quantity, purchase cost). A Cadeira needs 2 Madeira
        // costing 10 and 1 Metal costing 20.
        controlador.listaItem.Add(Item("Cadeira", (Tipo.Madeira, 2, 10), (Tipo.Metal, 1, 20)));
        controlador.listaItem.Add(Item("Banco", (Tipo.Madeira, 1, 10)));
        controlador.cliente1 = Cliente();
        GameObject rota = Novo("Rota");
        // The points lie on z -4 at x 12, 8, 4 and 0 (12 - 4 * i), in child order 0 to 3.
        for (int i = 0; i < 4; i++)
            Novo("Ponto" + i, rota.transform, 12f - 4f * i, 0f, -4f);
        controlador.RotasCliente.Add(rota.transform);
        controlador.instanciarClientes = true;
        controlador.intervaloInstancCliente = 60f;
        // These controller fields are private and set by reflection. A misspelled name throws when
        // the scene is built.
        Definir(controlador, "canvasCaraBravo", caraBravo);
        Definir(controlador, "canvasMenuBotaoDireito", menu);
        Definir(controlador, "textMensagemRegra", mensagemRegra);
        Definir(controlador, "textMensagemRegraEstrutura", mensagemRegraEstrutura);
        Definir(controlador, "textMensagemMoverEstrutura", mensagemMoverEstrutura);
        Definir(controlador, "textMensagemEvento", mensagemEvento.gameObject);

        // Estruturas
        GameObject fantasma = Modelo("Fantasma", prefabs);
        // The ghost's Construcao uses the ghost's own material as its placeholder material.
        fantasma.AddComponent<Construcao>().materialFicticio = fantasma.GetComponent<MeshRenderer>().sharedMaterial;

        GameObject modeloBancada = Modelo("ModeloBancada", prefabs);
        modeloBancada.AddComponent<Bancada>();
        // Structures are placed at z 3, with this one at x 0. The others follow at x 3, 6 and -3.
        Estrutura("Bancada", GameController.Estrutura.Bancada, 0f, modeloBancada, fantasma, true);

        GameObject modeloPolidora = Modelo("ModeloPolidora", prefabs);
        MaquinaPolir polir = modeloPolidora.AddComponent<MaquinaPolir>();
        modeloPolidora.AddComponent<Animator>();
        polir.boinaGiratoria = Novo("Boina", modeloPolidora.transform, 0f, 1f, 0f).transform;
        polir.speedRotate = 5;
        polir.timeToEnd = 2f;
        Estrutura("Polidora", GameController.Estrutura.Polidora, 3f, modeloPolidora, fantasma, true);

        GameObject modeloPintura = Modelo("ModeloPintura", prefabs);
        modeloPintura.AddComponent<MaquinaPintar>().tempoPintura = 2;
        modeloPintura.AddComponent<Animator>();
        for (int i = 0; i < 4; i++)
            Novo("Parte" + i, modeloPintura.transform);
        // The nesting is evaluated innermost first, so Suporte is created, then Eixo under it,
        // then Prato under Eixo at local y 1.
        Novo("Prato", Novo("Eixo", Novo("Suporte", modeloPintura.transform).transform).transform, 0f, 1f, 0f);
        Estrutura("Pintura", GameController.Estrutura.Pintura, 6f, modeloPintura, fantasma, true);

        GameObject modeloSerradeira = Modelo("Serradeira", prefabs);
        // Only the root copy is marked as the root. The inner "Serradeira" child carries a second,
        // unmarked Serradeira component.
        modeloSerradeira.AddComponent<Serradeira>().boolSerradeiraRoot = true;
        GameObject serra = Novo("Serradeira", modeloSerradeira.transform);
        serra.AddComponent<Serradeira>();
        Animator animadorSerra = serra.AddComponent<Animator>();
        // A disabled Animator is not advanced by frames, so this clip only runs once something
        // enables it.
        animadorSerra.enabled = false;
        // The events fire at 0.1 and 0.2 (right then left blade on) and at 1.3 and 1.4 (right then
        // left blade off). TerminouDeCortar fires at 1.5, the clip's full length.
        animadorSerra.clip = new AnimationClip { length = 1.5f, events = new[] {
            new AnimationEvent { time = 0.1f, functionName = "AtivarLaminaDir" },
            new AnimationEvent { time = 0.2f, functionName = "AtivarLaminaEsq" },
            new AnimationEvent { time = 1.3f, functionName = "DesativarLaminaDir" },
            new AnimationEvent { time = 1.4f, functionName = "DesativarLaminaEsq" },
            new AnimationEvent { time = 1.5f, functionName = "TerminouDeCortar" } } };
        for (int i = 0; i < 4; i++)
            Novo("Parte" + i, serra.transform);
        Novo("LaminaDir", serra.transform).AddComponent<Animator>().enabled = false;
        Novo("LaminaEsq", serra.transform).AddComponent<Animator>().enabled = false;
        // Built with mesa false, so it gets no DescarregarCarga and no Descarregar_Carga tag.
        Estrutura serradeira = Estrutura("Serradeira", GameController.Estrutura.Serradeira, -3f, modeloSerradeira, fantasma, false);
        // Child 0 of the slot is the copy that Estrutura instantiated, not the template.
        // GetComponent on that copy returns the root's component, the one with boolSerradeiraRoot
        // true, and links it back to this structure.
        serradeira.slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>().estrutura = serradeira;
        Definir(serradeira, "canvasBarraProgressoEstruturaIA", processosSerradeira);

        // Coletaveis, area de piso e ponto de construcao
        Coletavel(Tipo.Madeira, 2, -3f);
        // Collectables lie on z 0 at x -3, -5 and -7 (the first at -3 holds Madeira 2).
        Coletavel(Tipo.Metal, 1, -5f);
        Coletavel(Tipo.Galho, 2, -7f);
        GameObject areaChao = Novo("AreaChao", null, -4f, 0f, -6f);
        // The tags posChao and posEstrutura mark these two spots. Their thin box colliders sit on
        // the ground.
        areaChao.tag = "posChao";
        Caixa(areaChao, new Vector3(0f, 0.05f, 0f), new Vector3(2f, 0.1f, 2f));
        GameObject pontoEstrutura = Novo("PontoEstrutura", null, -3f, 0f, 6f);
        pontoEstrutura.tag = "posEstrutura";
        Caixa(pontoEstrutura, new Vector3(0f, 0.1f, 0f), new Vector3(1f, 0.2f, 1f));
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z end up relative to the parent. Without
    /// a parent they are world coordinates. With ui true the object gets a RectTransform instead of
    /// a plain Transform.
    /// </summary>
    static GameObject Novo(string nome, Transform pai = null, float x = 0f, float y = 0f, float z = 0f, bool ui = false)
    {
        GameObject go = ui ? new GameObject(nome, typeof(RectTransform)) : new GameObject(nome);
        if (pai != null)
            go.transform.SetParent(pai);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Looks up only instance non-public fields on the runtime type, so a private field declared in
    /// a base class is not found. A missing field makes GetField return null, and the SetValue call
    /// then throws a NullReferenceException.
    /// </summary>
    static void Definir(object alvo, string campo, object valor) =>
        alvo.GetType().GetField(campo, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(alvo, valor);

    /// <summary>
    /// Each call adds a new BoxCollider. Center and size are in the object's local space.
    /// </summary>
    static void Caixa(GameObject go, Vector3 centro, Vector3 tamanho)
    {
        BoxCollider caixa = go.AddComponent<BoxCollider>();
        caixa.center = centro;
        caixa.size = tamanho;
    }

    /// <summary>
    /// Each model gets its own new Material named after the object, rather than a shared one.
    /// </summary>
    static GameObject Modelo(string nome, Transform pai)
    {
        GameObject go = Novo(nome, pai);
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = nome };
        return go;
    }

    /// <summary>
    /// The text defaults to empty, which stays off the printed screen until it is set.
    /// </summary>
    static Text Texto(string nome, Transform pai, string texto = "")
    {
        Text text = Novo(nome, pai, 0f, 0f, 0f, true).AddComponent<Text>();
        text.text = texto;
        return text;
    }

    /// <summary>
    /// The label and the button are the same object, named after the button. For example, Program's
    /// "click:Canvas/InventarioPlayer/Fechar" finds it by that path.
    /// </summary>
    static void Botao(string nome, Transform pai, MonoBehaviour alvo, string metodo)
    {
        Text rotulo = Texto(nome, pai, nome);
        Button botao = rotulo.gameObject.AddComponent<Button>();
        botao.onClickTarget = alvo;
        botao.onClickMethod = metodo;
    }

    /// <summary>Uma barra de progresso: o filho 1 tem a Image de preenchimento.</summary>
    static RectTransform Barra(string nome, Transform pai)
    {
        // Fundo is created first and Preenchimento second, and this order is what puts the fill at
        // child index 1. The fill starts at 0.
        GameObject barra = Novo(nome, pai, 0f, 0f, 0f, true);
        Novo("Fundo", barra.transform, 0f, 0f, 0f, true).AddComponent<Image>();
        Novo("Preenchimento", barra.transform, 0f, 0f, 0f, true).AddComponent<Image>().fillAmount = 0f;
        return (RectTransform)barra.transform;
    }

    /// <summary>
    /// The sprite is a fresh one named after the type, as the models are named by their material.
    /// </summary>
    static Recurso Recurso(Tipo tipo, int quantidade, Transform pai)
    {
        Recurso recurso = Novo(tipo.ToString(), pai).AddComponent<Recurso>();
        recurso.tipoRecurso = tipo;
        recurso.quantidade = quantidade;
        recurso.sprite = new Sprite { name = tipo.ToString() };
        return recurso;
    }

    /// <summary>
    /// The model is placed by world position on z 0. Its Recurso is a child of it and is also set
    /// on the ItemColetavel.
    /// </summary>
    static void Coletavel(Tipo tipo, int quantidade, float x)
    {
        GameObject coletavel = Modelo("Coletavel" + tipo, null);
        coletavel.transform.position = new Vector3(x, 0f, 0f);
        coletavel.AddComponent<ItemColetavel>().recurso = Recurso(tipo, quantidade, coletavel.transform);
    }

    /// <summary>
    /// Builds an item template under the root: broken at start, with Tarefas holding Reparo,
    /// Polimento and Pintura. Each tuple becomes one RecursosNecessariosUI child under Reparo and
    /// is added to its list. With no tuples the list stays empty.
    /// </summary>
    static Item Item(string nome, params (Tipo tipo, int quantidade, int custo)[] recursos)
    {
        GameObject go = Modelo(nome, prefabs);
        Item item = go.AddComponent<Item>();
        item.itemName = nome;
        item.isBroken = true;
        item.prefab3dNormal = Modelo(nome + "Inteiro", prefabs);
        item.prefab3dBroken = Modelo(nome + "Quebrado", prefabs);
        item.tarefas = Novo("Tarefas", go.transform).AddComponent<Tarefas>();
        Reparo reparo = Novo("Reparo", item.tarefas.transform).AddComponent<Reparo>();
        // Every item gets the same repair settings: a minimum cost of 5 and a gain rate of 0.5.
        reparo.custoMinimo = 5;
        reparo.porcentagemGanho = 0.5f;
        foreach ((Tipo tipo, int quantidade, int custo) in recursos)
        {
            RecursosNecessariosUI necessario = Novo(tipo.ToString(), reparo.transform).AddComponent<RecursosNecessariosUI>();
            necessario.tipoRecurso = tipo;
            necessario.quantidade = quantidade;
            necessario.custoCompra = custo;
            reparo.listaRecursosNecessarios.Add(necessario);
        }
        item.tarefas.tarefaReparo = reparo;
        item.tarefas.tarefaPolimento = Novo("Polimento", item.tarefas.transform).AddComponent<Polimento>();
        item.tarefas.tarefaPolimento.recompensa = 10;
        item.tarefas.tarefaPintura = Novo("Pintura", item.tarefas.transform).AddComponent<Pintura>();
        item.tarefas.tarefaPintura.recompensa = 15;
        return item;
    }

    /// <summary>
    /// The client template lives under the root. Its tagged Modelo child carries the 2-high
    /// collider, and the speech text starts hidden.
    /// </summary>
    static GameObject Cliente()
    {
        GameObject cliente = Novo("Cliente", prefabs);
        NPCController npc = cliente.AddComponent<NPCController>();
        GameObject modelo = Novo("Modelo", cliente.transform);
        modelo.tag = "NPC";
        modelo.AddComponent<Animator>();
        Caixa(modelo, new Vector3(0f, 1f, 0f), new Vector3(0.6f, 2f, 0.6f));
        GameObject fala = Novo("Fala", cliente.transform, 0f, 2.5f, 0f);
        fala.AddComponent<TextMeshPro>();
        fala.AddComponent<OlhePCamera>();
        fala.SetActive(false);
        npc.slotItemMao = Novo("MaoItem", cliente.transform, 0f, 1f, 0.5f).transform;
        npc.slotItemPrefab3D = Novo("ModeloItem", cliente.transform, 0f, 1f, 0.5f).transform;
        npc.transfCaraBravo = Novo("PontoCaraBravo", cliente.transform, 0f, 3f, 0f).transform;
        npc.timeAguardar = 60f;
        return cliente;
    }

    /// <summary>
    /// Places the structure at (x, 0, 3), with a unit collider centered at y 0.5 so it rests on the
    /// floor. Only when mesa is true does it get the unloading table, the item point and the bar
    /// target.
    /// </summary>
    static Estrutura Estrutura(string nome, GameController.Estrutura tipo, float x, GameObject modelo, GameObject fantasma, bool mesa)
    {
        GameObject go = Novo(nome, null, x, 0f, 3f);
        Caixa(go, new Vector3(0f, 0.5f, 0f), new Vector3(1f, 1f, 1f));
        Estrutura estrutura = go.AddComponent<Estrutura>();
        estrutura.nomeEstrutura = nome;
        estrutura.tipoEstrutura = tipo;
        estrutura.prefab3D = modelo;
        estrutura.prefabFicticio = fantasma;
        estrutura.slotPrefabEstrutura = Novo("Slot", go.transform).transform;
        estrutura.transfInventario = Novo("Recursos", go.transform).transform;
        if (mesa)
        {
            go.tag = "Descarregar_Carga";
            DescarregarCarga carga = go.AddComponent<DescarregarCarga>();
            carga.transfItemMesa = Novo("Mesa", go.transform, 0f, 1f, 0f).transform;
            carga.itemPrefab3D = Novo("ModeloItem", go.transform, 0f, 1f, 0f).transform;
            carga.Canvastarget = Novo("AlvoBarra", go.transform, 0f, 2f, 0f).transform;
        }
        // This copy is made last, after Slot was created empty, so it is the slot's child 0. The
        // model itself is active, so the copy is active under the structure even though the
        // template's parent is not.
        Object.Instantiate(modelo, estrutura.slotPrefabEstrutura);
        return estrutura;
    }
}
