/*
 * Runs Program.Main with the console redirected into a StringWriter, restores the console even if
 * Main throws, and checks that the printed text holds the lobby countdown, game start, level load,
 * enemy kill and both seats' score lines.
 */
using System;
using System.IO;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TheStart_PlaysLobbyLevelAndFight()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { Program.Main(); }
        finally { Console.SetOut(console); }
        string text = output.ToString();
        Assert.Contains("example: the lobby shows \"Starting in: 3\"", text);
        Assert.Contains("Starting Game...", text);
        Assert.Contains("example: Level1 loaded with 2 players", text);
        Assert.Contains("example: the enemy is destroyed", text);
        Assert.Contains("example: seat 1 (Gunner): score 10, lives 3", text);
        Assert.Contains("example: seat 2 (Dragon): score 0, lives 3", text);
    }
}
