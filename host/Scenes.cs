// The engine's part: the Options and Game scenes, built from code with what each script looks up.
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionsScene
{
    public TwitchIrcOptions options;

    public OptionsScene()
    {
        // LoadScene empties the scene's object list, so every object must be made after it or it
        // would be dropped and never found by tag.
        SceneManager.LoadScene("Options");
        // AddComponent runs Awake at once, before the fields below are assigned, so Awake cannot
        // rely on them; Start is sent separately later.
        options = new GameObject("Options").AddComponent<TwitchIrcOptions>();
        options.UsernameText = new GameObject("Username").AddComponent<InputField>();
        options.TokenText = new GameObject("Token").AddComponent<InputField>();
        options.sex = new GameObject("Sex").AddComponent<Dropdown>();
    }

    public void Start()
    {
        options.gameObject.SendMessage("Start");
    }
}

public class GameScene
{
    public TwitchIrc irc;
    public TwitchIrcGame game;
    public PlayerWalk walk;
    public PlayerInput input;

    // With no server, the chat client keeps its own (Twitch's).
    public GameScene(string server, int port)
    {
        SceneManager.LoadScene("Game");
        // The chat client is made first, so its Awake has set TwitchIrc.Instance before any Start
        // is sent.
        irc = new GameObject("TwitchIrc").AddComponent<TwitchIrc>();
        if (server != null)
        {
            irc.Server = server;
            irc.Port = port;
        }
        game = new GameObject("TwitchIrcGame").AddComponent<TwitchIrcGame>();
        game.JoinedText = new GameObject("JoinedText").AddComponent<Text>();

        GameObject walker = new GameObject("Walker");
        walk = walker.AddComponent<PlayerWalk>();
        walker.AddComponent<Rigidbody>();
        input = walker.AddComponent<PlayerInput>();
        walk.player = walker.transform;
        walk.tightRope = new GameObject("TightRope");
        walk.extras = new GameObject("Extras");
        walk.currentPlayer = new GameObject("CurrentPlayer").AddComponent<TextMeshProUGUI>();
        walk.CrossedText = new GameObject("CrossedText").AddComponent<Text>();
        // Figures by tag and costume; the art is not drawn.
        foreach (string figure in new[] { "Male Suit", "Male Overalls", "Female Dress", "Female Tracksuit" })
        {
            // The first word becomes the body's tag and the second the name of its child mesh:
            // "Female Dress" gives a body tagged Female with a child named Dress.
            string[] parts = figure.Split(' ');
            GameObject body = new GameObject(figure) { tag = parts[0] };
            body.transform.SetParent(walker.transform);
            body.AddComponent<Animator>();
            GameObject mesh = new GameObject(parts[1]);
            mesh.AddComponent<SkinnedMeshRenderer>();
            mesh.transform.SetParent(body.transform);
        }
    }

    public void Start()
    {
        // The game's Start runs before the walk's; the chat client gets no Start here.
        game.gameObject.SendMessage("Start");
        walk.gameObject.SendMessage("Start");
    }

    public void Frame()
    {
        // The chat client's Update goes first, so events for lines read so far are raised before
        // the game and the walk update in the same frame.
        irc.gameObject.SendMessage("Update");
        game.gameObject.SendMessage("Update");
        walk.gameObject.SendMessage("Update");
    }
}
