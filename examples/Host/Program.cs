using System;
using RedLoader;

// Each line is one step of the game: "start" enters the world, "set NAME VALUE" changes a setting
// in the menu, anything else is one frame with the named keys down (none for an empty line).
ModLoader.Load<MP3Player.Main>();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (line == "start")
        ModLoader.StartGame();
    else if (words.Length == 3 && words[0] == "set")
        ModLoader.ChangeSetting(words[1], words[2]);
    else
        ModLoader.Frame(words);
}
