/*
 * Runs one viewer at a time across the tightrope: each run picks a costume model and walks it
 * along negative z at a random per-frame speed. A run ends when the walker crosses, falls at a
 * random depth, or jumps after a command from chat. assignCharacter takes the next viewer off the
 * TwitchIrcGame queues and uses the saved Twitch username when they are empty. OnFire moves
 * through a three-state cycle kept in firePressed, while Update moves the body, detects the end of
 * a run and rebuilds the leaderboard text. The static activePlayer, playerJump and costume fields
 * are the state shared with the chat handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

public class PlayerWalk : MonoBehaviour
{
    public Transform player;
    public GameObject tightRope;
    public GameObject extras;

    public TextMeshProUGUI currentPlayer;
    /// <summary>
    /// Name of the chosen model's SkinnedMeshRenderer, shown in the "is dressed" line.
    /// </summary>
    public static string costume;
    /// <summary>
    /// Raised by the chat handler when the active viewer sends !jump; Update consumes and clears
    /// it.
    /// </summary>
    public static bool playerJump = false;


    /// <summary>
    /// Depth on z at which the current walker falls; drawn by randomSeeds.
    /// </summary>
    float seed;
    /// <summary>
    /// Distance moved along z each frame while walking; it also scales the walk animation speed.
    /// </summary>
    float movementSpeed = 0.003f;
    bool moving = false;

    float fallRotation;

    float startX = 0.05f;
    Vector3 ogPosition = new Vector3(0f, -0.872488f, 0.008041382f);
    /// <summary>
    /// Viewer now on the rope; TwitchIrcGame compares chat senders against it before accepting
    /// !jump.
    /// </summary>
    public static string activePlayer;
    string activeGender;
    Quaternion ogRotation;
    int characterID;
    Rigidbody rb;
    /// <summary>
    /// Run state for OnFire: 0 after a run ended, 1 while a character waits at the start, 2 while
    /// walking, where OnFire does nothing.
    /// </summary>
    int firePressed;
    bool isMale;

    Animator[] animators;

    GameObject[] characters;
    GameObject[] males;
    GameObject[] females;

    Animator meshAnimation;
    public Text CrossedText;

    List<string> leaderboard = new List<string>();
    string displayLeaderBoard;

    void Start()
    {
        randomSeeds();

        if (seed > 10)
        {
            startX = -0.05f;
        }

        transform.position = new Vector3(startX, 0f, 0f);
        ogRotation = transform.rotation;

        rb = player.GetComponent<Rigidbody>();
        animators = GetComponentsInChildren<Animator>();

        // FindGameObjectsWithTag returns only active objects, so the costume models must be active
        // when the scene starts to be found here; assignCharacter hides them all afterwards.
        males = GameObject.FindGameObjectsWithTag("Male");
        females = GameObject.FindGameObjectsWithTag("Female");

        // Sex is the options dropdown index: 0 picks either gender at random, 1 male, 2 female.
        if (PlayerPrefs.GetInt("Sex") == 0)
        {
            if (randomBoolean())
            {
                characterID = Random.Range(0, males.Length);
                males[characterID].SetActive(true);
                costume = males[characterID].GetComponentInChildren<SkinnedMeshRenderer>().name;
                meshAnimation = males[characterID].GetComponent<Animator>();
            }
            else
            {
                characterID = Random.Range(0, females.Length);
                females[characterID].SetActive(true);
                costume = females[characterID].GetComponentInChildren<SkinnedMeshRenderer>().name;
                meshAnimation = females[characterID].GetComponent<Animator>();
            }
        }
        else if (PlayerPrefs.GetInt("Sex") == 1)
        {
            characterID = Random.Range(0, males.Length);
            males[characterID].SetActive(true);
            costume = males[characterID].GetComponentInChildren<SkinnedMeshRenderer>().name;
            meshAnimation = males[characterID].GetComponent<Animator>();
        }
        else if (PlayerPrefs.GetInt("Sex") == 2)
        {
            characterID = Random.Range(0, females.Length);
            females[characterID].SetActive(true);
            costume = females[characterID].GetComponentInChildren<SkinnedMeshRenderer>().name;
            meshAnimation = females[characterID].GetComponent<Animator>();
        }

        tightRope.SetActive(false);
        firePressed = 1;
        // assignCharacter resets triggers on meshAnimation before it picks the real character, so
        // the model chosen above must set it first.
        assignCharacter();
    }

    void Update()
    {
        displayLeaderBoard = "";
        // Counts crossings per name and lists the most first, e.g. a leaderboard of Ann, Bo, Ann
        // gives "Ann (2)" then "Bo (1)".
        foreach (var group in leaderboard.GroupBy(x => x)
            .Select(g => new { g, count = g.Count() })
            .OrderByDescending(g => g.count)
            .Select(g => new { Value = g.g.Key, Count = g.count }))
        {
            displayLeaderBoard = displayLeaderBoard + group.Value + " (" + group.Count + ")\n";
        }
        CrossedText.text = displayLeaderBoard;


        // This finish check runs before the fall check and clears moving, so with a seed below
        // -19.9 the walker crosses instead of falling.
        if (transform.position.z <= -19.9f && moving)
        {
            currentPlayer.text = UppercaseFirst(activePlayer) + " successfully crossed!";

            meshAnimation.speed = 1f;
            meshAnimation.ResetTrigger("isWalking");
            meshAnimation.SetTrigger("isKicking");
            meshAnimation.ResetTrigger("isWaving");
            moving = false;
            firePressed = 0;
            leaderboard.Add(UppercaseFirst(activePlayer));
        }

        // Example: with seed -10 and movementSpeed 0.005 the body steps 0.005 each frame and falls
        // after 2000 frames.
        if (transform.position.z > seed && moving)
        {
            transform.position = transform.position - new Vector3(0f, 0f, movementSpeed);
            currentPlayer.text = UppercaseFirst(activePlayer) + " is crossing.";
        }
        else if (transform.position.z <= seed && moving)
        {
            currentPlayer.text = UppercaseFirst(activePlayer) + " fell.";
            // Turning off kinematic mode and the animator hands the body to physics, so it drops
            // from the rope.
            rb.isKinematic = false;
            meshAnimation.enabled = false;
            moving = false;
            firePressed = 0;
        }

        // Applied whether or not a walk is under way, and it sets firePressed to 0, so the next
        // OnFire loads the next viewer.
        if (playerJump)
        {
            currentPlayer.text = UppercaseFirst(activePlayer) + " jumped off.";
            rb.isKinematic = false;
            meshAnimation.enabled = false;
            moving = false;
            firePressed = 0;
            playerJump = false;
        }
    }

    void randomSeeds()
    {
        // seed lands between -25 and -1, movementSpeed between 0.001 and 0.01.
        seed = Random.Range(-1f, -25f);
        movementSpeed = Random.Range(0.001f, 0.01f);
    }

    void assignCharacter()
    {
        meshAnimation.ResetTrigger("isWalking");
        meshAnimation.ResetTrigger("isKicking");
        meshAnimation.ResetTrigger("isWaving");
        meshAnimation.enabled = false;

        foreach (GameObject f in females)
            f.SetActive(false);

        foreach (GameObject m in males)
            m.SetActive(false);

        // With nobody queued, the saved username walks, with gender taken from the Sex preference.
        if (TwitchIrcGame.players.Any() == false)
        {
            activePlayer = PlayerPrefs.GetString("TwitchUsername");

            if (PlayerPrefs.GetInt("Sex") == 0)
            {
                if (randomBoolean())
                {
                    activeGender = "m";
                }
                else
                {
                    activeGender = "f";
                }
            }
            else if (PlayerPrefs.GetInt("Sex") == 1)
            {

                activeGender = "m";
            }
            else if (PlayerPrefs.GetInt("Sex") == 2)
            {

                activeGender = "f";
            }
        }
        else
        {
            // Both queues lose index 0 together so they stay aligned.
            activePlayer = TwitchIrcGame.players.First();
            activeGender = TwitchIrcGame.gender.First();
            TwitchIrcGame.players.RemoveAt(0);
            TwitchIrcGame.gender.RemoveAt(0);
        }

        // Any value other than "m" selects a female model, including a null left when the queue is
        // empty and Sex is outside 0 to 2.
        if (activeGender == "m")
        {
            characterID = Random.Range(0, males.Length);
            males[characterID].SetActive(true);
            costume = males[characterID].GetComponentInChildren<SkinnedMeshRenderer>().name;
            meshAnimation = males[characterID].GetComponent<Animator>();
        }
        else
        {
            characterID = Random.Range(0, females.Length);
            females[characterID].SetActive(true);
            costume = females[characterID].GetComponentInChildren<SkinnedMeshRenderer>().name;
            meshAnimation = females[characterID].GetComponent<Animator>();
        }

        meshAnimation.ResetTrigger("isWalking");
        meshAnimation.ResetTrigger("isKicking");
        // Waving marks the new character as waiting at the start for the next OnFire.
        meshAnimation.SetTrigger("isWaving");
        meshAnimation.enabled = true;

        currentPlayer.text = UppercaseFirst(activePlayer) + " is dressed " + costume + ".";

    }

    /// <summary>
    /// In state 0 it rerolls seed and speed, loads the next viewer and returns the body to the
    /// start as state 1; in state 1 it shows the rope and starts the walk as state 2.
    /// </summary>
    void OnFire()
    {
        if (firePressed == 0)
        {
            randomSeeds();
            assignCharacter();

            if (seed > 10)
            {
                startX = -0.05f;
            }
            tightRope.SetActive(false);
            transform.position = new Vector3(startX, 0f, 0f);
            transform.rotation = ogRotation;
            meshAnimation.ResetTrigger("isWalking");
            meshAnimation.ResetTrigger("isKicking");
            meshAnimation.SetTrigger("isWaving");
            meshAnimation.enabled = true;
            meshAnimation.speed = 1f;
            firePressed = 1;
        }
        else if (firePressed == 1)
        {
            tightRope.SetActive(true);
            transform.position = new Vector3(startX, 0f, 0f);
            transform.rotation = ogRotation;
            meshAnimation.SetTrigger("isWalking");
            meshAnimation.ResetTrigger("isKicking");
            meshAnimation.ResetTrigger("isWaving");
            // Animation speed follows walk speed: 0.005 gives 0.5, so it ranges from 0.1 to 1.
            meshAnimation.speed = movementSpeed * 100f;
            moving = true;
            // Kinematic while walking, so physics does not move the body while the script steps it
            // along the rope.
            rb.isKinematic = true;
            firePressed = 2;
        }
    }

    /// <summary>
    /// Shows the extras object if hidden and hides it if shown.
    /// </summary>
    void OnExtra()
    {
        if (extras.activeSelf == true)
        {
            extras.SetActive(false);
        }
        else
        {
            extras.SetActive(true);
        }
    }

    /// <summary>
    /// Returns empty for null or empty input; otherwise capitalises only the first letter, so
    /// "alice" becomes "Alice".
    /// </summary>
    static string UppercaseFirst(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    /// <summary>
    /// True when a uniform draw between 0 and 1 reaches 0.5, giving about even odds.
    /// </summary>
    private bool randomBoolean()
    {
        if (Random.Range(0f, 1f) >= 0.5)
            return true;
        else
            return false;
    }
}
