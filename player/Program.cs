// Stand-in for the Unity player (the host program): starts a scene, reads typed commands, prints the screen.
using System;

namespace PlayerHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session(args.Length > 0 ? args[0] : "Menu");
            Console.Write(session.Do("look"));
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                Console.Write(session.Do(line));
            }
            session.Quit();
        }
    }
}
