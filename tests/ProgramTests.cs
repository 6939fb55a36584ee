/*
 * Sends text commands to Program.Run on the menu scene and checks what it writes, with the console
 * redirected into a string and restored before the asserts.
 */
using System;
using System.IO;
using Xunit;

public class ProgramTests : Game
{
    [Fact]
    public void TypedCommandsPlayTheSceneAndUnknownOnesAreSaid()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Load("MenuScene");
        Program.Run("click Plus difficile");
        Program.Run("mouse 1500 540");
        Program.Run("wait 10");
        Program.Run("show");
        Program.Run("voler");
        Program.Run("press Z");
        Program.Run("click Nulle part");
        Console.SetOut(console);
        string text = output.ToString();
        Assert.Contains("currentDifficultyText: Difficile\n", text);
        Assert.Contains("[Jouer]\n", text);
        // The show command prints the triangle's position to two decimals; the mouse command
        // placed the mouse to its right, so x is 0.something and y is 0.00.
        Assert.Matches(@"menuTriangle \(0\.\d\d, 0\.00\)", text);
        Assert.Contains("Commande inconnue : voler\n", text);
        Assert.Contains("Touche inconnue : Z\n", text);
        Assert.Contains("Aucun bouton « Nulle part »\n", text);
    }
}
