/*
 * Checks the game's side of the chat: the login lines its client sends, how !rope messages fill
 * the queue of players and their figures, and that a refused connection is only logged while turns
 * still play.
 */
using System.IO;
using Xunit;

public class ChatTests
{
    [Fact]
    public void Game_logs_in_with_the_saved_token_username_and_channel()
    {
        using (Play play = new Play("Streamer", 0))
        {
            Assert.Equal("PASS oauth:secret", play.login.ReadLine());
            Assert.Equal("NICK streamer", play.login.ReadLine());
            Assert.Equal("JOIN #streamer", play.login.ReadLine());
        }
    }

    [Fact]
    public void Rope_commands_queue_the_sender_with_the_figure_asked_for()
    {
        using (Play play = new Play("Streamer", 0))
        {
            // The expected outcome: "!Rope" with a capital is not queued, "Male" and "FEMALE" map
            // to m and f, a bare !rope gets either figure, and ANN is queued beside Ann.
            play.Say("zed", "!Rope");
            play.Say("Ann", "!rope Male");
            play.Say("bob", "!rope f");
            play.Say("cat", "!rope");
            play.Say("ANN", "!rope FEMALE");
            play.RunUntil(() => TwitchIrcGame.players.Count == 4);
            Assert.Equal(new[] { "Ann", "bob", "cat", "ANN" }, TwitchIrcGame.players);
            Assert.Equal("m", TwitchIrcGame.gender[0]);
            Assert.Equal("f", TwitchIrcGame.gender[1]);
            Assert.Contains(TwitchIrcGame.gender[2], new[] { "m", "f" });
            Assert.Equal("f", TwitchIrcGame.gender[3]);
            play.scene.Frame();
            // The list on screen after a frame is expected lowercased and holding three names,
            // although four are queued.
            Assert.Equal("ann\nbob\ncat", play.scene.game.JoinedText.text);
        }
    }

    [Fact]
    public void Failed_connection_is_logged_and_the_game_plays_on()
    {
        StringWriter log = new StringWriter();
        // Console output is captured so the test can wait for the logged SocketException; the
        // stopped listener makes the connection fail.
        System.Console.SetOut(log);
        using (Play play = new Play("Streamer", 0, false))
        {
            play.RunUntil(() => log.ToString().Contains("SocketException"));
            play.Fire();
            Assert.True(play.scene.walk.tightRope.activeSelf);
            play.RunUntil(() => play.TurnEnded);
        }
    }
}
