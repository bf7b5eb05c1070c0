// Base dos testes: monta a cena pelo Cena e roda linhas de entrada pelo Program, como o exemplo;
// a tela e os erros ficam guardados, e um teste falha se algo foi escrito nos erros.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TesteDeJogo : IDisposable
{
    readonly StringWriter tela = new StringWriter(), erros = new StringWriter();

    protected TesteDeJogo()
    {
        Cena.Construir();
        Engine.Out = tela;
        Engine.Error = erros;
    }

    public void Dispose() => Assert.Equal("", erros.ToString());

    protected string Tela => tela.ToString();

    protected static void Rodar(params string[] linhas)
    {
        foreach (string linha in linhas)
            Program.ExecutarLinha(linha);
    }

    /// <summary>Roda as linhas de example/partida.txt depois do comentario que comeca com "de" ate o
    /// que comeca com "ate" (null: do comeco, ate o fim).</summary>
    protected static void RodarPartida(string ate, string de = null)
    {
        bool rodando = de == null;
        foreach (string linha in File.ReadLines("partida.txt"))
        {
            if (ate != null && linha.StartsWith("# " + ate))
                return;
            if (!rodando)
                rodando = linha.StartsWith("# " + de);
            else
                Program.ExecutarLinha(linha);
        }
    }

    protected static T Objeto<T>(string nome) => GameObject.Find(nome).GetComponent<T>();

    protected static Recurso RecursoDe(Estrutura estrutura, GameController.Recurso tipo) =>
        estrutura.listaRecursos.FirstOrDefault(r => r.tipoRecurso == tipo);

    protected static Recurso RecursoDoJogador(GameController.Recurso tipo)
    {
        Transform recursos = Inventario.inventario.transfInventario;
        for (int i = 0; i < recursos.childCount; i++)
            if (recursos.GetChild(i).GetComponent<Recurso>().tipoRecurso == tipo)
                return recursos.GetChild(i).GetComponent<Recurso>();
        return null;
    }

    protected static string Mouse(Vector3 mundo)
    {
        Vector3 ponto = Camera.main.WorldToScreenPoint(mundo);
        return FormattableString.Invariant($"mouse:{ponto.x},{ponto.y}");
    }
}
