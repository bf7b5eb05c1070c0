/*
 * Covers the inventories. This includes placing and taking items on a table, opening the player
 * and structure inventories and rebuilding their slots, moving resource stacks with T or the
 * transfer buttons, merging and removing stacks, and picking up collectables. Most tests replay
 * partida.txt up to a marker comment, then drive input lines and inspect the scene objects and the
 * accumulated screen text.
 */
using UnityEngine;
using Xunit;
using Tipo = GameController.Recurso;

public class InventarioTests : TesteDeJogo
{
    static Estrutura Bancada => Objeto<Estrutura>("Bancada");
    static Estrutura Serradeira => Objeto<Estrutura>("Serradeira");

    [Fact]
    public void Mesa_EColocaOItemComSeuModelo_EComAsMaosVaziasPegaDeVolta()
    {
        // The scripted match is replayed up to the Bancada marker. The player then walks to the
        // bench and E puts the held chair down.
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "E", "*2");
        DescarregarCarga mesa = Objeto<DescarregarCarga>("Bancada");
        Assert.Contains("Colocar item aperte E", Tela);
        Assert.Equal("Cadeira", mesa.item.itemName);
        // The table's model holder gets the broken variant of the chair as its child. Taking the
        // item back with empty hands clears that child.
        Assert.Equal("CadeiraQuebrado(Clone)", mesa.itemPrefab3D.GetChild(0).name);
        Assert.Null(Player.player.itemNaMao);
        Rodar("E", "*2");
        Assert.True(mesa.item == null);
        Assert.Equal(0, mesa.itemPrefab3D.childCount);
        Assert.Equal("Cadeira", Player.player.itemNaMao.itemName);
    }

    [Fact]
    public void InventarioDoJogador_IAbreComUmSlotPorRecurso_CliqueSeleciona_IFecha()
    {
        RodarPartida(ate: "Volta");
        Rodar("I");
        Assert.True(Inventario.inventario.UIInventario.activeSelf);
        Assert.Contains("Canvas/InventarioPlayer/Conteudo/Slot(Clone)/Qtd: 1", Tela);
        // Child 1 of the player inventory content is expected to show the Metal sprite. The click
        // below selects that same index.
        SlotInventarioUI slot = Inventario.inventario.contentTransform.GetChild(1).GetComponent<SlotInventarioUI>();
        Assert.Equal("Metal", slot.image.sprite.name);
        Rodar("click:Canvas/InventarioPlayer/Conteudo/1");
        Assert.Equal(1, Inventario.inventario.slotSelecionado);
        Rodar("I");
        Assert.False(Inventario.inventario.UIInventario.activeSelf);
    }

    [Fact]
    public void InventarioDaEstrutura_FAbreComNomeRecursosETarefas_FOuOBotaoFecha()
    {
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "E");
        Assert.Contains("Aperte F para o inventario da estrutura", Tela);
        Rodar("F");
        Assert.True(Inventario.inventario.UIInventarioEstrutura.activeSelf);
        foreach (string texto in new[] { "InventarioEstrutura/Nome: Bancada", "Tarefas/NomeItem: Cadeira", "Reparo R$ 20",
            "Madeira: 0/2", "Metal: 0/1", "Polimento R$ 10", "Pintura R$ 15", "Tarefas/Total: 0" })
            Assert.Contains(texto, Tela);
        // F closes both the structure and player inventories, and the close button does the same.
        Rodar("", "F");
        Assert.False(Inventario.inventario.UIInventarioEstrutura.activeSelf);
        Assert.False(Inventario.inventario.UIInventario.activeSelf);
        Rodar("", "F", "click:Canvas/InventarioEstrutura/Fechar");
        Assert.False(Inventario.inventario.UIInventarioEstrutura.activeSelf);
        Assert.False(Inventario.inventario.UIInventario.activeSelf);
    }

    [Fact]
    public void Transferir_TLevaOSelecionadoParaAEstrutura_EOBotaoTrazDeVolta()
    {
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "E", "F", "click:Canvas/InventarioPlayer/Conteudo/0", "T");
        // Slot 0 holds the player's 2 Madeira. T moves the whole stack, so the bench gets 2 and
        // the player's Madeira entry is removed.
        Assert.Equal(2, RecursoDe(Bancada, Tipo.Madeira).quantidade);
        Assert.Null(RecursoDoJogador(Tipo.Madeira));
        Rodar("click:Canvas/InventarioEstrutura/Conteudo/0", "click:Canvas/InventarioEstrutura/Transferir");
        Assert.Empty(Bancada.listaRecursos);
        Assert.Equal(2, RecursoDoJogador(Tipo.Madeira).quantidade);
    }

    [Fact]
    public void Transferir_JuntaNaPilhaDoMesmoTipoDosDoisLados()
    {
        RodarPartida(ate: "Volta");
        // Two Galho go to the saw and E cuts one into Madeira. Sending that 1 Madeira back merges
        // it with the player's 2, giving 3, and the saw no longer has a Madeira entry.
        Rodar("A *51", "S *17", "F", "click:Canvas/InventarioPlayer/Conteudo/2", "T", "E", "*80");
        Rodar("click:Canvas/InventarioEstrutura/Conteudo/1", "T");
        Assert.Equal(3, RecursoDoJogador(Tipo.Madeira).quantidade);
        Assert.Null(RecursoDe(Serradeira, Tipo.Madeira));
        Rodar("E", "*80", "click:Canvas/InventarioPlayer/Conteudo/0", "T");
        // The second cut makes 1 Madeira in the saw. Sending the player's 3 onto it gives 4 and
        // leaves the player without Madeira.
        Assert.Equal(4, RecursoDe(Serradeira, Tipo.Madeira).quantidade);
        Assert.Null(RecursoDoJogador(Tipo.Madeira));
    }

    [Fact]
    public void Transferir_PilhaNegativaDoConsertoQueZeraSomeDosDoisLados()
    {
        // The repair cost is raised to 4 Madeira and 2 Metal, and clones of both collectables are
        // placed near the route. After the repair, the bench's Madeira stands at -2.
        Reparo reparo = GameController.gameController.listaItem[0].tarefas.tarefaReparo;
        reparo.listaRecursosNecessarios[0].quantidade = 4;
        reparo.listaRecursosNecessarios[1].quantidade = 2;
        foreach (string coletavel in new[] { "ColetavelMadeira", "ColetavelMetal" })
            Object.Instantiate(GameObject.Find(coletavel)).transform.position = new Vector3(1.6f, 0f, 1f);
        RodarPartida(ate: "Conserto");
        Rodar("R *205", "*2");
        Assert.Equal(-2, RecursoDe(Bancada, Tipo.Madeira).quantidade);
        Rodar("click:Canvas/InventarioEstrutura/Conteudo/0", "T", "F", "A *10", "E", "*2");
        // By the test name, a stack that merges to zero disappears from both sides. Here the
        // player ends with no Madeira entry.
        Assert.Null(RecursoDoJogador(Tipo.Madeira));
        Assert.Equal(1, RecursoDoJogador(Tipo.Metal).quantidade);
        Rodar("D *10", "S", "*10", "F", "click:Canvas/InventarioPlayer/Conteudo/1", "T", "*2");
        Assert.Empty(Bancada.listaRecursos);
        // The bench's list is empty and transfInventario has no children, so its resource objects
        // are gone too.
        Assert.Equal(0, Bancada.transfInventario.childCount);
    }

    [Fact]
    public void Transferir_SemSlotSelecionadoNadaMuda()
    {
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "E", "F", "T", "click:Canvas/InventarioPlayer/Transferir", "click:Canvas/InventarioEstrutura/Transferir");
        Assert.Empty(Bancada.listaRecursos);
        // With nothing selected, T and both transfer buttons change nothing. The bench stays empty
        // and the player keeps three resource objects.
        Assert.Equal(3, Inventario.inventario.transfInventario.childCount);
    }

    [Fact]
    public void InventarioDaEstrutura_FecharDestroiOsSlots_EAbrirRefazPelaLista()
    {
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "E", "F", "click:Canvas/InventarioPlayer/Conteudo/0", "T", "F", "*2");
        // Closing the structure inventory destroys its UI slots. Reopening rebuilds them from the
        // structure's resource list, here one slot showing 2.
        Assert.Equal(0, Inventario.inventario.contentEstrutura.childCount);
        Rodar("F");
        Assert.Equal(1, Inventario.inventario.contentEstrutura.childCount);
        Assert.Equal("2", Inventario.inventario.contentEstrutura.GetChild(0).GetComponent<SlotInventarioUI>().textQtd.text);
        Rodar("I", "W *10", "S *10", "*10", "F", "*2");
        // Walking away and back does not duplicate the slot; it is rebuilt once from the list.
        Assert.Equal(1, Inventario.inventario.contentEstrutura.childCount);
        Rodar("F", "I", "click:Canvas/InventarioPlayer/Conteudo/0", "T", "I", "", "F", "*2");
        // A resource transferred while the structure inventory was closed appears as a second slot
        // on the next opening.
        Assert.Equal(2, Inventario.inventario.contentEstrutura.childCount);
    }

    [Fact]
    public void Coletavel_EAdicionaAoInventario_EOColetavelSome()
    {
        Rodar("*3", "D *30");
        Assert.Contains("Aperte E para coletar Madeira", Tela);
        Rodar("D E", "*2");
        Assert.Contains("Coletou 2 Madeira", Tela);
        Assert.Null(GameObject.Find("ColetavelMadeira"));
        Assert.Equal(2, RecursoDoJogador(Tipo.Madeira).quantidade);
    }
}
