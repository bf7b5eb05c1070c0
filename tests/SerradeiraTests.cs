/*
 * Checks the saw structure. A cut runs only with Galho on the saw and only on the structure whose
 * inventory is open, and each cut turns one Galho into one Madeira while the blade animates. A new
 * cut needs the previous one finished, and the last Galho is removed from the list when used.
 */
using UnityEngine;
using Xunit;
using Tipo = GameController.Recurso;

public class SerradeiraTests : TesteDeJogo
{
    static Estrutura Serradeira => Objeto<Estrutura>("Serradeira");
    /// <summary>
    /// The blade is the first grandchild of the structure's model, and its children 4 and 5 carry
    /// their own Animators.
    /// </summary>
    static Transform Serra => Serradeira.slotPrefabEstrutura.GetChild(0).GetChild(0);

    [Fact]
    public void Serradeira_EComGalhoCortaUmGalhoEmUmaMadeira()
    {
        RodarPartida(ate: "Volta");
        Rodar("A *51", "S *17", "F", "click:Canvas/InventarioPlayer/Conteudo/2", "T", "*2");
        Assert.Contains("Aperte E para cortar material", Tela);
        Rodar("E", "*10");
        Assert.True(Serra.GetComponent<Animator>().enabled);
        Assert.True(Serra.GetChild(4).GetComponent<Animator>().enabled);
        Assert.True(Serra.GetChild(5).GetComponent<Animator>().enabled);
        Rodar("*70");
        Assert.False(Serra.GetComponent<Animator>().enabled);
        Assert.False(Serra.GetChild(4).GetComponent<Animator>().enabled);
        // Starting from two Galho, one cut leaves 1 Galho and adds 1 Madeira. The Madeira slot is
        // created under the open structure inventory's content.
        Assert.Equal(1, RecursoDe(Serradeira, Tipo.Galho).quantidade);
        Assert.Equal(1, RecursoDe(Serradeira, Tipo.Madeira).quantidade);
        Assert.Equal("1", RecursoDe(Serradeira, Tipo.Madeira).slotInventarioUI.textQtd.text);
        Assert.True(RecursoDe(Serradeira, Tipo.Madeira).slotInventarioUI.transform.parent == Inventario.inventario.contentEstrutura);
    }

    [Fact]
    public void Serradeira_SoAAbertaCorta_EOCorteTerminaComOutraAberta()
    {
        RodarPartida(ate: "Volta");
        Rodar("A *51", "S *17", "F", "click:Canvas/InventarioPlayer/Conteudo/2", "T", "F");
        Estrutura outra = Object.Instantiate(Serradeira);
        outra.transform.position = new Vector3(-4.6f, 0f, 1.6f);
        // The cut starts on the open saw, then the player walks to the copy and opens it before
        // the cut ends. The original still receives the Madeira and marks its animation finished,
        // and the copy's 2 Galho stay uncut.
        Rodar("", "E", "*80", "E", "D *8", "*5", "F", "*80");
        Assert.True(Inventario.inventario.estrutura == outra);
        Assert.Equal(2, RecursoDe(outra, Tipo.Galho).quantidade);
        Assert.Equal(2, RecursoDe(Serradeira, Tipo.Madeira).quantidade);
        Assert.True(Serradeira.slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>().boolAnimacaoTerminou);
    }

    [Fact]
    public void Serradeira_SoCortaDepoisDoFimDoCorte_SomaNaMadeira_EOUltimoGalhoSome()
    {
        RodarPartida(ate: "Volta");
        Rodar("A *51", "S *17", "E", "*5");
        // With no Galho on the saw there is no cut prompt, and E leaves the blade still.
        Assert.DoesNotContain("Aperte E para cortar material", Tela);
        Assert.False(Serra.GetComponent<Animator>().enabled);
        Rodar("F", "click:Canvas/InventarioPlayer/Conteudo/2", "T", "E", "*5", "E", "*75");
        // The second E is pressed during the running cut and starts nothing, so only one Madeira
        // results.
        Assert.Equal(1, RecursoDe(Serradeira, Tipo.Madeira).quantidade);
        Rodar("E", "*80");
        Assert.Equal(2, RecursoDe(Serradeira, Tipo.Madeira).quantidade);
        // After the second cut the last Galho is gone from the list, so the following E does not
        // start the blade.
        Assert.Null(RecursoDe(Serradeira, Tipo.Galho));
        Rodar("E", "*5");
        Assert.False(Serra.GetComponent<Animator>().enabled);
    }
}
