// The start: builds the scene, then reads one command a line from standard input and prints the screen after each.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        int? seed = null;
        string prefs = "playerprefs.txt";
        string ads = "file://" + Path.Combine(AppContext.BaseDirectory, "adsettings.txt");
        // Options are read in pairs, so a trailing option with no value after it is ignored rather
        // than rejected.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            // A seed that is not a number throws FormatException here, outside the command loop,
            // so the program stops before any scene is built.
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--ads") ads = args[i + 1];
            else throw new ArgumentException("unknown option " + args[i] + "; options: --seed N, --prefs FILE, --ads ADDRESS");
        }

        // The prefs path is made absolute against the current directory at start-up.
        Scene scene = new Scene(seed, Path.GetFullPath(prefs), ads);
        Console.WriteLine(scene.Print());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a command script can carry its
            // own notes.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                // Errors from bad arguments, such as a wait without a number or an unknown swipe
                // direction, are printed and the loop goes on; any other exception ends the
                // program.
                Console.WriteLine(scene.Run(line));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + e.Message);
            }
        }
    }
}
