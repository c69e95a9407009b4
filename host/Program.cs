/*
 * Runs the game as a console driven by text: after booting it reads standard input one line at a
 * time. Each trimmed line is split into a command word and an argument, then handed to HostSetup's
 * show, tap, press, release and wait, or to the engine's pause and quit messages. The program
 * exits with 0 at end of input or on quit.
 */
using System;
using System.Globalization;

namespace Host
{
    /// <summary>
    /// The start: boots the game in src/ on the engine stand-in, prints its first screen, then reads
    /// commands from standard input (see README.md).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            HostSetup.Boot();
            Console.Write(HostSetup.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                // The command is the text before the first space, and the trimmed rest is the
                // argument, so inner spaces survive: "tap Bar/Play Now" passes "Bar/Play Now".
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
                switch (command)
                {
                    case "show":
                        Console.Write(HostSetup.Show());
                        break;
                    case "tap":
                        Console.WriteLine(HostSetup.Tap(arg) ? "tapped " + arg : "nothing to tap at " + arg);
                        break;
                    case "press":
                        Console.WriteLine(HostSetup.Press(arg) ? "pressed " + arg : "nothing to press at " + arg);
                        break;
                    case "release":
                        Console.WriteLine(HostSetup.Release(arg) ? "released " + arg : "nothing to release at " + arg);
                        break;
                    case "wait":
                        float seconds;
                        // The invariant culture makes "0.5" half a second on any locale. An empty
                        // or unreadable argument prints the hint and runs no frames.
                        if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                        {
                            HostSetup.Wait(seconds);
                            Console.WriteLine("waited " + arg);
                        }
                        else
                        {
                            Console.WriteLine("wait takes seconds");
                        }
                        break;
                    case "pause":
                    case "resume":
                        // Both words share one case; the flag is true only for pause, and adding
                        // "d" gives the replies "paused" and "resumed".
                        UnityEngine.Engine.SendApplicationPause(command == "pause");
                        Console.WriteLine(command + "d");
                        break;
                    case "quit":
                        // Only quit sends the quit message; end of input returns 0 below without
                        // it.
                        UnityEngine.Engine.SendApplicationQuit();
                        return 0;
                    default:
                        Console.WriteLine("commands: show, tap PATH, press PATH, release PATH, wait SECONDS, pause, resume, quit");
                        break;
                }
            }
            return 0;
        }
    }
}
