/*
 * Drives the game from standard input. Main registers the scenes, loads MenuScene and runs two
 * frames, then passes each line to Run until input ends or the engine reports a quit. Run takes
 * the first word as the command and the rest as its argument: mouse sets the pointer, hold,
 * release and press change a key, click passes a name to Engine.Click, wait advances frames and
 * show prints the visible objects. Bad input prints a message in French.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: builds the menu and plays the game from typed commands, one a line.
public static class Program
{
    public static void Main()
    {
        // With the invariant culture, the F2 positions printed by Show use a dot as the decimal
        // separator on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene("MenuScene");
        Engine.Frame();
        Engine.Frame();
        string line;
        while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // The remainder is trimmed so that spaces around the argument do not reach the parsers.
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "mouse":
                string[] numbers = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (numbers.Length == 2 && float.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                {
                    Input.mousePosition = new Vector3(x, y, 0);
                }
                else
                {
                    Console.WriteLine("Usage : mouse X Y");
                }
                break;
            case "hold":
            case "release":
            case "press":
                // Case is ignored, so space gives KeyCode.Space; IsDefined rejects numbers such as
                // 999 that TryParse accepts but KeyCode does not name.
                if (!Enum.TryParse(argument, true, out KeyCode key) || !Enum.IsDefined(key))
                {
                    Console.WriteLine($"Touche inconnue : {argument}");
                    break;
                }
                // hold and press put the key down, and release lifts it.
                Input.SetKey(key, words[0] != "release");
                if (words[0] == "press")
                {
                    // press keeps the key down for exactly one frame.
                    Engine.Frame();
                    Input.SetKey(key, false);
                }
                break;
            case "click":
                if (!Engine.Click(argument))
                {
                    Console.WriteLine($"Aucun bouton « {argument} »");
                }
                break;
            case "wait":
                // On a bad number frames stays 0, so the loop below runs no frame.
                if (!int.TryParse(argument, out int frames))
                {
                    Console.WriteLine("Usage : wait N");
                }
                for (int i = 0; i < frames && !Engine.hasQuit; i++)
                {
                    Engine.Frame();
                }
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine($"Commande inconnue : {words[0]}");
                break;
        }
    }

    // The screen as text: sprites with their place, texts, buttons.
    static void Show()
    {
        // Inactive objects, and those under an inactive parent, are skipped. One object can print
        // a position line, a text line and a button line, e.g. gameOverText: Partie terminée /
        // Appuyez sur Entrée pour recommencer.
        foreach (GameObject gameObject in Engine.Objects)
        {
            if (!gameObject.activeInHierarchy)
            {
                continue;
            }
            // Objects without a SpriteRenderer, or with no sprite set, print no position.
            if (gameObject.GetComponent<SpriteRenderer>()?.sprite != null)
            {
                Console.WriteLine($"{gameObject.name} ({gameObject.transform.position.x:F2}, {gameObject.transform.position.y:F2})");
            }
            Text text = gameObject.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                Console.WriteLine($"{gameObject.name}: {text.text.Replace("\n", " / ")}");
            }
            if (gameObject.GetComponent<Button>() != null)
            {
                Console.WriteLine($"[{gameObject.name}]");
            }
        }
    }
}
