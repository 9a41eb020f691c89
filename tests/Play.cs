/*
 * Sets up one game per test. It clears static state and saved prefs, saves a streamer's login and
 * figure, opens a local TcpListener to act as the chat server, and builds and starts the host's
 * Game scene pointed at it. A test then reads the client's login lines, writes chat lines as
 * PRIVMSG, fires actions and steps frames until a condition holds or ten seconds pass. Dispose
 * closes the chat writer and stops the listener.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The scripts keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The host's Game scene, the streamer's options saved, its chat client talking to the test on 127.0.0.1.
public sealed class Play : System.IDisposable
{
    public GameScene scene;
    public StreamReader login;
    StreamWriter chat;
    /// <summary>
    /// Port 0 lets the system pick a free port, which is read back after Start.
    /// </summary>
    TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public Play(string username, int sex, bool listen = true)
    {
        Reset();
        PlayerPrefs.SetString("TwitchUsername", username);
        PlayerPrefs.SetString("TwitchToken", "oauth:secret");
        PlayerPrefs.SetString("TwitchChannel", username);
        PlayerPrefs.SetInt("Sex", sex);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // With listen false the port was bound and then released, so the client's connection
        // attempt is refused.
        if (!listen)
        {
            listener.Stop();
        }
        scene = new GameScene("127.0.0.1", port);
        scene.Start();
        if (listen)
        {
            // Accepting after scene.Start works because a pending connection waits in the
            // listener's backlog; the wait is capped at ten seconds.
            var accepted = listener.AcceptTcpClientAsync();
            Assert.True(accepted.Wait(10000), "the game did not connect");
            login = new StreamReader(accepted.Result.GetStream());
            chat = new StreamWriter(accepted.Result.GetStream()) { NewLine = "\r\n", AutoFlush = true };
        }
    }

    public static void Reset()
    {
        PlayerPrefs.DeleteAll();
        TwitchIrcGame.players.Clear();
        TwitchIrcGame.gender.Clear();
        PlayerWalk.playerJump = false;
    }

    public string Status
    {
        get { return scene.walk.currentPlayer.text; }
    }

    public bool TurnEnded
    {
        get { return Status.EndsWith(" successfully crossed!") || Status.EndsWith(" fell."); }
    }

    public void Say(string from, string message)
    {
        // The channel is always written as #channel; the chat client in this program does not
        // check which channel a PRIVMSG names.
        chat.WriteLine(":" + from + "!" + from + "@" + from + ".tmi.twitch.tv PRIVMSG #channel :" + message);
    }

    public void Fire()
    {
        scene.input.SendAction("Fire");
    }

    public void RunUntil(System.Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.ElapsedMilliseconds < 10000, "timed out; status: " + Status);
            scene.Frame();
        }
    }

    public void Dispose()
    {
        chat?.Dispose();
        listener.Stop();
    }
}
