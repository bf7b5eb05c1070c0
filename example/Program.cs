// O ponto de partida: monta a cena e roda um quadro por linha lida da entrada padrao.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Cena.Construir();
        Executar(Console.In);
    }

    public static void Executar(TextReader entrada)
    {
        string linha;
        while (!Engine.QuitRequested && (linha = entrada.ReadLine()) != null)
            ExecutarLinha(linha);
    }

    /// <summary>
    /// Teclas seguradas (nomes de KeyCode), mouse:X,Y, click:Caminho/Do/Botao e *N (N quadros);
    /// # comenta. Uma linha so de comentario nao roda quadro; uma linha vazia roda um.
    /// </summary>
    public static void ExecutarLinha(string linha)
    {
        if (linha.TrimStart().StartsWith("#"))
            return;
        int comentario = linha.IndexOf('#');
        if (comentario >= 0)
            linha = linha.Substring(0, comentario);
        var teclas = new List<KeyCode>();
        Vector3? mouse = null;
        string clique = null;
        int quadros = 1;
        foreach (string parte in linha.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
        {
            if (parte.StartsWith("*"))
                quadros = int.Parse(parte.Substring(1));
            else if (parte.StartsWith("mouse:"))
            {
                string[] xy = parte.Substring(6).Split(',');
                mouse = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
            }
            else if (parte.StartsWith("click:"))
                clique = parte.Substring(6);
            else
                teclas.Add(Enum.Parse<KeyCode>(parte));
        }
        for (int i = 0; i < quadros && !Engine.QuitRequested; i++)
            Engine.Frame(teclas, mouse, i == 0 && clique != null ? Botao(clique) : null);
    }

    /// <summary>Nomes a partir de um objeto raiz; um numero escolhe o filho por indice.</summary>
    static Button Botao(string caminho)
    {
        string[] nomes = caminho.Split('/');
        Transform t = GameObject.Find(nomes[0])?.transform;
        for (int i = 1; i < nomes.Length && t != null; i++)
            t = int.TryParse(nomes[i], out int indice) ? (indice < t.childCount ? t.GetChild(indice) : null) : t.Find(nomes[i]);
        Button botao = t?.GetComponent<Button>();
        if (botao == null)
            Engine.Error.WriteLine("Botao nao encontrado: " + caminho);
        return botao;
    }
}
