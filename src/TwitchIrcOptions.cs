/*
 * Backs the options screen: on start it unlocks and shows the cursor and fills each field whose
 * PlayerPrefs key exists. SaveOptions writes the fields back and returns to the MainMenu scene.
 */
using Irc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TwitchIrcOptions : MonoBehaviour
{
    public InputField UsernameText;
    public InputField TokenText;
    public Dropdown sex;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        if (PlayerPrefs.HasKey("TwitchUsername"))
        {
            UsernameText.text = PlayerPrefs.GetString("TwitchUsername");
        }

        if (PlayerPrefs.HasKey("TwitchToken"))
        {
            TokenText.text = PlayerPrefs.GetString("TwitchToken");
        }

        if (PlayerPrefs.HasKey("Sex"))
        {
            sex.value = PlayerPrefs.GetInt("Sex");
        }

    }

    public void SaveOptions()
    {
        PlayerPrefs.SetString("TwitchUsername", UsernameText.text);
        PlayerPrefs.SetString("TwitchToken", TokenText.text);
        // The username doubles as the channel, so the game joins the streamer's own chat.
        PlayerPrefs.SetString("TwitchChannel", UsernameText.text);
        // Stored as the dropdown index; PlayerWalk reads 0 as random, 1 as male and 2 as female.
        PlayerPrefs.SetInt("Sex", sex.value);
        SceneManager.LoadScene("MainMenu");

    }

    public void BackToMain()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
