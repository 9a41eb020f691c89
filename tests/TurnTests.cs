/*
 * Plays whole turns through Play. A Fire shows the rope and starts the dressed figure crossing,
 * and each turn ends in a crossing, a fall or a jump; after that, one Fire dresses the next queued
 * viewer. The status line, the leaderboard text, the queue with its figures and the extras toggle
 * are read from the scene's texts and objects.
 */
using UnityEngine;
using Xunit;

public class TurnTests
{
    [Fact]
    public void Streamer_is_dressed_as_saved_and_walks_to_a_crossing_or_a_fall()
    {
        using (Play play = new Play("Streamer", 2))
        {
            // Sex 2 in the saved prefs is expected to give one of the two female costumes, named
            // in the status before any Fire.
            Assert.Contains(PlayerWalk.costume, new[] { "Dress", "Tracksuit" });
            Assert.Equal("Streamer is dressed " + PlayerWalk.costume + ".", play.Status);
            Assert.False(play.scene.walk.tightRope.activeSelf);
            play.Fire();
            Assert.True(play.scene.walk.tightRope.activeSelf);
            // One frame after Fire the status reads crossing; the test accepts either ending and
            // expects a leaderboard line only after a crossing.
            play.scene.Frame();
            Assert.Equal("Streamer is crossing.", play.Status);
            play.RunUntil(() => play.TurnEnded);
            play.scene.Frame();
            bool crossed = play.Status.EndsWith("crossed!");
            Assert.Equal(crossed ? "Streamer (1)\n" : "", play.scene.walk.CrossedText.text);
        }
    }

    [Fact]
    public void Next_fire_dresses_the_next_queued_viewer_in_the_figure_asked_for()
    {
        using (Play play = new Play("Streamer", 2))
        {
            play.Say("bob", "!rope m");
            play.Say("ann", "!rope f");
            play.RunUntil(() => TwitchIrcGame.players.Count == 2);
            play.Fire();
            play.RunUntil(() => play.TurnEnded);
            // This Fire only dresses the next viewer; bob is expected with a capital first letter,
            // and the queue to lose both him and his figure.
            play.Fire();
            Assert.Contains(PlayerWalk.costume, new[] { "Suit", "Overalls" });
            Assert.Equal("Bob is dressed " + PlayerWalk.costume + ".", play.Status);
            Assert.Equal(new[] { "ann" }, TwitchIrcGame.players);
            Assert.Equal(new[] { "f" }, TwitchIrcGame.gender);
        }
    }

    [Fact]
    public void Leaderboard_counts_crossings_highest_first()
    {
        using (Play play = new Play("Cat", 1))
        {
            play.Say("bob", "!rope");
            play.Say("ann", "!rope");
            play.Say("bob", "!rope");
            play.RunUntil(() => TwitchIrcGame.players.Count == 3);
            // Four turns: Cat first, already dressed, then bob, ann and bob from the queue; after
            // the first turn one Fire dresses the next viewer and a second starts the crossing.
            for (int turn = 0; turn < 4; turn++)
            {
                if (turn > 0)
                {
                    play.Fire();
                }
                play.Fire();
                // Past the far end of the rope.
                play.scene.walk.transform.position = new Vector3(0f, 0f, -20f);
                play.scene.Frame();
            }
            play.scene.Frame();
            // Bob crossed twice, Cat and Ann once each; the tie at one is expected with Cat listed
            // first.
            Assert.Equal("Bob (2)\nCat (1)\nAnn (1)\n", play.scene.walk.CrossedText.text);
        }
    }

    [Fact]
    public void Jump_from_the_viewer_on_the_rope_ends_the_turn_and_from_anyone_else_does_nothing()
    {
        using (Play play = new Play("Cat", 1))
        {
            // dan is not on the rope, so his !jump is expected to change nothing; waiting for
            // eve's !rope to be queued also ensures that dan's earlier line was handled.
            play.Say("dan", "!jump");
            play.Say("eve", "!rope");
            play.RunUntil(() => TwitchIrcGame.players.Count == 1);
            Assert.Equal("Cat is dressed " + PlayerWalk.costume + ".", play.Status);
            play.Say("cat", "!jump");
            play.RunUntil(() => play.Status == "Cat jumped off.");
        }
    }

    [Fact]
    public void Extra_shows_then_hides_the_extras()
    {
        using (Play play = new Play("Cat", 1))
        {
            // The extras are hidden first so the start state is known; each Extra is then expected
            // to flip them.
            play.scene.walk.extras.SetActive(false);
            play.scene.input.SendAction("Extra");
            Assert.True(play.scene.walk.extras.activeSelf);
            play.scene.input.SendAction("Extra");
            Assert.False(play.scene.walk.extras.activeSelf);
        }
    }
}
