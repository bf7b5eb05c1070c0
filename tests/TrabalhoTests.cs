/*
 * Checks the table work. Holding R repairs an item on the bench once all its required resources
 * are there, and R at the polisher or paint table finishes after a delay. Each finished task adds
 * its price to the total. Repair acts only on the open bench, machines use their own table's item,
 * and broken items are refused by both machines.
 */
using UnityEngine;
using Xunit;

public class TrabalhoTests : TesteDeJogo
{
    static DescarregarCarga Mesa(string nome) => Objeto<DescarregarCarga>(nome);

    [Fact]
    public void Conserto_SegurandoRComOsRecursosNaBancada_MarretaBarraEItemInteiro()
    {
        RodarPartida(ate: "Conserto");
        Item item = Mesa("Bancada").item;
        Rodar("R *100");
        Assert.Contains("Consertar pressione R", Tela);
        // While repairing, the right hand holds two children, the hammer and bar of the test name.
        // After the repair only one child remains.
        Assert.Equal(2, Player.player.transfMaoDireita.childCount);
        // One hundred R steps reach half the repair, so about two hundred finish it. The bar's
        // fill may lag slightly, hence the 0.45 to 0.5 range.
        Assert.Equal(0.5f, item.porcentagemReparo, 2);
        Transform barra = GameObject.Find("Canvas").transform.Find("InventarioEstrutura").Find("BarraProgresso");
        Assert.InRange(barra.GetChild(1).GetComponent<UnityEngine.UI.Image>().fillAmount, 0.45f, 0.5f);
        Rodar("R *105", "*2");
        Assert.False(item.isBroken);
        Assert.True(item.tarefas.tarefaReparo.reparado);
        // Finishing consumes all the bench's resources and swaps the model to the whole chair. The
        // total becomes the R$ 20 repair price.
        Assert.Empty(Objeto<Estrutura>("Bancada").listaRecursos);
        Assert.Equal(1, Player.player.transfMaoDireita.childCount);
        Assert.Equal("CadeiraInteiro(Clone)", Mesa("Bancada").itemPrefab3D.GetChild(0).name);
        foreach (string texto in new[] { "Item reparado!", "Consertado R$ 20", "Tarefas/Total: 20" })
            Assert.Contains(texto, Tela);
    }

    [Fact]
    public void Conserto_SoABancadaAbertaConserta_EUmaBancadaLevadaIgnoraAAberta()
    {
        RodarPartida(ate: "Conserto");
        Estrutura outra = Object.Instantiate(Objeto<Estrutura>("Bancada"));
        outra.transform.position = new Vector3(0f, 0f, 4.2f);
        // The copy at z = 4.2 is not the open structure, so R repairs only the original. The copy
        // stays broken and keeps both its resources.
        Rodar("R *205", "*2");
        Assert.True(outra.GetComponent<DescarregarCarga>().item.isBroken);
        Assert.Equal(2, outra.listaRecursos.Count);
        // After this key sequence, which the test name describes as carrying the bench, the open
        // structure becomes the copy.
        Rodar("F", "M", "S *20", "*2");
        Assert.True(Inventario.inventario.estrutura == outra);
    }

    [Fact]
    public void Conserto_NaoFicaProntoFaltandoUmTipoDeRecurso()
    {
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "E", "F", "click:Canvas/InventarioPlayer/Conteudo/0", "T", "R *20");
        Item item = Mesa("Bancada").item;
        // With Madeira but no Metal on the bench, the repair is not ready and holding R makes no
        // progress.
        Assert.False(item.tarefas.tarefaReparo.pronto_p_reparar);
        Assert.Equal(0f, item.porcentagemReparo);
        Assert.DoesNotContain("Consertar pressione R", Tela);
        Transform linhas = Inventario.inventario.contentRecursosNecessarios;
        Assert.Equal("   Metal: 0/1", linhas.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text);
        // Child 2 of the requirement list shows Metal at 0/1 in red while it is missing.
        Assert.Equal(Color.red, linhas.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().color);
        // Once the Madeira slot is gone from the player, slot 0 holds Metal, so this transfer
        // completes the requirements.
        Rodar("click:Canvas/InventarioPlayer/Conteudo/0", "T", "*2");
        Assert.True(item.tarefas.tarefaReparo.pronto_p_reparar);
        Assert.Contains("Consertar pressione R", Tela);
    }

    [Fact]
    public void Polir_RLigaEDepoisDeTimeToEndOItemFicaPolido()
    {
        RodarPartida(ate: "Pintura");
        Item item = Player.player.itemNaMao;
        Assert.True(item.isPolished);
        Assert.True(item.tarefas.tarefaPolimento.concluido);
        // The total of 30 is the R$ 20 repair plus the R$ 10 polish.
        foreach (string texto in new[] { "Aperte R para polir", "Aperte E para pegar", "Tarefas/Total: 30" })
            Assert.Contains(texto, Tela);
    }

    [Fact]
    public void Pintar_RLigaEDepoisDeTempoPinturaOItemFicaPintado()
    {
        RodarPartida(ate: "Devolve");
        Item item = Player.player.itemNaMao;
        Assert.True(item.isPainted);
        Assert.True(item.tarefas.tarefaPintura.concluido);
        // The red channel of the painted material's base colour is checked to four decimals.
        Assert.Equal(0.2135991f, item.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_BaseColor").r, 4);
        // The total of 45 is 20 for the repair, 10 for the polish and 15 for the paint.
        foreach (string texto in new[] { "Aperte R para pintar", "Tarefas/Total: 45" })
            Assert.Contains(texto, Tela);
    }

    [Fact]
    public void PolirEPintar_RComOutraEstruturaAbertaLigaAMaquinaDaPropriaMesa()
    {
        RodarPartida(ate: "Polidora");
        // The player stands at a machine table while another structure is open, and R still starts
        // that table's own machine.
        Rodar("A *50", "S *8", "E", "A *50", "S *2", "*10", "R", "*110");
        Assert.True(Mesa("Polidora").item.isPolished);
        Rodar("D *50", "S", "*10", "E", "A *50", "S", "*10", "E", "D *50", "S", "*10", "R", "*110");
        Assert.True(Mesa("Pintura").item.isPainted);
    }

    [Fact]
    public void PolirEPintar_ItemQuebradoERecusado()
    {
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "A *50", "S *8", "E", "R", "*110");
        // An item that is still broken is refused by the polisher and by the paint table, each
        // with its own message, and stays unpolished and unpainted.
        Assert.Contains("O objeto nao pode estar quebrado para polir", Tela);
        Assert.False(Mesa("Polidora").item.isPolished);
        Rodar("E", "A *50", "S *2", "*10", "E", "R", "*110");
        Assert.Contains("O objeto nao pode estar quebrado para pintar", Tela);
        Assert.False(Mesa("Pintura").item.isPainted);
    }
}
