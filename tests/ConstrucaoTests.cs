/*
 * Checks moving a structure and building a floor through scripted input runs. M lifts the
 * Serradeira with a placement ghost, a Construcao under its slot, and a second M places it at the
 * build point only while the ghost's espacoOK holds. A table under the ghost refuses the spot, and
 * so does having nothing under it once it leaves the build point. Carrying a structure makes E do
 * nothing at a table or a customer. The floor area takes cement deposits before E builds a single
 * Piso.
 */
using UnityEngine;
using Xunit;

public class ConstrucaoTests : TesteDeJogo
{
    static Estrutura Serradeira => Objeto<Estrutura>("Serradeira");

    [Fact]
    public void MoverEstrutura_MLevantaComOFantasma_EPosicionaNoPontoDeConstrucao()
    {
        RodarPartida(ate: "Volta");
        Rodar("A *51", "S *17");
        Assert.Contains("Aperte M para mover Serradeira", Tela);
        Estrutura serradeira = Serradeira;
        Rodar("M", "*2");
        Assert.NotNull(serradeira.slotPrefabEstrutura.GetChild(0).GetComponent<Construcao>());
        Rodar("S *45");
        Assert.Contains("Aperte M para posicionar Serradeira", Tela);
        Rodar("M", "*2");
        // This is an exact Vector3 == match on the build point the ghost was walked to, (-3, 0,
        // 6).
        Assert.True(serradeira.transform.position == new Vector3(-3f, 0f, 6f));
        Assert.True(serradeira.slotPrefabEstrutura.GetChild(0).GetComponent<Serradeira>().estrutura == serradeira);
        Rodar("S *10");
        Assert.True(Inventario.inventario.estrutura == serradeira);
    }

    [Fact]
    public void MoverEstrutura_FantasmaRecusaLugarSobreUmaMesa()
    {
        // The Polidora table is moved before the run so that it lies under the spot the ghost
        // reaches.
        GameObject.Find("Polidora").transform.position = new Vector3(-3.8f, 0f, 4.8f);
        RodarPartida(ate: "Volta");
        Rodar("A *51", "S *17");
        Estrutura serradeira = Serradeira;
        Rodar("M", "S *45", "M", "*2");
        Assert.DoesNotContain("Aperte M para posicionar", Tela);
        Assert.False(serradeira.slotPrefabEstrutura.GetChild(0).GetComponent<Construcao>().espacoOK);
        Assert.True(serradeira.movendoEstrutura);
        // After the refused placement, the structure is still moving and still parented under the
        // player's estruturaPrefab.
        Assert.True(serradeira.transform.parent == Player.player.estruturaPrefab);
    }

    [Fact]
    public void MoverEstrutura_SemNadaSobOFantasmaSoOPontoDeConstrucaoValeOLugar()
    {
        // With the floor's collider off, nothing lies under the ghost, so only its place over the
        // build point decides espacoOK; W *3 then takes it off that point.
        GameObject.Find("Chao").GetComponent<BoxCollider>().enabled = false;
        RodarPartida(ate: "Volta");
        Rodar("A *51", "S *17", "M", "S *45");
        Construcao fantasma = Serradeira.slotPrefabEstrutura.GetChild(0).GetComponent<Construcao>();
        Assert.True(fantasma.espacoOK);
        Rodar("W *3");
        Assert.False(fantasma.espacoOK);
    }

    [Fact]
    public void CarregandoEstrutura_ENaMesaVaziaOuNoClienteNaoFazNada()
    {
        RodarPartida(ate: "Bancada");
        Rodar("S *46", "E", "", "M", "*2", "A *50", "S", "*10", "E", "*2");
        Assert.True(Objeto<DescarregarCarga>("Polidora").item == null);
        Rodar("D *50", "W *50", "*10", "E", "*2");
        Assert.True(Objeto<NPCController>("Cliente(Clone)").item == null);
    }

    [Fact]
    public void Piso_TresCimentosEDepoisEConstroi()
    {
        Rodar("W LeftShift *37", "D LeftShift *33");
        Assert.Contains("Area disponivel: deposite 3 cimentos para construir", Tela);
        // There are three deposits, each E followed by an empty step.
        Rodar("E", "", "E", "", "E", "");
        Assert.Contains("Area disponivel: deposite 1 cimentos para construir", Tela);
        Assert.Contains("pressione E para construir", Tela);
        Rodar("E", "*2");
        Transform area = GameObject.Find("AreaChao").transform;
        Assert.Equal(1, area.childCount);
        Assert.Equal("Piso(Clone)", area.GetChild(0).name);
        // Once the Piso is built the area's BoxCollider is gone, and a second E adds no second
        // floor.
        Assert.Null(area.GetComponent<BoxCollider>());
        Rodar("E", "*2");
        Assert.Equal(1, area.childCount);
    }
}
