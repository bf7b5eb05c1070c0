/*
 * Checks on-screen UI behaviour. This covers the right-click menu over a machine table and when it
 * hides, the timing of the rule and event messages, and Escape quitting the game except while the
 * inventory is open.
 */
using UnityEngine;
using Xunit;

public class InterfaceTests : TesteDeJogo
{
    static GameObject Menu => GameObject.Find("Canvas").transform.Find("MenuBotaoDireito").gameObject;

    [Fact]
    public void MenuBotaoDireito_ApareceNaPolidora_SomeDepoisDe8sOuQuandoOPonteiroSai()
    {
        Rodar("*2");
        Vector3 polidora = GameObject.Find("Polidora").transform.position;
        // Mouse turns the world point just above the polisher into a screen position, so the right
        // click lands on that structure.
        Rodar(Mouse(polidora + new Vector3(0f, 0.5f, 0f)) + " Mouse1", "*2");
        Assert.True(Menu.activeSelf);
        // The menu is placed at the polisher's screen position.
        Assert.True(Vector3.Distance(Menu.transform.position, Camera.main.WorldToScreenPoint(polidora)) < 0.01f);
        // By the test name the menu closes by itself after 8 s, and this wait is long enough for
        // that.
        Rodar("*400");
        Assert.False(Menu.activeSelf);
        Rodar("Mouse1", "*2");
        Assert.True(Menu.activeSelf);
        // This screen point is far from the polisher, so the pointer leaves it and the menu hides.
        Rodar("mouse:960,100", "*2");
        Assert.False(Menu.activeSelf);
    }

    [Fact]
    public void MenuBotaoDireito_NoChaoOuNumaEstruturaSemMesaNaoAparece()
    {
        Rodar("*2", "mouse:960,100 Mouse1", "*2");
        Assert.False(Menu.activeSelf);
        // The saw structure gets the same right click, but it has no table, so no menu opens.
        Rodar(Mouse(GameObject.Find("Serradeira").transform.position + new Vector3(0f, 0.5f, 0f)) + " Mouse1", "*2");
        Assert.False(Menu.activeSelf);
    }

    [Fact]
    public void Mensagens_RegraSome01sDepoisDoUltimoEnvio_EventoSobeESomeEm3s()
    {
        Rodar("*3", "D *30", "D E", "*2");
        GameObject regra = GameObject.Find("Canvas").transform.Find("MensagemRegra").gameObject;
        Assert.True(regra.activeSelf);
        Transform evento = GameObject.Find("MensagemEvento(Clone)").transform;
        float altura = evento.localPosition.y;
        // After this short wait the rule message is already hidden, while the event message has
        // moved upward.
        Rodar("*4");
        Assert.False(regra.activeSelf);
        Assert.True(evento.localPosition.y > altura);
        Rodar("*140");
        Assert.NotNull(GameObject.Find("MensagemEvento(Clone)"));
        Rodar("*10");
        Assert.Null(GameObject.Find("MensagemEvento(Clone)"));
    }

    [Fact]
    public void Sair_EscapeEncerra_MenosComOInventarioAberto()
    {
        Rodar("I", "", "Escape");
        Assert.False(Engine.QuitRequested);
        Rodar("I", "", "Escape");
        Assert.True(Engine.QuitRequested);
    }
}
