// Runs the game on the engine stand-in: starts at Splash (or the scene named by the first argument) and reads one
// command a line from standard input, printing the log and the screen as text. Settings: PORTAL_URL (the portal
// server, default http://127.0.0.1:5080) and WEB_PLAYER=1 (run as the web player).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program
{
    const string Help = "commands: frames N | click TEXT | type TEXT | key down|up KEY | axis NAME VALUE | mouse X Y | "
        + "button down|up N | send OBJECT METHOD [VALUE] | screen | quit";

    public static void Main(string[] args)
    {
        Scenes.PortalURL = Environment.GetEnvironmentVariable("PORTAL_URL") ?? Scenes.PortalURL;
        Application.isWebPlayer = Environment.GetEnvironmentVariable("WEB_PLAYER") == "1";
        Scenes.Register();
        List<string> pending = new List<string>();
        Engine.Logged += pending.Add;
        Engine.LoadScene(args.Length > 0 ? args[0] : "Splash");
        Console.WriteLine(Help);
        Print(pending, false);

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!Run(line)) Console.WriteLine(Help);
            }
            catch (Exception e)
            {
                Console.WriteLine("bad command: " + e.Message);
            }
            Print(pending, line.StartsWith("frames") || line.StartsWith("click") || line.StartsWith("type") || line == "screen");
        }
        Engine.Quit();
        Print(pending, false);
    }

    /// <summary>Carries out one command; a click or typing runs its frame and the one that shows the result.</summary>
    static bool Run(string line)
    {
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames": Engine.RunFrames(rest.Length == 0 ? 1 : int.Parse(rest)); return true;
            case "click": GUI.QueueClick(rest); Engine.RunFrames(2); return true;
            case "type": GUI.QueueTyping(rest); Engine.RunFrames(2); return true;
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(parts[1], true);
                if (parts[0] == "down") Input.PressKey(key); else Input.ReleaseKey(key);
                return true;
            case "button":
                if (parts[0] == "down") Input.PressKey(KeyCode.Mouse0 + int.Parse(parts[1]));
                else Input.ReleaseKey(KeyCode.Mouse0 + int.Parse(parts[1]));
                return true;
            case "axis": Input.SetAxis(parts[0], float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); return true;
            case "mouse": Input.SetMousePosition(float.Parse(parts[0]), float.Parse(parts[1])); return true;
            case "send":
                string[] send = rest.Split(' ', 3);
                Engine.Send(send[0], send[1], send.Length > 2 ? send[2] : string.Empty);
                return true;
            case "screen": return true;
            case "quit": Engine.Quit(); return true;
            default: return false;
        }
    }

    /// <summary>The log since the last print, a repeated line once with its count, then the screen.</summary>
    static void Print(List<string> pending, bool screen)
    {
        for (int i = 0; i < pending.Count;)
        {
            int n = 1;
            while (i + n < pending.Count && pending[i + n] == pending[i]) n++;
            Console.WriteLine("log: " + pending[i] + (n > 1 ? " (x" + n + ")" : ""));
            i += n;
        }
        pending.Clear();
        if (!screen) return;
        Console.WriteLine("--- screen ---");
        Console.Write(Engine.ScreenText);
        Console.WriteLine("--------------");
    }
}
