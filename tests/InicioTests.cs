/*
 * Checks the game's opening: the first customer spawns at its route start holding the first item
 * of GameController's list, the camera trails the player, and movement has a direction and speed.
 * It also checks that an open inventory blocks walking. A full scripted match from partida.txt
 * ends on Escape with the expected texts printed.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class InicioTests : TesteDeJogo
{
    [Fact]
    public void Inicio_PrimeiroClienteNoComecoDaRotaComOPrimeiroItem_ECameraSegueOJogador()
    {
        Rodar("*2");
        NPCController cliente = Objeto<NPCController>("Cliente(Clone)");
        // Unity's Vector3 == compares within a small tolerance, so this pins the customer to its
        // spawn point before it has moved.
        Assert.True(cliente.transform.position == new Vector3(12f, 0f, -4f));
        Assert.Equal(GameController.gameController.listaItem[0].itemName, cliente.item.itemName);
        Rodar("D *20", "*40");
        Assert.True(Camera.main.transform.position == Player.player.transform.position + new Vector3(0f, 10f, -20f));
        // An x below 12 shows the customer has left its spawn point and is walking its route.
        Assert.True(cliente.transform.position.x < 12f);
    }

    [Fact]
    public void Andar_EixosNegados_ShiftDobra_EViraParaOMovimento()
    {
        Rodar("D *10");
        // Holding D ends at x = -0.6, so D moves toward negative x, which matches the negated axes
        // in the test name.
        Assert.Equal(-0.6f, Player.player.transform.position.x, 3);
        Rodar("W LeftShift *10", "*30");
        // Holding W with Shift for the same length covers -1.2 in z, twice the unshifted distance,
        // and the player ends up facing that way.
        Assert.Equal(-1.2f, Player.player.transform.position.z, 3);
        Assert.True(Vector3.Distance(Player.player.transform.forward, new Vector3(0f, 0f, -1f)) < 0.01f);
    }

    [Fact]
    public void Andar_InventarioAbertoBloqueia()
    {
        Rodar("I", "D *10");
        Assert.True(Player.player.transform.position == Vector3.zero);
    }

    [Fact]
    public void Partida_DoExemploRodaAteOEscapeComOsTextosDoJogo()
    {
        using (StreamReader entrada = File.OpenText("partida.txt"))
            Program.Executar(entrada);
        Assert.True(Engine.QuitRequested);
        foreach (string texto in new[] { "Coletou 2 Madeira", "Atender cliente aperte E", "Item reparado!", "Canvas/Grana: Grana: 45",
            "Eba, obrigado!", "InventarioEstrutura/Conteudo/Slot(Clone)/Qtd: 2", "pressione E para construir", "MenuBotaoDireito/Titulo: Menu" })
            Assert.Contains(texto, Tela);
    }
}
