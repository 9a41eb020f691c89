/*
 * Watches Twitch chat through the TwitchIrc singleton and queues viewers who send a !rope command
 * into the static parallel lists players and gender, which PlayerWalk drains one entry at a time.
 * Each frame it shows the waiting names, lowercased and without duplicates. Connect reads the
 * login, token and channel that the options screen saved in PlayerPrefs. It passes a !jump from
 * the viewer now on the rope to PlayerWalk through the shared playerJump flag.
 */
using System.Collections.Generic;
using System.Linq;
using Irc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public delegate void ChannelMessage(ChannelMessageEventArgs channelMessageArgs);
public delegate void Connected();
public delegate void UserJoined(UserJoinedEventArgs userJoinedArgs);
public delegate void UserLeft(UserLeftEventArgs userLeftArgs);
public delegate void ExceptionThrown(System.Exception exception);
public delegate void ServerMessage(string message);
namespace Irc
{
    /// <summary>
    /// Wraps an exception so it can be carried as event data; ToString returns the wrapped
    /// exception's own text.
    /// </summary>
    public class ExceptionEventArgs : System.EventArgs
    {
        public System.Exception Exception { get; internal set; }

        public ExceptionEventArgs(System.Exception x)
        {
            Exception = x;
        }

        public override string ToString()
        {
            return Exception.ToString();
        }
    }
}

public class TwitchIrcGame : MonoBehaviour
{
    /// <summary>
    /// Parallel queues: gender[i] holds "m" or "f" for players[i], and PlayerWalk.assignCharacter
    /// removes index 0 from both at once, so every add must touch both lists.
    /// </summary>
    public static List<string> players = new List<string>();
    public static List<string> gender = new List<string>();

    public Text JoinedText;
    void Start()
    {
        // Handlers are attached before Connect runs, so events raised while connecting already
        // reach them.
        TwitchIrc.Instance.OnChannelMessage += OnChannelMessage;
        TwitchIrc.Instance.OnUserLeft += OnUserLeft;
        TwitchIrc.Instance.OnUserJoined += OnUserJoined;
        TwitchIrc.Instance.OnServerMessage += OnServerMessage;
        TwitchIrc.Instance.OnExceptionThrown += OnExceptionThrown;
        Connect();
        
    }

    void Update()
    {
        // Names are lowercased before Distinct, so a viewer queued twice, or as "Bob" and "bob",
        // is listed once while the queue itself keeps every entry.
        IEnumerable<string> distinctPlayers = players.Select(x => x.ToLower()).Distinct();
        JoinedText.text =string.Join("\n",distinctPlayers);
    }

    public void Connect()
    {


        TwitchIrc.Instance.Username = PlayerPrefs.GetString("TwitchUsername");
        TwitchIrc.Instance.OauthToken = PlayerPrefs.GetString("TwitchToken");
        // The channel has its own key, which the options screen fills with the username.
        TwitchIrc.Instance.Channel = PlayerPrefs.GetString("TwitchChannel");
        TwitchIrc.Instance.Connect();
    }
    public void MessageSend()
    {

    }
    public void GoUrl(string url)
    {

    }

    private void OnServerMessage(string message)
    {
    }



    private void OnChannelMessage(ChannelMessageEventArgs channelMessageArgs)
    {
        // Bare !rope is compared case-sensitively, so "!Rope" matches no branch, while the gender
        // forms ignore case.
        if (channelMessageArgs.Message == "!rope")
        {
            // A bare !rope picks either gender with about even odds.
            if (randomBoolean())
            {
                players.Add(channelMessageArgs.From);
                gender.Add("m");
            }
            else
            {
                players.Add(channelMessageArgs.From);
                gender.Add("f");
            }
        }
        else if (channelMessageArgs.Message.ToLower() == "!rope m" || channelMessageArgs.Message.ToLower() == "!rope male")
        {
            players.Add(channelMessageArgs.From);
            gender.Add("m");
        }
        else if (channelMessageArgs.Message.ToLower() == "!rope f" || channelMessageArgs.Message.ToLower() == "!rope female")
        {
            players.Add(channelMessageArgs.From);
            gender.Add("f");
        }

        // Only the viewer on the rope can jump. Both names are lowercased, as the saved login and a
        // chat name may hold capitals.
        if (channelMessageArgs.Message == "!jump" && PlayerWalk.activePlayer.ToLower() == channelMessageArgs.From.ToLower())
        {
            // The flag is only raised here; PlayerWalk.Update applies the drop and clears it.
            PlayerWalk.playerJump = true;
        }

    }
    private void OnUserJoined(UserJoinedEventArgs userJoinedArgs)
    {

    }
    private void OnUserLeft(UserLeftEventArgs userLeftArgs)
    {

    }

    private void OnExceptionThrown(System.Exception exception)
    {
        Debug.Log(exception);
    }

    /// <summary>
    /// True when a uniform draw between 0 and 1 reaches 0.5.
    /// </summary>
    private bool randomBoolean()
    {
        if (Random.Range(0f, 1f) >= 0.5)
            return true;
        else
            return false;
    }
}
