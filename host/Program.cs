// The start: `dotnet run --project host [-- [--data <dir>] [--screen <width>x<height>] [<commands file>]]`.
// Reads commands, one a line (# starts a comment), from the file or standard input, and prints what
// the engine logs and what each command shows.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Defaults to a data folder beside the built executable.
            var dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
            string screen = null;
            TextReader commands = Console.In;
            // Any argument that is not a recognised option is opened as the commands file, and the
            // last one wins. A trailing "--data" with no value falls into the else branch and is
            // itself opened as a file.
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    // Relative paths resolve against the current directory.
                    dataFolder = Path.GetFullPath(args[++i]);
                }
                else if (args[i] == "--screen" && i + 1 < args.Length)
                {
                    screen = args[++i];
                }
                else
                {
                    commands = new StreamReader(args[i]);
                }
            }

            // The screen size is applied before the first command. The session is disposed when
            // the loop ends, including when a quit breaks out of it.
            using (var session = new GameSession(dataFolder))
            {
                if (screen != null)
                {
                    session.SetScreen(screen);
                }
                string line;
                // Stops when the session reports it has quit, or when input runs out.
                while (!session.HasQuit && (line = commands.ReadLine()) != null)
                {
                    var hash = line.IndexOf('#');
                    // A '#' anywhere cuts off the rest of the line, so typed text cannot contain
                    // one.
                    line = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    Console.WriteLine("> " + line);
                    try
                    {
                        // Splitting drops empty entries, so runs of spaces count as one separator.
                        if (!Run(session, line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
                        {
                            break;
                        }
                    }
                    catch (ArgumentException e)
                    {
                        // Reports the error and moves on to the next line. Unknown contact kinds
                        // and a missing clock value both land here. Other exception types, such as
                        // a FormatException from a malformed number, are not caught.
                        Console.WriteLine("! " + e.Message);
                    }
                }
            }
            // Returns 0 however the loop ended.
            return 0;
        }

        private static bool Run(GameSession session, string[] words)
        {
            // Returns null for missing words, so callers can apply defaults with ??.
            Func<int, string> arg = i => i < words.Length ? words[i] : null;
            switch (words[0])
            {
                case "wait":
                    // With no number given, waits 1.
                    session.Wait(float.Parse(arg(1) ?? "1", CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    session.Tap(arg(1));
                    break;
                case "forcetouch":
                    session.Tap(arg(1), true);
                    break;
                case "click":
                    if (!session.Click(arg(1)))
                    {
                        Console.WriteLine("! nothing shown at '" + arg(1) + "' takes a click");
                    }
                    break;
                case "type":
                    // The text is every word after the target, rejoined with single spaces. With
                    // "type" alone the count is -1, and the resulting ArgumentOutOfRangeException
                    // is caught as an ArgumentException.
                    session.Type(arg(1), string.Join(" ", words, 2, words.Length - 2));
                    break;
                case "contact":
                    // The kind is case-insensitive and defaults to enter.
                    session.Contact(arg(1), arg(2), (ContactKind)Enum.Parse(typeof(ContactKind), arg(3) ?? "enter", true));
                    break;
                case "back":
                    session.Back();
                    break;
                case "pause":
                    session.Pause();
                    break;
                case "resume":
                    session.Resume();
                    break;
                case "clock":
                    session.Clock(double.Parse(arg(1), CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    // Uses Write rather than WriteLine, so the screen text supplies its own line
                    // breaks.
                    Console.Write(session.Screen());
                    break;
                case "quit":
                    // False ends the read loop in Main.
                    return false;
                default:
                    Console.WriteLine("! unknown command '" + words[0] + "' (wait, tap, forcetouch, click, type, contact, back, pause, resume, clock, screen, quit)");
                    break;
            }
            return true;
        }
    }
}
