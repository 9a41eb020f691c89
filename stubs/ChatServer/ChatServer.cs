// Plain stand-in for Twitch's chat server, on 127.0.0.1: takes the game's connection, notes the channel
// that it joins and answers PING. Each line typed as "NAME MESSAGE" reaches the game as NAME's message
// in that channel.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class ChatServer
{
    static StreamWriter game;
    static string channel = "#";

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 6667;
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Chat server stand-in on 127.0.0.1:" + port);
        new Thread(() => Serve(listener)) { IsBackground = true }.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', 2);
            if (game == null || parts.Length < 2)
            {
                Console.WriteLine("no game connected, or not NAME MESSAGE");
                continue;
            }
            game.WriteLine(":" + parts[0] + "!" + parts[0] + "@" + parts[0] + ".tmi.twitch.tv PRIVMSG " + channel + " :" + parts[1]);
        }
    }

    static void Serve(TcpListener listener)
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            StreamReader reader = new StreamReader(client.GetStream());
            game = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
            Console.WriteLine("game connected");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // PASS and NICK are ignored here, so any token is accepted, unlike Twitch's
                // server, which rejects a bad one; and this stub never sends PING itself, while
                // Twitch's does.
                if (line.StartsWith("JOIN "))
                {
                    channel = line.Substring(5);
                    Console.WriteLine("game joined " + channel);
                }
                else if (line.StartsWith("PING"))
                {
                    game.WriteLine("PONG" + line.Substring(4));
                }
            }
            Console.WriteLine("game left");
        }
    }
}
