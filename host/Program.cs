// The program's start: runs the Options or the Game scene as the engine would, hands typed lines to them
// as the user's input and prints what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        // Arguments pick the scene: "options", or "play" with an optional server and port; any
        // other first word, or none, only prints the usage line.
        if (args.Length > 0 && args[0] == "options")
        {
            RunOptions();
        }
        else if (args.Length > 0 && args[0] == "play")
        {
            RunGame(args.Length > 2 ? args[1] : null, args.Length > 2 ? int.Parse(args[2]) : 0);
        }
        else
        {
            Console.WriteLine("usage: options | play [server port]");
        }
    }

    static void RunOptions()
    {
        OptionsScene scene = new OptionsScene();
        scene.Start();
        Console.WriteLine("username: " + scene.options.UsernameText.text);
        Console.WriteLine("token: " + scene.options.TokenText.text);
        Console.WriteLine("sex: " + scene.options.sex.value + " (0 random, 1 male, 2 female)");
        Console.WriteLine("type: username NAME, token TOKEN, sex N, save or back");
        string line;
        // The loop ends once SaveOptions or BackToMain has loaded another scene, or when input
        // ends.
        while (SceneManager.GetActiveScene().name == "Options" && (line = Console.ReadLine()) != null)
        {
            // Splits only at the first space, so a value may hold spaces, and a bare command gets
            // an empty value.
            string[] parts = line.Split(' ', 2);
            string value = parts.Length > 1 ? parts[1] : "";
            if (parts[0] == "username")
            {
                scene.options.UsernameText.text = value;
            }
            else if (parts[0] == "token")
            {
                scene.options.TokenText.text = value;
            }
            else if (parts[0] == "sex")
            {
                // int.Parse throws on a value that is not a whole number, which ends the program.
                scene.options.sex.value = int.Parse(value);
            }
            else if (parts[0] == "save")
            {
                scene.options.SaveOptions();
            }
            else if (parts[0] == "back")
            {
                scene.options.BackToMain();
            }
        }
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
    }

    static void RunGame(string server, int port)
    {
        GameScene scene = new GameScene(server, port);
        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        // Typed lines are read on their own thread because ReadLine blocks, while the frame loop
        // below must keep running to pump chat and the walk; the concurrent queue hands the lines
        // across.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                typed.Enqueue(line.Trim());
            }
        }) { IsBackground = true }.Start();
        Console.WriteLine("type: fire, extra or quit");
        scene.Start();
        string[] labels = { "status", "queue", "crossed", "tightrope shown", "extras shown" };
        string[] shown = new string[labels.Length];
        while (true)
        {
            string action;
            while (typed.TryDequeue(out action))
            {
                if (action == "quit")
                {
                    return;
                }
                if (action == "fire" || action == "extra")
                {
                    // The typed word becomes the action name with a capital first letter, so
                    // "fire" is sent as Fire, which PlayerInput delivers as the OnFire message.
                    scene.input.SendAction(char.ToUpper(action[0]) + action.Substring(1));
                }
            }
            scene.Frame();
            // The five values on screen are gathered after each frame; newlines become commas so
            // each list fits on one console line.
            string[] screen =
            {
                scene.walk.currentPlayer.text,
                scene.game.JoinedText.text.Replace("\n", ", "),
                scene.walk.CrossedText.text.TrimEnd().Replace("\n", ", "),
                scene.walk.tightRope.activeSelf.ToString(),
                scene.walk.extras.activeSelf.ToString()
            };
            for (int i = 0; i < labels.Length; i++)
            {
                // Only changed values are printed; on the first frame every entry of shown is
                // still null, so all five print once.
                if (screen[i] != shown[i])
                {
                    Console.WriteLine(labels[i] + ": " + screen[i]);
                    shown[i] = screen[i];
                }
            }
            // The short sleep keeps the loop from spinning a core while it waits for input or
            // chat.
            Thread.Sleep(1);
        }
    }
}
