// Starts the game without the engine: boots the first scene, then runs typed commands from standard
// input (one a line) until it ends or the app quits. Usage: dotnet run --project host [--seed N]
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--seed")
                seed = int.Parse(args[i + 1]);

        var app = new HostApp(seed);
        app.Boot();
        string line;
        while (!app.Quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.Write(app.Execute(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
            Console.Out.Flush();
        }
        if (!app.Quit)
            Application.Quit();
        return 0;
    }
}
