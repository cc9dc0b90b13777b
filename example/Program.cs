// The example's start: reads commands from standard input, one a line, echoes each and prints
// what it shows; ends when the game quits (which writes PlayerPrefs) or at the end of input,
// where it writes them itself.
using System;

public static class Program
{
    public static void Main()
    {
        Host host = new Host();
        host.Start();
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line.Trim());
            string output = host.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (host.Quit) Console.WriteLine("(game quit)");
        else UnityEngine.PlayerPrefs.Save();
    }
}
