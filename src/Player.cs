/*
 * Runs the player each frame: movement from input unless the inventory is open, animator flags,
 * and interactions found by probes in front of the body. An overlap sphere finds an NPC whose
 * broken item can be taken or returned with E. A one-unit ray from ponto1RayCast finds tables for
 * items and structures to carry and place with M. A second sphere finds floor areas that take
 * three cement pieces before E builds them. Items pass as instantiated copies with their fields
 * copied, then the source is cleared. carryingObjects, also set while holding a structure, gates
 * most interactions.
 */
using UnityEngine;
using System;
using static GameController;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can reach the player as Player.player.
    /// </summary>
    public static Player player;
    public Animator animator;
    /// <summary>
    /// Units per second; holding Left Shift doubles it.
    /// </summary>
    public int speed;
    public float rotationSpeed = 10f;
    /// <summary>
    /// Last non-zero movement direction; the body keeps turning toward it after input stops.
    /// </summary>
    private Quaternion targetRotation;
    public Transform transfMaoDireita;
    public bool darMarretada;
    public bool carryingObjects;
    public float proximityRadius = 3f;
    /// <summary>
    /// Holds the Item copy behind itemNaMao; itemPrefab3D holds the visible model that
    /// CarregarObjeto builds from it.
    /// </summary>
    public Transform transfItemNaMao;
    public Transform itemPrefab3D;
    public Item itemNaMao;
    /// <summary>
    /// Parent of a carried structure; its first child is read as the carried Estrutura.
    /// </summary>
    public Transform estruturaPrefab;


    [Header("Identifica mesa com objetos")]
    public float interactDistance = 2f;

    [Header("Identifica proximidade de NPC")]
    public GameObject nearestNPC;

    public GameObject iconeExclamacao;
    public GameObject mensagemPegarOuDepositarItem;
    public GameObject pegar_item_aperte_E ;

    [Header("Construcao")]
    public bool posicionarEstrutura;
    

    [Header("Ray Cast")]
    public Transform ponto1RayCast;
    void Awake()
    {
        player = this;
    }

    void Start()
    {
        
    }

    void Update()
    {
        Vector3 movement = Vector3.zero;
        // While the inventory is open, movement stays zero, so the walk animation stops.
        if (BloquearMovimentos() == false)
        {
            movement = MovimentoInputAxis();
            Animacoes(movement);
        }
        Animacoes(movement);

        IdentificarNPC_Proximo();

        CarregarObjeto();

        DepositarCarga();

        MoverEstrutura();
        ManterRotacaoEstruturaNaMao();

        VerificaAreaConstrucao();
    }

    private Vector3 MovimentoInputAxis()
    {
        float moveX = Input.GetAxis("Horizontal");
        float moveZ = Input.GetAxis("Vertical");
        // Both axes are negated, so positive Vertical input moves toward world -Z. Normalizing
        // keeps diagonals at the same speed, and a zero vector stays zero.
        Vector3 movement = new Vector3(-moveX, 0f, -moveZ);
        movement.Normalize();

        if (Input.GetKey(KeyCode.LeftShift))
        {
            // Example: speed 4 at 60 frames per second moves about 0.067 units a frame, or 0.133
            // with Shift.
            movement *= speed * 2 * Time.deltaTime;
        }
        else
        {
            movement *= speed * Time.deltaTime;
        }
        GetComponent<Rigidbody>().MovePosition(transform.position + movement);

        // targetRotation is set in Animacoes after this call, so turning follows the previous
        // frame's direction. With rotationSpeed 10 at 60 frames per second, the factor 10/60
        // closes about a sixth of the gap each frame.
        if (transform.rotation != targetRotation)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
        return movement;
    }

    void Animacoes(Vector3 movement)
    {
        if (movement.magnitude > 0f)
        {
            // Only non-zero movement updates the facing, so releasing the keys keeps the last
            // heading.
            targetRotation = Quaternion.LookRotation(movement);
            animator.SetBool("isWalking", true);
        }
        else
        {
            animator.SetBool("isWalking", false);
        }

        if (darMarretada == true)
        {
            animator.SetBool("hit marreta", true);
            // The hammer is spawned only when the hand has exactly one child and removed from
            // index 1. This assumes one child is already there and keeps a single hammer across
            // frames.
            if (transfMaoDireita.childCount == 1)
            {
                Instantiate(GameController.gameController.marreta, transfMaoDireita);
            }
        }
        else
        {
            animator.SetBool("hit marreta", false);
            if (transfMaoDireita.childCount > 1)
            {
                Destroy(transfMaoDireita.GetChild(1).gameObject);
            }
        }
        animator.SetBool("carrying objects", carryingObjects);

    }

    /// <summary>
    /// Sphere of proximityRadius, one unit ahead and one up. The loop stops at the first NPC-tagged
    /// collider, and any other collider seen before it sets nearestNPC to null. With no NPC in
    /// range, nearestNPC is null if something else was hit and unchanged if nothing was.
    /// </summary>
    private void IdentificarNPC_Proximo()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position + transform.forward + transform.up, proximityRadius);
        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("NPC"))
            {
                // NPCController sits on the parent of the tagged collider; a tagged collider
                // without one is skipped.
                NPCController npcScript = hitCollider.gameObject.transform.parent.GetComponent<NPCController>();
                if (npcScript == null)
                {
                    continue;
                }

                nearestNPC = npcScript.gameObject;

                // Prompts are sent on every frame in range, and the return prompt can follow the
                // serve prompt in the same frame.
                if (npcScript.item != null && npcScript.missaoCumprida == false)
                {
                    GameController.gameController.EnviarMensagemRegra("Atender cliente aperte E");
                }
                if (itemNaMao != null)
                {
                    GameController.gameController.EnviarMensagemRegra("Devolver ao cliente aperte E");
                }
                if (Input.GetKeyDown(KeyCode.E))
                {

                    // Taking needs an NPC holding an item, free hands and an unfinished customer.
                    // The copy goes into transfItemNaMao and emAtendimento pauses the NPC's
                    // patience. Nulling npcScript.item makes the NPC clear its own models in its
                    // next Update.
                    if (npcScript.item != null && carryingObjects == false && npcScript.missaoCumprida == false)
                    {
                        GameObject objetoInstanciado = Instantiate(npcScript.item.gameObject, transfItemNaMao);
                        objetoInstanciado.name = npcScript.item.itemName;
                        Item item = objetoInstanciado.GetComponent<Item>();
                        npcScript.emAtendimento = true;
                        item.itemName = npcScript.item.itemName;
                        item.prefab3dNormal = npcScript.item.prefab3dNormal;
                        item.prefab3dBroken = npcScript.item.prefab3dBroken;
                        item.porcentagemReparo = npcScript.item.porcentagemReparo;
                        item.precoCompra = npcScript.item.precoCompra;
                        item.precoVenda = npcScript.item.precoVenda;
                        item.precoReparo = npcScript.item.precoReparo;
                        item.isBroken = npcScript.item.isBroken;
                        item.isPolished = npcScript.item.isPolished;
                        item.isPainted = npcScript.item.isPainted;
                        item.descricao = npcScript.item.descricao;
                        item.GetComponent<MeshRenderer>().sharedMaterial = npcScript.item.GetComponent<MeshRenderer>().sharedMaterial;
                        itemNaMao = item;
                        npcScript.item = null;
                        break;
                    }
                    else if (itemNaMao != null && npcScript.item == null)
                    {


                        // Returning, when holding an item and the NPC has none, puts the copy into
                        // the NPC's slotItemMao and resumes its patience. The NPC's
                        // AguardarConserto then pays the reward if the item is no longer broken.
                        GameObject objetoInstanciado = Instantiate(itemNaMao.gameObject, npcScript.slotItemMao);
                        npcScript.item = objetoInstanciado.GetComponent<Item>();
                        npcScript.item.itemName = itemNaMao.itemName;
                        npcScript.item.prefab3dNormal = itemNaMao.prefab3dNormal;
                        npcScript.item.prefab3dBroken = itemNaMao.prefab3dBroken;
                        npcScript.item.porcentagemReparo = itemNaMao.porcentagemReparo;
                        npcScript.item.precoCompra = itemNaMao.precoCompra;
                        npcScript.item.precoVenda = itemNaMao.precoVenda;
                        npcScript.item.precoReparo = itemNaMao.precoReparo;
                        npcScript.item.isBroken = itemNaMao.isBroken;
                        npcScript.item.isPolished = itemNaMao.isPolished;
                        npcScript.item.isPainted = itemNaMao.isPainted;
                        npcScript.item.descricao = itemNaMao.descricao;

                        npcScript.item.gameObject.GetComponent<MeshRenderer>().sharedMaterial = itemNaMao.GetComponent<MeshRenderer>().sharedMaterial;
                        npcScript.emAtendimento = false;
                        npcScript.item.itemName = itemNaMao.itemName;
                        itemNaMao = null;
                        break;
                    }

                }
                
                // Only the first NPC-tagged collider is processed, whether or not E did anything.
                break;
            }
            else
            {
                nearestNPC = null;

            }
        }
    }

    private void CarregarObjeto()
    {
        // With nothing held, the hand copy and the model are destroyed one child per frame.
        // carryingObjects is cleared only when a hand child existed.
        if (itemNaMao == null)
        {
            if (transfItemNaMao.childCount > 0)
            {
                carryingObjects = false;
                Destroy(transfItemNaMao.GetChild(0).gameObject);
            }

            if (itemPrefab3D.childCount > 0)
            {
                Destroy(itemPrefab3D.GetChild(0).gameObject);

            }
        }
        else
        {
            carryingObjects = true;
            if (itemNaMao != null)
            {
                // The model is built only into an empty itemPrefab3D, choosing the broken or
                // normal prefab from the item's state at that moment and sharing its material.
                if (itemPrefab3D.childCount == 0)
                {
                    if (itemNaMao.isBroken)
                    {
                        GameObject objetoInstanciado = Instantiate(itemNaMao.prefab3dBroken, itemPrefab3D);
                        objetoInstanciado.GetComponent<MeshRenderer>().sharedMaterial = itemNaMao.GetComponent<MeshRenderer>().sharedMaterial;
                        objetoInstanciado.name = itemNaMao.itemName;
                    }
                    else
                    {
                        GameObject objetoInstanciado = Instantiate(itemNaMao.prefab3dNormal, itemPrefab3D);
                        objetoInstanciado.GetComponent<MeshRenderer>().sharedMaterial = itemNaMao.GetComponent<MeshRenderer>().sharedMaterial;
                        objetoInstanciado.name = itemNaMao.itemName;
                    }
                }
            }
        }
    }

    private void DepositarCarga()
    {
        RaycastHit hit;
        // One-unit ray along ponto1RayCast.forward; only colliders tagged Descarregar_Carga are
        // handled, read through their DescarregarCarga component.
        if (Physics.Raycast(ponto1RayCast.position, ponto1RayCast.forward, out hit, 1f))
        {
            if (hit.collider.CompareTag("Descarregar_Carga"))
            {
                // Placing needs an empty table and a held item.
                if (hit.collider.GetComponent<DescarregarCarga>().item == null && itemNaMao != null)
                {
                    GameController.gameController.EnviarMensagemRegra("Colocar item aperte E");
                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        var descarregarCarga = hit.collider.GetComponent<DescarregarCarga>();
                        GameObject objetoInstanciado = Instantiate(itemNaMao.gameObject, descarregarCarga.transfItemMesa);
                        objetoInstanciado.name = itemNaMao.itemName;
                        Item item = objetoInstanciado.GetComponent<Item>();

                        item.itemName = itemNaMao.itemName;
                        item.prefab3dNormal = itemNaMao.prefab3dNormal;
                        item.prefab3dBroken = itemNaMao.prefab3dBroken;
                        item.porcentagemReparo = itemNaMao.porcentagemReparo;
                        item.precoCompra = itemNaMao.precoCompra;
                        item.precoVenda = itemNaMao.precoVenda;
                        item.precoReparo = itemNaMao.precoReparo;
                        item.isBroken = itemNaMao.isBroken;
                        item.isPolished = itemNaMao.isPolished;
                        item.isPainted = itemNaMao.isPainted;
                        item.descricao = itemNaMao.descricao;

                        // The table copy gets its own new Material instance instead of sharing the
                        // held item's material.
                        Material instantiatedMaterial = Instantiate(itemNaMao.GetComponent<MeshRenderer>().sharedMaterial);
                        item.gameObject.GetComponent<MeshRenderer>().sharedMaterial = instantiatedMaterial;

                        descarregarCarga.item = item;
                        carryingObjects = false;
                        itemNaMao = null;
                        // With the structure inventory open, placing an item refreshes the task
                        // list and shows the needed-resources panel; taking an item back hides
                        // that panel.
                        if (Inventario.inventario.abrirInventarioEstrutura == true)
                        {
                            Inventario.inventario.UIMostraTarefas();

                            Inventario.inventario.CanvasRecursosNecessarios.SetActive(true);
                        }
                    }
                }
                else if(hit.collider.GetComponent<DescarregarCarga>().item != null && carryingObjects == false)
                {
                    // Taking needs a filled table and free hands. Because carryingObjects is
                    // checked, carrying a structure also blocks it.
                    Item item = hit.collider.GetComponent<DescarregarCarga>().item;
                    if (Input.GetKeyDown(KeyCode.E))
                    {
                        GameObject objetoInstanciado = Instantiate(item.gameObject, transfItemNaMao);
                        Item itemGO = objetoInstanciado.GetComponent<Item>();

                        itemGO.itemName = item.itemName;
                        itemGO.prefab3dNormal = item.prefab3dNormal;
                        itemGO.prefab3dBroken = item.prefab3dBroken;
                        itemGO.porcentagemReparo = item.porcentagemReparo;
                        itemGO.precoCompra = item.precoCompra;
                        itemGO.precoVenda = item.precoVenda;
                        itemGO.precoReparo = item.precoReparo;
                        itemGO.isBroken = item.isBroken;
                        itemGO.isPolished = item.isPolished;
                        itemGO.isPainted = item.isPainted;
                        itemGO.descricao = item.descricao;

                        Material instantiatedMaterial = Instantiate(item.GetComponent<MeshRenderer>().sharedMaterial);
                        itemGO.gameObject.GetComponent<MeshRenderer>().sharedMaterial = instantiatedMaterial;

                        itemNaMao = itemGO;
                        hit.collider.GetComponent<DescarregarCarga>().item = null;
                        Inventario.inventario.CanvasRecursosNecessarios.SetActive(false);

                        carryingObjects = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picking up needs the ray to hit an Estrutura while hands are free. Placing sits in the else
    /// branch, so it works only while the ray hits nothing within one unit.
    /// </summary>
    private void MoverEstrutura()
    {
        RaycastHit hit;

        if (Physics.Raycast(ponto1RayCast.position, ponto1RayCast.forward, out hit, 1f))
        {
            if (hit.collider.GetComponent<Estrutura>() && carryingObjects == false)
            {

                string texto = string.Format("Aperte M para mover {0}", hit.collider.GetComponent<Estrutura>().nomeEstrutura);

                GameController.gameController.EnviarMensagemMoverEstrutura(texto);
                if (Input.GetKeyDown(KeyCode.M))
                {

                    carryingObjects = true;
                    posicionarEstrutura = true;

                    Estrutura estrutura = hit.collider.transform.GetComponent<Estrutura>();
                    estrutura.gameObject.transform.SetParent(estruturaPrefab);
                    // The carried structure sits at a fixed local offset under estruturaPrefab:
                    // 0.6 down and 0.25 forward.
                    estrutura.gameObject.transform.localPosition = new Vector3(0, -0.6f, 0.25f);

                    //MOVENDO ESTRUTURA
                    estrutura.movendoEstrutura = true;
                }
            }
        }
        else
        {
            // Placement reads the Construcao on the first child of the carried structure's
            // slotPrefabEstrutura. Without one the method returns, and nothing can be placed.
            if (carryingObjects == true && posicionarEstrutura == true)
            {
                Estrutura estrutura = estruturaPrefab.GetChild(0).GetComponent<Estrutura>();

                Construcao construcao = estrutura.slotPrefabEstrutura.GetChild(0).GetComponent<Construcao>();
                if (construcao == null)
                {
                    return;
                }

                if (Input.GetKeyDown(KeyCode.M))
                {
                    // Both espacoOK and posEstrutura are needed. The world rotation is zeroed
                    // before unparenting, which keeps it. The structure then snaps to
                    // posEstrutura's position.
                    if (construcao.espacoOK && construcao.posEstrutura != null)
                    {
                        carryingObjects = false;

                        posicionarEstrutura = false;
                        estrutura.gameObject.transform.localPosition = Vector3.zero;
                        estrutura.gameObject.transform.eulerAngles = Vector3.zero;
                        estrutura.gameObject.transform.SetParent(null);
                        estrutura.transform.position = construcao.posEstrutura.position;
                        //ARREMATE FINAL DA MOVIMENTACAO DA ESTRUTURA
                        estrutura.movendoEstrutura = false;


                    }
                }
                else
                {
                    // Without pressing M, the placement prompt appears only where the space is
                    // valid.
                    if (estruturaPrefab.childCount > 0)
                    {
                        if (construcao.espacoOK)
                        {
                            string texto = string.Format("Aperte M para posicionar {0}", estrutura.nomeEstrutura);

                            GameController.gameController.EnviarMensagemMoverEstrutura(texto);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each frame sets the carried structure's world rotation to zero, so it does not turn with the
    /// player.
    /// </summary>
    private void ManterRotacaoEstruturaNaMao()
    {
        if (estruturaPrefab.childCount > 0 && estruturaPrefab.GetChild(0).GetComponent<Estrutura>())
        {
            estruturaPrefab.GetChild(0).GetComponent<Estrutura>().transform.eulerAngles = Vector3.zero;
        }
    }



    /// <summary>
    /// Reads abrirInventarioPlayer from the Inventario on this same object; true blocks movement
    /// input.
    /// </summary>
    private bool BloquearMovimentos()
    {
        //abrindo inventario
        if (GetComponent<Inventario>().abrirInventarioPlayer == true)
        {
            return true;
        }
        return false;
    }

    //OVERLAPPHERE ESPHERE COLLIDER
    private void VerificaAreaConstrucao()
    {
        // Same sphere as the NPC search. A posChao area is handled only with free hands, and only
        // the first such collider is processed.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position + transform.forward + transform.up, proximityRadius);
        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("posChao"))
            {
                if (carryingObjects == false)
                {
                    // Three child pieces are needed: with one child, numeroTransforms is 2 and the
                    // prompt asks for 2 more cement pieces. Each E press adds one GOCimento child,
                    // and exactly three children unlock building.
                    int numeroTransforms = 3 - hitCollider.transform.childCount;
                    if (numeroTransforms == 0)
                    {
                        // COLOCOU OS CIMENTOS, DEIXA APERTAR O E PARA CONSTRUIR
                        String texto = "pressione E para construir";
                        GameController.gameController.EnviarMensagemRegra(texto);

                        if (Input.GetKeyDown(KeyCode.E))
                        {
                            // COLOCAR A CONSTRUCAO  DO CHAO PRONTA

                            for (int i = 0; i < hitCollider.transform.childCount; i++)
                            {
                                // Destroy is deferred to the end of the frame, so childCount and
                                // the indexes stay fixed while looping.
                                Destroy(hitCollider.transform.GetChild(i).gameObject);
                            }

                            Instantiate(GameController.gameController.GOChao, hitCollider.transform);
                            // Removing this area's BoxCollider keeps it from turning up in the
                            // overlap sphere, so the prompt and the build do not repeat.
                            Destroy(hitCollider.GetComponent<BoxCollider>());
                        }





                    }
                    else
                    {
                        String texto = string.Format("Area disponivel: deposite {0} cimentos para construir", numeroTransforms);
                        GameController.gameController.EnviarMensagemRegra(texto);

                        if (Input.GetKeyDown(KeyCode.E))
                        {
                            Instantiate(GameController.gameController.GOCimento, hitCollider.transform);
                        }
                        //NAO TEM CIMENTO NO PISO SUFICIENTE, BORA COLOCAR OS CIMENTOS
                    }
                }
                break;
            }
        }
    }

    // Desenhe um gizmo para visualizar o raio de proximidade no editor
    private void OnDrawGizmos()
    {
        // Desenhe a esfera de proximidade no editor para visualização
        Gizmos.color = Color.yellow;
        // Yellow matches the proximity sphere. Green matches the one-unit interaction ray, since
        // forward has length one.
        Gizmos.DrawWireSphere(transform.position + transform.forward + transform.up, proximityRadius);

        Gizmos.color = Color.green;
        Gizmos.DrawRay(ponto1RayCast.position, ponto1RayCast.forward);


        Gizmos.color = Color.blue;
        Gizmos.DrawRay(transform.position + transform.forward / 2 + transform.up / 4, transform.forward / 2); // Desenha a linha do ponto A a ponto B
    }
}
