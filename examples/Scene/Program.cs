using System;
using System.Linq;

// Starts the game's scene (with a game at once given the argument GameTest), then reads one
// command a line and prints the status line after each.
Scene scene = Scene.build(args.Contains("GameTest"));
Console.WriteLine("commands: frames N, tap, floor, wall L|R|S, end, or an event NAME [N]");
Console.WriteLine(scene.status());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Console.WriteLine(scene.run(line.Trim()));
    }
    catch (Exception e)
    {
        // As Unity logs a script's exception and plays on.
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
}
