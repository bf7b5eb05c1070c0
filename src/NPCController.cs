/*
 * Drives a customer NPC along the waypoints that are children of TransfRota, waits at the end for
 * its item to be repaired, then walks back and destroys itself once served or out of patience.
 * Update runs the route step, the repair check, the animator sync, the carried-model sync and the
 * angry-face trigger, in that order. RotasNPC and EsperarPoucaPaciencia share posTransfDestino,
 * aguardar, voltarTrajeto and missaoCumprida as a small state machine. Player writes item and
 * emAtendimento from outside to hand the item over and back. The carried model follows item, so
 * setting item to null clears it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NPCController : MonoBehaviour
{
    /// <summary>
    /// Set to this in Awake and again in Start; the route and timer code reads its fields through
    /// it.
    /// </summary>
    public NPCController npc;
    public float moveSpeed = 2f;
    public float idleTime = 1f;
    private bool isMoving = false;
    /// <summary>
    /// The area bounds and avoidanceRadius are read only by the random-wander method near the end
    /// of the class.
    /// </summary>
    public float minAreaX = -5f;
    public float maxAreaX = 5f;
    public float minAreaZ = -5f;
    public float maxAreaZ = 5f;
    public float avoidanceRadius = 2f;
    /// <summary>
    /// Point the NPC walks to with MoveTowards; on the route it counts as reached within one unit,
    /// in the random wander only when reached exactly.
    /// </summary>
    public Vector3 moveTarget;
    /// <summary>
    /// Counts down while standing; the next waypoint is chosen only once it reaches zero, and it is
    /// refilled from idleTime on each departure and arrival.
    /// </summary>
    public float idleTimer = 0f;

    [Header("Variaveis de trajetoria")]
    public Transform TransfRota;
    /// <summary>
    /// Index into TransfRota's children. It rises toward childCount on the way in, where childCount
    /// means parked at the end with no waypoint, and falls back to 0 on the way out.
    /// </summary>
    public int posTransfDestino = 0;

    /// <summary>
    /// True while walking the route backwards after the repair handover, until waypoint 0 becomes
    /// the target.
    /// </summary>
    public bool voltarTrajeto;
    /// <summary>
    /// True while parked at the end of the route; it keeps RotasNPC from advancing or starting to
    /// move.
    /// </summary>
    public bool aguardar;
    public bool missaoCumprida = false;
    /// <summary>
    /// Seconds of patience spent, compared against timeAguardar; reset to zero on every frame the
    /// NPC actually moves.
    /// </summary>
    public float updatingAguardar;
    public float timeAguardar;
    public Transform slotItemMao;
    public Transform slotItemPrefab3D;
    public Item item;
    Animator animator;
    public bool carryingObjects;
    public bool isWalking;


    public Transform transfCaraBravo;
    public bool CaraBravo;
    /// <summary>
    /// Set and cleared by Player while it holds this NPC's item; while true the patience counter
    /// does not advance.
    /// </summary>
    public bool emAtendimento = false;

    void Awake() {
        npc = this;
    }

    void Start()
    {
        npc = GetComponent<NPCController>();
        // The Animator is taken from the first child, and idleTimer starts full so the first
        // departure waits idleTime seconds.
        npc.animator = transform.GetChild(0).GetComponent<Animator>();
        npc.idleTimer = npc.idleTime;
    }

    void Update()
    {
        RotasNPC();

        AguardarConserto();

        // Runs after RotasNPC, so isWalking is this frame's value, but before CarregarObjeto, so
        // carryingObjects is the previous frame's.
        Animacoes();

        CarregarObjeto();
        MostraCaraBravo();
    }

    private void Animacoes()
    {
        npc.animator.SetBool("carrying objects", carryingObjects);
        npc.animator.SetBool("isWalking", isWalking);
    }

    private void CarregarObjeto()
    {
        // With no item both slots are emptied. Destroy is deferred to the end of the frame, so one
        // child goes per frame and childCount still counts it until then.
        if (item == null)
        {
            carryingObjects = false;
            if (slotItemPrefab3D.childCount > 0)
            {
                Destroy(slotItemPrefab3D.GetChild(0).gameObject);
            }
            if (slotItemMao.childCount > 0)
            {
                Destroy(slotItemMao.GetChild(0).gameObject);
            }
        }
        else
        {
            carryingObjects = true;
            // A model is built only into an empty slot, choosing the broken or normal prefab at
            // that moment and sharing the item's material onto it.
            if (slotItemPrefab3D.childCount == 0)
            {
                if (item.isBroken)
                {
                    GameObject objetoInstanciado = Instantiate(item.prefab3dBroken, slotItemPrefab3D);
                    objetoInstanciado.GetComponent<MeshRenderer>().sharedMaterial = item.GetComponent<MeshRenderer>().sharedMaterial;
                }
                else
                {
                    GameObject objetoInstanciado = Instantiate(item.prefab3dNormal, slotItemPrefab3D);
                    objetoInstanciado.GetComponent<MeshRenderer>().sharedMaterial = item.GetComponent<MeshRenderer>().sharedMaterial;
                }
            }
        }



    }

    private void MostraCaraBravo()
    {
        // One-shot flag: set when patience runs out and consumed here, so the face is requested
        // once.
        if (CaraBravo)
        {
            GameController.gameController.MostrarCaraBravo(transfCaraBravo);
            CaraBravo = false;
        }

    }

    private void AguardarConserto()
    {
        // A non-null item that is no longer broken means the customer is served.
        if (item != null && item.isBroken == false)
        {
            transform.GetChild(1).gameObject.SetActive(true);
            MostrarMensagem("Eba, obrigado!");
            // missaoCumprida makes the payment happen once, and since lost patience also sets it,
            // a customer who already left angry is never paid. Clearing aguardar and setting
            // voltarTrajeto lets RotasNPC start the walk back after idleTime.
            if (npc.missaoCumprida == false)
            {
                npc.missaoCumprida = true;
                npc.idleTimer = npc.idleTime;
                npc.aguardar = false;
                npc.voltarTrajeto = true;
                GameController.gameController.AddOuSub_DinheiroCarteiraPlayer(item.tarefas.recompensaTotal);
            }
        }
    }

    /// <summary>
    /// Adds patience time unless the NPC is being served. Once timeAguardar is reached the NPC
    /// gives up: it is marked done, sent straight toward waypoint 0 and flagged to show the angry
    /// face.
    /// </summary>
    private void EsperarPoucaPaciencia()
    {
        if (npc.emAtendimento == false)
            updatingAguardar += Time.deltaTime;
        if (updatingAguardar >= timeAguardar)
        {
            npc.missaoCumprida = true;
            npc.voltarTrajeto = true;
            npc.isMoving = true;
            npc.posTransfDestino = 0;
            npc.moveTarget = npc.TransfRota.GetChild(npc.posTransfDestino).position;
            CaraBravo = true;
        }
    }

    private void RotasNPC()
    {
        // Standing still: once idleTimer runs out, pick the next waypoint forward or backward, or
        // park at the end.
        if (!npc.isMoving)
        {
            npc.idleTimer -= Time.deltaTime;
            if (npc.idleTimer <= 0f)
            {
                if (npc.voltarTrajeto == false)
                {
                    if (npc.aguardar == false)
                    {
                        // The forward trip starts at waypoint 1. With three waypoints the index
                        // goes 1, 2, then 3; 3 equals childCount and parks the NPC.
                        npc.posTransfDestino += 1;
                    }
                    if (npc.aguardar == false && npc.posTransfDestino < npc.TransfRota.childCount)
                    {
                        npc.moveTarget = npc.TransfRota.GetChild(npc.posTransfDestino).position;

                    }
                    // While parked, this branch runs every frame because idleTimer is not refilled
                    // while aguardar is true, so patience keeps ticking.
                    if (npc.posTransfDestino == npc.TransfRota.childCount)
                    {
                        npc.aguardar = true;
                        EsperarPoucaPaciencia();
                    }

                }
                else
                {
                    // Backward trip: with three waypoints the index goes from 3 to 2, 1, then 0.
                    // Reaching 0 clears voltarTrajeto, and arriving there with missaoCumprida
                    // destroys the NPC.
                    npc.posTransfDestino -= 1;
                    npc.moveTarget = npc.TransfRota.GetChild(npc.posTransfDestino).position;
                    if (npc.posTransfDestino == 0)
                    {
                        npc.voltarTrajeto = false;
                    }
                }

                // Movement starts only when not parked, and the timer is refilled for the next
                // stop.
                if (npc.aguardar == false)
                {
                    npc.isMoving = true;
                    npc.idleTimer = npc.idleTime;
                }
            }
        }
        else
        {
            // Rotaciona o NPC suavemente no eixo Y para olhar na direção do movimento
            if (transform.position.magnitude > 0) // Evita divisão por zero
            {
                // Turns toward the current waypoint's X and Z with Y set to 0, covering 20% of the
                // remaining angle each frame.
                Quaternion targetRotation = Quaternion.LookRotation(new Vector3(npc.TransfRota.GetChild(npc.posTransfDestino).position.x, 0, npc.TransfRota.GetChild(npc.posTransfDestino).position.z) - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 0.2f); // Ajuste o fator de rotação conforme necessário
            }
            bool haNPCAFrente = IdentificaNPCAFrente();

            // A served or angry NPC keeps walking even with another NPC in front. Otherwise it
            // stops, and the time stopped counts against patience.
            if (haNPCAFrente == false||missaoCumprida)
            {
                transform.position = Vector3.MoveTowards(transform.position, npc.moveTarget, npc.moveSpeed * Time.deltaTime);
                isWalking = true;
                updatingAguardar = 0;
            }

            if (haNPCAFrente == true)
            {
                isWalking = false;
                EsperarPoucaPaciencia();
            }

            // Arrival uses a one-unit tolerance; the NPC then idles for idleTime before RotasNPC
            // picks the next waypoint.
            if (Vector3.Distance(transform.position, npc.moveTarget) <= 1f)
            {

                npc.idleTimer = npc.idleTime;
                npc.isMoving = false;
                isWalking = false;
                // Only a finished NPC back at waypoint 0 is removed.
                if(npc.missaoCumprida && npc.posTransfDestino == 0)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    private bool IdentificaNPCAFrente()
    {
        // Probes a 0.5 radius sphere one unit ahead along transform.forward and one up;
        // OnDrawGizmosSelected draws the same sphere.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position + transform.forward + transform.up, 0.5f);

        foreach (Collider hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("NPC"))
            {
                return true;
            }
        }

        return false;
    }

    // MOVIMENTOS ALEATORIOS
    private void MovimentoCriadoPeloChatGPT()
    {
        // Random wander inside the minArea/maxArea box. After idleTime it picks a point at the
        // current height, and if any NPC-tagged collider lies within avoidanceRadius it picks once
        // more. It then walks there until the point is reached exactly.
        if (!isMoving)
        {
            idleTimer -= Time.deltaTime;
            if (idleTimer <= 0f)
            {
                moveTarget = new Vector3(Random.Range(minAreaX, maxAreaX), transform.position.y, Random.Range(minAreaZ, maxAreaZ));
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, avoidanceRadius);
                foreach (Collider hitCollider in hitColliders)
                {
                    if (hitCollider.CompareTag("NPC"))
                    {
                        moveTarget = new Vector3(Random.Range(minAreaX, maxAreaX), transform.position.y, Random.Range(minAreaZ, maxAreaZ));
                        break;
                    }
                }
                isMoving = true;
                idleTimer = idleTime;
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, moveTarget, moveSpeed * Time.deltaTime);

            if (transform.position == moveTarget)
            {
                isMoving = false;
                idleTimer = idleTime;
            }
        }
    }

    void MostrarMensagem(string mensagem)
    {
        // The speech text is the TextMeshPro on the second child, which AguardarConserto also
        // activates.
        TextMeshPro textUI = transform.GetChild(1).gameObject.GetComponent<TextMeshPro>();
        if (textUI != null)
        {
            textUI.text = mensagem;
            transform.GetChild(1).gameObject.SetActive(true);
            StartCoroutine(OcultarMensagem());
        }
    }
    IEnumerator OcultarMensagem()
    {
        yield return new WaitForSeconds(1f); // Tempo visível da mensagem
        // Each MostrarMensagem call starts its own hide coroutine.
        transform.GetChild(1).gameObject.SetActive(false);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position + transform.forward + transform.up, 0.5f);
    }
}
