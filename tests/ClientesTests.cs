/*
 * Checks customer behaviour through scripted runs of the game. A customer who waits past its
 * patience leaves angry and is removed. New customers appear at each interval carrying an item
 * from the catalogue, and one stops behind another. Serving a customer means taking its item and
 * handing it back, which pays 45 exactly once, or handing it back broken, which pays nothing. Each
 * test changes values on live objects, such as timeAguardar or intervaloInstancCliente, between
 * calls to Rodar, then checks fields and the text in Tela.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClientesTests : TesteDeJogo
{
    /// <summary>
    /// Patience timeAguardar is set only after the first short run, once the customer clone exists
    /// to be found. It is shortened so the wait at the end of the route runs out within the steps
    /// that follow.
    /// </summary>
    [Fact]
    public void Cliente_EsperaNoFimDaRota_SemPacienciaSaiBravoESomeNoComeco()
    {
        Rodar("*2");
        NPCController cliente = Objeto<NPCController>("Cliente(Clone)");
        cliente.timeAguardar = 2f;
        Rodar("*480");
        Assert.True(cliente.aguardar);
        Assert.False(cliente.missaoCumprida);
        Rodar("*100");
        Assert.True(cliente.missaoCumprida);
        Assert.Contains("Canvas/CaraBravo/Rosto: >:(", Tela);
        Rodar("*300");
        // This uses the engine's == operator, under which a destroyed customer counts as null;
        // Assert.Null would test the plain reference instead.
        Assert.True(cliente == null);
        Assert.Null(GameObject.Find("CaraBravo"));
    }

    [Fact]
    public void Cliente_NovoACadaIntervaloComUmItemDoCatalogo()
    {
        GameController.gameController.intervaloInstancCliente = 1f;
        Rodar("*40");
        Assert.Single(Object.FindObjectsOfType<NPCController>());
        Rodar("*20");
        NPCController[] clientes = Object.FindObjectsOfType<NPCController>();
        Assert.Equal(2, clientes.Length);
        Assert.Contains(clientes[1].item.itemName, GameController.gameController.listaItem.Select(i => i.itemName));
    }

    [Fact]
    public void Cliente_ComOutroLogoAFrente_ParaEEspera()
    {
        GameController.gameController.intervaloInstancCliente = 3f;
        Rodar("*160");
        // A very long interval stops further spawns, so exactly two customers share the route
        // during the wait.
        GameController.gameController.intervaloInstancCliente = 1000f;
        Rodar("*700");
        NPCController[] clientes = Object.FindObjectsOfType<NPCController>();
        Assert.Equal(2, clientes.Length);
        Assert.True(clientes[0].aguardar);
        // The second customer has stopped short of the first instead of walking into its place.
        Assert.True(Vector3.Distance(clientes[0].transform.position, clientes[1].transform.position) > 1.2f);
        Assert.False(clientes[1].isWalking);
    }

    [Fact]
    public void Atender_PegaEDevolveOItemConsertado_ClienteAgradeceEPagaUmaVez()
    {
        RodarPartida(ate: "Bancada");
        NPCController cliente = Objeto<NPCController>("Cliente(Clone)");
        Assert.Contains("Atender cliente aperte E", Tela);
        Assert.True(cliente.emAtendimento);
        Assert.Equal("Cadeira", Player.player.itemNaMao.itemName);
        RodarPartida(ate: "Serradeira", de: "Bancada");
        Assert.Contains("Devolver ao cliente aperte E", Tela);
        Assert.Contains("Cliente(Clone)/Fala: Eba, obrigado!", Tela);
        Assert.Contains("Canvas/Grana: Grana: 45", Tela);
        Assert.Contains("Canvas/MensagemEvento(Clone): 45+", Tela);
        Assert.True(cliente.voltarTrajeto);
        // Running on and reading the wallet text again makes a second payment show up as a total
        // above 45.
        Rodar("*100");
        Assert.Equal("Grana: 45", GameController.gameController.textCarteiraPlayer.text);
    }

    [Fact]
    public void Atender_PacienciaParadaEnquantoOJogadorTemOItem_EVoltaQuandoDevolveQuebrado()
    {
        RodarPartida(ate: "Bancada");
        NPCController cliente = Objeto<NPCController>("Cliente(Clone)");
        cliente.timeAguardar = 1f;
        Rodar("*100");
        Assert.False(cliente.missaoCumprida);
        // E hands the item back unrepaired, so isBroken holds and the wallet stays at 0 while the
        // customer is still marked done.
        Rodar("E", "*60");
        Assert.True(cliente.item.isBroken);
        Assert.True(cliente.missaoCumprida);
        Assert.Equal("Grana: 0", GameController.gameController.textCarteiraPlayer.text);
    }
}
