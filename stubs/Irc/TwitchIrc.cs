// Replacement for the Twitch chat client that the scripts were written against: a small IRC client
// over TCP. It reads on a background thread and raises its events in Update, on the main thread.
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Irc;
using UnityEngine;

namespace Irc
{
    public class ChannelMessageEventArgs : System.EventArgs
    {
        public string From { get; internal set; }
        public string Message { get; internal set; }
    }

    public class UserJoinedEventArgs : System.EventArgs
    {
    }

    public class UserLeftEventArgs : System.EventArgs
    {
    }
}

public class TwitchIrc : MonoBehaviour
{
    public static TwitchIrc Instance;

    public string Server = "irc.chat.twitch.tv";
    public int Port = 6667;
    public string Username;
    public string OauthToken;
    public string Channel;

    public event ChannelMessage OnChannelMessage;
    public event UserJoined OnUserJoined;
    public event UserLeft OnUserLeft;
    public event ServerMessage OnServerMessage;
    public event ExceptionThrown OnExceptionThrown;

    // Lines read, and a failure, waiting for Update.
    ConcurrentQueue<object> received = new ConcurrentQueue<object>();
    StreamWriter writer;

    void Awake()
    {
        Instance = this;
    }

    public void Connect()
    {
        new Thread(Read) { IsBackground = true }.Start();
    }

    void Read()
    {
        try
        {
            TcpClient client = new TcpClient(Server, Port);
            writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
            writer.WriteLine("PASS " + OauthToken);
            writer.WriteLine("NICK " + Username.ToLower());
            writer.WriteLine("JOIN #" + Channel.ToLower());
            StreamReader reader = new StreamReader(client.GetStream());
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                received.Enqueue(line);
            }
        }
        catch (System.Exception x)
        {
            received.Enqueue(x);
        }
    }

    void Update()
    {
        object item;
        while (received.TryDequeue(out item))
        {
            string line = item as string;
            if (line == null)
            {
                OnExceptionThrown?.Invoke((System.Exception)item);
                continue;
            }
            // ":nick!user@host COMMAND #channel :text"
            string[] parts = line.Split(' ', 4);
            string command = parts.Length > 1 ? parts[1] : "";
            if (parts[0] == "PING")
            {
                writer.WriteLine("PONG" + line.Substring(4));
            }
            else if (command == "PRIVMSG" && parts.Length == 4)
            {
                OnChannelMessage?.Invoke(new ChannelMessageEventArgs
                {
                    From = parts[0].TrimStart(':').Split('!')[0],
                    Message = parts[3].Substring(1)
                });
            }
            else if (command == "JOIN")
            {
                OnUserJoined?.Invoke(new UserJoinedEventArgs());
            }
            else if (command == "PART")
            {
                OnUserLeft?.Invoke(new UserLeftEventArgs());
            }
            else
            {
                OnServerMessage?.Invoke(line);
            }
        }
    }
}
