using System;
using System.IO;

public static class Program
{
    /// <summary>
    /// Starts the game at the Start scene and runs the typed commands from standard input, one a
    /// line, until quit or the end of input. The save folder is args[0], or ./save.
    /// </summary>
    public static int Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(dataFolder);
        Host.Start(dataFolder);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit")
                break;
            string output = Host.Execute(line);
            if (!string.IsNullOrEmpty(output))
                Console.WriteLine(output);
        }
        return 0;
    }
}
