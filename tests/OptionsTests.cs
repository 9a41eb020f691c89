/*
 * Drives the Options scene through the host's OptionsScene. Start is expected to unlock and show
 * the cursor and fill the fields from saved prefs. SaveOptions is expected to store them, with the
 * channel set to the username, and load MainMenu, while BackToMain loads MainMenu without storing
 * anything.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OptionsTests
{
    [Fact]
    public void Start_frees_the_pointer_and_fills_the_fields_from_saved_values()
    {
        // Saved prefs are cleared first because PlayerPrefs here persist in a file across tests
        // and runs.
        Play.Reset();
        PlayerPrefs.SetString("TwitchUsername", "Streamer");
        PlayerPrefs.SetString("TwitchToken", "oauth:secret");
        PlayerPrefs.SetInt("Sex", 2);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        OptionsScene scene = new OptionsScene();
        scene.Start();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.Equal("Streamer", scene.options.UsernameText.text);
        Assert.Equal("oauth:secret", scene.options.TokenText.text);
        Assert.Equal(2, scene.options.sex.value);
    }

    [Fact]
    public void SaveOptions_stores_login_channel_and_figure_then_loads_MainMenu()
    {
        Play.Reset();
        OptionsScene scene = new OptionsScene();
        scene.Start();
        scene.options.UsernameText.text = "Streamer";
        scene.options.TokenText.text = "oauth:secret";
        scene.options.sex.value = 1;
        scene.options.SaveOptions();
        Assert.Equal("Streamer", PlayerPrefs.GetString("TwitchUsername"));
        Assert.Equal("oauth:secret", PlayerPrefs.GetString("TwitchToken"));
        // No channel field exists on the form; the channel is expected to equal the typed
        // username.
        Assert.Equal("Streamer", PlayerPrefs.GetString("TwitchChannel"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sex"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackToMain_loads_MainMenu_and_stores_nothing()
    {
        Play.Reset();
        OptionsScene scene = new OptionsScene();
        scene.Start();
        scene.options.UsernameText.text = "Streamer";
        scene.options.BackToMain();
        // The typed username is dropped: leaving by BackToMain leaves no key saved.
        Assert.False(PlayerPrefs.HasKey("TwitchUsername"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
