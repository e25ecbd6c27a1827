using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the scene, turns typed commands into touches and clicks, runs the frames
/// and prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Load();
        Engine.Run(1);
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.WriteLine(Do(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("could not do \"" + line + "\": " + e.Message);
            }
        }
        Engine.Quit();
    }

    /// <summary>Carries out one typed command, runs its frames and returns the screen.</summary>
    public static string Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds = 1;
        if (words.Length == 0)
            return Screen();
        if (words[0] == "drag" || words[0] == "tap")
            Touch(words.Skip(1).ToArray());
        else if (words[0] == "wait")
            seconds = float.Parse(words[1]);
        else if (words[0] == "pause")
            Engine.Pause(true);
        else if (!Click(words[0]))
            Console.WriteLine("nothing to click for: " + words[0]);
        Engine.Run(seconds);
        return Screen();
    }

    /// <summary>Clicks the first active, interactable button of that word: an open panel's before the HUD's.</summary>
    static bool Click(string word)
    {
        foreach (Button b in Scene.panelButtons.Concat(Scene.hudButtons))
            if (b.name == word && b.gameObject.activeInHierarchy && b.interactable)
            {
                b.onClick.Invoke();
                return true;
            }
        return false;
    }

    /// <summary>Press on the first dot, enter each next one, release on the first, as Unity does.</summary>
    static void Touch(string[] places)
    {
        Dictionary<(int, int), GameObject> cells = Cells();
        List<GameObject> dots = new List<GameObject>();
        foreach (string place in places)
        {
            string[] at = place.Split(',');
            if (!cells.TryGetValue((int.Parse(at[0]), int.Parse(at[1])), out GameObject dot))
            {
                Console.WriteLine("no dot at " + place);
                return;
            }
            dots.Add(dot);
        }
        dots[0].SendMessage("OnMouseDown");
        foreach (GameObject dot in dots.Skip(1))
            dot.SendMessage("OnMouseEnter");
        dots[0].SendMessage("OnMouseUp");
    }

    /// <summary>The dots shown, by column and row: the tutorial's while it is open, else the board's.</summary>
    static Dictionary<(int, int), GameObject> Cells()
    {
        Dictionary<(int, int), GameObject> cells = new Dictionary<(int, int), GameObject>();
        if (Scene.tutorial.activeInHierarchy)
        {
            foreach (DotTut d in Scene.tutorialBoard.dots)
                if (d.dotType != DotType.Empty)
                    cells[(d.coordinates.column, d.coordinates.row)] = d.gameObject;
        }
        else
        {
            foreach (Dot d in GridDots.instance.dots)
                if (d.dotType != DotType.BLANK)
                    cells[(d.coordinates.column, d.coordinates.row)] = d.gameObject;
        }
        return cells;
    }

    /// <summary>The board's rows from the top, the score and undos, the skin, and the open panels with their texts.</summary>
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        Dictionary<(int, int), GameObject> cells = Cells();
        bool tut = Scene.tutorial.activeInHierarchy;
        int rows = tut ? Scene.tutorialBoard.rows : GridDots.instance.rows;
        int columns = tut ? Scene.tutorialBoard.columns : GridDots.instance.columns;
        for (int row = rows - 1; row >= 0; row--)
        {
            for (int column = 0; column < columns; column++)
            {
                string cell = ".";
                if (cells.TryGetValue((column, row), out GameObject g))
                {
                    Dot dot = g.GetComponent<Dot>();
                    cell = g.transform.GetChild(1).GetComponent<Text>().text;
                    cell += dot != null && dot.hasStars ? "*" : "";
                    cell += g.transform.localScale.x > 1 ? "+" : "";
                }
                s.Append(cell.PadRight(6));
            }
            s.AppendLine();
        }
        s.AppendLine("score: " + ScoreManager.scoreText.text + "   undo: " + ScoreManager.UndoCount.text
            + "   skin: " + GridDots.instance.dots[0].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        foreach (GameObject panel in new[] { Scene.tutorial, UIManager.instance.welcomePanel, UIManager.instance.noMoreMovesPanel,
            UIManager.instance.gameOverPanel, UIManager.instance.storePanel, Scene.skins })
            if (panel.activeInHierarchy)
                s.AppendLine("[" + panel.name + "] " + string.Join(" | ", Texts(panel.transform)));
        return s.ToString();
    }

    /// <summary>The texts shown under a panel, leaving out its dots' labels.</summary>
    static IEnumerable<string> Texts(Transform t)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeInHierarchy || child.GetComponent<DotTut>() != null)
                continue;
            Text text = child.GetComponent<Text>();
            if (text != null)
                yield return child.name + ": " + text.text;
            foreach (string inner in Texts(child))
                yield return inner;
        }
    }
}
