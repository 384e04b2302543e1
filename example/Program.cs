// The start: does the engine's part. It registers the scenes, loads the title screen and prints
// the screen, then takes one command a line: click PATH, drag PATH PATH, or quit.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

SceneBuilder.Register();
SceneManager.LoadScene("TitleScreen");
Host.Run();
Console.Write(Host.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 1 && words[0] == "quit")
        break;
    bool done;
    if (words.Length == 2 && words[0] == "click")
        done = Host.Click(words[1]) || Say("No active, interactable button at " + words[1]);
    else if (words.Length == 3 && words[0] == "drag")
        done = Host.Drag(words[1], words[2]) || Say("Cannot drag " + words[1] + " onto " + words[2]);
    else
        done = Say("Unknown command: " + line + " (click PATH, drag PATH PATH, quit)");
    if (done)
    {
        Host.Run();
        Console.WriteLine("--");
        Console.Write(Host.Screen());
    }
}

static bool Say(string message)
{
    Console.WriteLine(message);
    return false;
}
