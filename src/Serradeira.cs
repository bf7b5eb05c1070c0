/*
 * Drives a saw that turns one branch (Galho) into one wood (Madeira) in its structure's inventory
 * per cut. Setting ativarSerras enables the main animator on the next Update. Separate public
 * methods switch the two blade animators. TerminouDeCortar runs on the animated child, stops its
 * animator and has the parent Serradeira convert the resources and set boolAnimacaoTerminou. The
 * conversion edits estrutura.listaRecursos and, when that structure's inventory panel is open, its
 * slot UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class Serradeira : MonoBehaviour
{

    /// <summary>
    /// Structure whose listaRecursos loses branches and gains wood; only the instance that runs
    /// ConverteGalhoEmMadeira, the parent, needs it set.
    /// </summary>
    public Estrutura estrutura;
    /// <summary>
    /// Trigger flag: setting it true starts one cut on the next Update, which clears it, so one
    /// trigger enables the animator once.
    /// </summary>
    public bool ativarSerras;
    /// <summary>
    /// True on the root object, whose animated model is its first child; false when the component
    /// sits on that model itself.
    /// </summary>
    public bool boolSerradeiraRoot;

    private Animator animatorPrincipal;
    private Animator animatorLaminaDir;
    private Animator animatorLaminaEsq;

    /// <summary>
    /// False from the trigger until TerminouDeCortar sets it on the parent instance, so on the root
    /// it reports when a cut has finished.
    /// </summary>
    public bool boolAnimacaoTerminou;


    void Start()
    {
        boolAnimacaoTerminou = true;
        // The blades must be children 4 and 5 of the animated model; a hierarchy with fewer
        // children makes GetChild throw here.
        if (boolSerradeiraRoot)
        {
            animatorPrincipal = transform.GetChild(0).GetComponent<Animator>();
            animatorLaminaDir = transform.GetChild(0).GetChild(4).GetComponent<Animator>();
            animatorLaminaEsq = transform.GetChild(0).GetChild(5).GetComponent<Animator>();
        } else
        {
            animatorPrincipal = GetComponent<Animator>();
            animatorLaminaDir = transform.GetChild(4).GetComponent<Animator>();
            animatorLaminaEsq = transform.GetChild(5).GetComponent<Animator>();
        }
    }

    void Update()
    {
            if (ativarSerras)
            {
                ativarSerras = false;
                animatorPrincipal.enabled = true;
                boolAnimacaoTerminou = false;
            }
    }


    /// <summary>
    /// Blade animators are switched independently of the main one and of each other.
    /// </summary>
    public void AtivarLaminaDir()
    {
        animatorLaminaDir.enabled = true;
    }

    public void DesativarLaminaDir()
    {
        animatorLaminaDir.enabled = false;
    }

    public void AtivarLaminaEsq()
    {
        animatorLaminaEsq.enabled = true;
    }
    public void DesativarLaminaEsq()
    {
        animatorLaminaEsq.enabled = false;
    }

    /// <summary>
    /// Must run on the child instance: it stops its own animator, then calls the parent's private
    /// conversion, which is allowed because both are Serradeira. A parent without Serradeira makes
    /// these calls throw.
    /// </summary>
    public void TerminouDeCortar()
    {
        animatorPrincipal.enabled = false;

        transform.parent.GetComponent<Serradeira>().ConverteGalhoEmMadeira();
        transform.parent.GetComponent<Serradeira>().boolAnimacaoTerminou = true;

    }

    /// <summary>
    /// Removes one Galho, then adds one Madeira, refreshing visible slots and clearing both
    /// selections; with no Galho present, wood is still added.
    /// </summary>
    void ConverteGalhoEmMadeira()
    {

        foreach (Recurso recurso in estrutura.listaRecursos)
        {
            if (recurso.tipoRecurso == GameController.Recurso.Galho)
            {
                // Only the first Galho entry found is decremented; the break also ends the foreach
                // right after Remove, so the changed list is not enumerated again.
                recurso.quantidade--;
                if (recurso.slotInventarioUI != null)
                {
                    recurso.slotInventarioUI.textQtd.text = recurso.quantidade.ToString();
                } 

                

                // At zero the resource object, its slot and its list entry are removed; e.g.
                // quantity 1 drops to 0 and the entry disappears.
                if (recurso.quantidade == 0)
                {
                    if (recurso.slotInventarioUI != null)
                    {
                        Destroy(recurso.slotInventarioUI.gameObject);
                    }
                    Destroy(recurso.gameObject);
                    estrutura.listaRecursos.Remove(recurso);
                }

                // Selections are indexes into inventory children, which may have shifted, so both
                // are reset.
                Inventario.inventario.slotSelecionadoEstrutura = null;
                Inventario.inventario.slotSelecionado = null;
                break;
            }
        }

        int? slotMadeira;
        if (estrutura.VerificaSeContemRecursoEstrutura(GameController.Recurso.Madeira, out slotMadeira))  //verifica se o container(transform) contem a madeira e caso sim, retorna seu slot
        {
            // se ja existe madeira no container estrutura, aumenta o contador dela em +1
            estrutura.listaRecursos[slotMadeira.Value].quantidade += 1;
            // Slots exist only while this saw's inventory is open; otherwise slotInventarioUI
            // can be null.
            if (Inventario.inventario.abrirInventarioEstrutura && Inventario.inventario.estrutura == estrutura)
            {
                estrutura.listaRecursos[slotMadeira.Value].slotInventarioUI.textQtd.text = estrutura.listaRecursos[slotMadeira.Value].quantidade.ToString();
            }

        } else
        {
            // se madeira nao existe no container estrutura, instancia o prefab dela e soma os dados no container
            GameObject madeiraRecurso = Instantiate(GameController.gameController.GOMadeira, estrutura.transfInventario);
            // The new wood object is parented under transfInventario, so SlotInventarioUI's search
            // of that transform's children can find it.
            Recurso r = madeiraRecurso.GetComponent<Recurso>();
            r.quantidade = 1;
            r.tipoRecurso = GameController.Recurso.Madeira;
            estrutura.listaRecursos.Add(r);
            // A slot is built only while this structure's panel is open; otherwise r has no slot,
            // which the Galho branch checks for null.
            if (Inventario.inventario.abrirInventarioEstrutura && Inventario.inventario.estrutura == estrutura)
            {
                GameObject itemSlot = Instantiate(GameController.gameController.slotInventarioUIPrefab, Inventario.inventario.contentEstrutura);
                itemSlot.GetComponent<SlotInventarioUI>().recurso = r;
                itemSlot.GetComponent<SlotInventarioUI>().textQtd.text = r.quantidade.ToString();
                itemSlot.GetComponent<SlotInventarioUI>().image.sprite = r.sprite;
                itemSlot.GetComponent<SlotInventarioUI>().inventario = Inventario.inventario;
                // Marks the slot as belonging to the structure panel.
                itemSlot.GetComponent<SlotInventarioUI>().btnUIEstrutura = true;
                r.slotInventarioUI = itemSlot.GetComponent<SlotInventarioUI>();
            }

           

        }

        // Cleared on every path, including when no Galho was found.
        Inventario.inventario.slotSelecionadoEstrutura = null;
        Inventario.inventario.slotSelecionado = null;
    }


    /// <summary>
    /// Reads layer 0's normalizedTime, which reaches 1.0 once the current state has played through;
    /// e.g. 0.5 means halfway, returning false. Each call also logs the value.
    /// </summary>
    public bool VerificaSeAnimacaoTerminou()
    {
        AnimatorStateInfo stateInfo = animatorPrincipal.GetCurrentAnimatorStateInfo(0);
        print("stateInfo.normalizedTime " + stateInfo.normalizedTime);
        if (stateInfo.normalizedTime >= 1.0f)
        {
            return true;
        }
        return false;
    }

}
