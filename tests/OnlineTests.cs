/*
 * Drives the online Match scene in two roles through Play commands. Master connects with the
 * "online" command before loading. Client sets the PhotonNetwork flags by hand so the scene loads
 * as the non-master side. What the other peer would send is fed in through ReceiveInstantiate,
 * ReceiveSerialize and ReceiveRPC. Results are read from scene objects and from the log lines Play
 * collects, where outgoing calls show up as "[Photon] sends ..." lines. Expected kit colours come
 * from the team XML files rather than fixed values.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>The online match through the Photon stand-in.</summary>
public class OnlineTests
{
    /// <summary>
    /// The tests compare this array index by index with CoreGame's onlineTypePlayers and
    /// onlinePostionPlayers, so they depend on the order FindObjectsOfType returns.
    /// </summary>
    static Player[] Players() => Object.FindObjectsOfType(typeof(Player)).Cast<Player>().ToArray();

    static Play Master()
    {
        var play = new Play();
        // "online" runs before "load Match" so the connection already exists when the scene
        // starts; without it the scene falls back to MainMenu, as Online_without_a_connection
        // shows.
        play.Do("online", "pref KindCompetition Online", "load Match");
        return play;
    }

    // The other client's side: it cannot run from the example, so the test connects it directly.
    static Play Client()
    {
        var play = new Play();
        // A disconnected Match returns to MainMenu, so this flag must be set before the load.
        PhotonNetwork.connected = true;
        // As a non-master, the scene does not instantiate Ball_Online itself and waits for the
        // master's ball.
        PhotonNetwork.isMasterClient = false;
        // The 0.1 s wait runs the first frames, so the players exist before the caller inspects
        // them.
        play.Do("pref KindCompetition Online", "load Match", "wait 0.1");
        return play;
    }

    static Ball ReceiveMastersBall(Play play)
    {
        // Delivers the master's ball instantiation at (0, 0.2, 0); the 0.02 s wait lets scene
        // scripts pick up the new ball as core.Ball.
        GameObject go = PhotonNetwork.ReceiveInstantiate("Ball_Online", new Vector3(0, 0.2f, 0), Quaternion.identity);
        play.Do("wait 0.02");
        return go.GetComponent<Ball>();
    }

    // The first kit colour of a team file, as the game reads it (0 to 255 in the file).
    static Color FirstColour(string team)
    {
        var xml = new XmlDocument();
        // The team file is read from Resources/Teams under the test binaries' directory; a file
        // without a /team/colors/color node leaves c null and the next line throws.
        xml.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Teams", team + ".xml"));
        XmlElement c = (XmlElement)xml.SelectSingleNode("/team/colors/color");
        // Invariant culture keeps parsing independent of the machine's decimal separator; for
        // example red 120 gives 120/255 ≈ 0.47.
        return new Color(float.Parse(c.GetAttribute("red"), CultureInfo.InvariantCulture) / 255, float.Parse(c.GetAttribute("green"), CultureInfo.InvariantCulture) / 255, float.Parse(c.GetAttribute("blue"), CultureInfo.InvariantCulture) / 255);
    }

    static void SameColour(Color expected, Player player)
    {
        Color c = player.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].GetColor("_Color");
        // The summed channel difference must stay under 0.003, less than one 1/255 step (≈0.0039),
        // so only rounding passes; alpha is not compared.
        Assert.True(System.Math.Abs(expected.r - c.r) + System.Math.Abs(expected.g - c.g) + System.Math.Abs(expected.b - c.b) < 0.003f, "kit " + c + ", expected " + expected);
    }

    // The networked ball is put just in front of GoalVisit (its local z points into the field), moving into it.
    static CoreGame ShootIntoGoalVisit(Play play)
    {
        CoreGame core = play.Find<CoreGame>();
        Transform goal = GameObject.FindGameObjectWithTag("GoalVisit").transform;
        // With the owner cleared, no player is carrying the ball and the velocity set below takes
        // effect.
        core.Ball.owner = null;
        // 1.3 units in front of the goal, 2 to its right and 1 below its origin.
        core.Ball.transform.position = goal.position + goal.forward * 1.3f + goal.right * 2 - Vector3.up;
        core.Ball.GetComponent<Rigidbody>().velocity = -goal.forward * 10;
        // Cleared so the caller's asserts see only what the shot produced.
        play.Lines.Clear();
        play.Do("wait 0.1");
        return core;
    }

    /// <summary>
    /// The tolerance is inclusive and defaults to 0.1.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.1f) =>
        Assert.True(System.Math.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);

    [Fact]
    public void Master_plays_with_four_networked_players_and_the_networked_ball()
    {
        using Play play = Master();
        CoreGame core = play.Find<CoreGame>();
        // One frame so the spawned players and ball exist.
        play.Do("wait 0.02");
        Player[] players = Players();
        Assert.Equal(4, players.Length);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal("Player_Online", players[i].name);
            Assert.Equal("PlayerTeam1", players[i].tag);
            Assert.Equal(core.onlineTypePlayers[i], players[i].type);
            // Only x and z are checked; height is left out.
            Near(core.onlinePostionPlayers[i].x, players[i].transform.position.x);
            Near(core.onlinePostionPlayers[i].z, players[i].transform.position.z);
            SameColour(FirstColour("Player_1"), players[i]);
        }
        Ball ball = core.Ball;
        Assert.Equal("Ball_Online", ball.name);
        // The master owns the ball it instantiated.
        Assert.True(ball.photonView.isMine);
        Assert.All(players, p => Assert.Same(ball, p.Ball));
        Assert.All(Object.FindObjectsOfType(typeof(Goal)).Cast<Goal>(), g => Assert.Same(ball, g.Ball));

        play.Do("wait 1.1");
        // After 1.1 s only the networked ball and players remain; no local "Ball" exists.
        Assert.Null(GameObject.Find("Ball"));
        Assert.DoesNotContain(Players(), p => p.name != "Player_Online");
        Assert.Equal(4, Players().Length);
        // Only the message's prefix and suffix are checked, not the time it sends.
        Assert.Contains(play.Lines, l => l.StartsWith("[Photon] sends RPC_SetTime(") && l.EndsWith("of Ball_Online to the others"));
    }

    [Fact]
    public void Master_scores_through_GoalVisit_and_tells_the_other_client_by_the_ball()
    {
        using Play play = Master();
        play.Do("wait 1.1");
        CoreGame core = ShootIntoGoalVisit(play);
        // A goal in GoalVisit counts for the local side: 1 to 0.
        Assert.Equal(1, core.score_local);
        Assert.Equal(0, core.score_visiting);
        Assert.Contains("[Photon] sends RPC_SetScorer(1, 0) of Ball_Online to the others", play.Lines);
        // Either state passes after the 0.1 s wait.
        Assert.Contains(core.GetState(), new[] { CoreGame.InGameState.PRE_GOAL, CoreGame.InGameState.GOAL });
        // PhotonTargets.All runs here and goes to the others: the other client leaves PLAYING as well.
        Assert.Contains("[Photon] sends RPC_ChangeStateInGame(" + (int)CoreGame.InGameState.PRE_GOAL + ") of Ball_Online to the others", play.Lines);
    }

    [Fact]
    public void The_other_player_leaving_disconnects_and_loads_the_main_menu()
    {
        using Play play = Master();
        // "leave" delivers the other player's departure.
        play.Do("wait 0.5", "leave");
        Assert.Contains("[Photon] disconnected", play.Lines);
        Assert.False(PhotonNetwork.connected);
        play.Do("wait 0.02");
        // The menu loads one frame after the disconnect.
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void Online_without_a_connection_loads_the_main_menu()
    {
        using var play = new Play();
        // No "online" command, so PhotonNetwork is not connected.
        play.Do("pref KindCompetition Online", "load Match");
        Assert.Equal("Match", Application.loadedLevelName);
        play.Do("wait 0.02");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // The fallback instantiates nothing and logs no exception.
        Assert.DoesNotContain(play.Lines, l => l.Contains("Instantiate") || l.Contains("Exception"));
    }

    [Fact]
    public void Client_stands_mirrored_in_the_Player_2_kit_and_plays_with_the_masters_ball()
    {
        using Play play = Client();
        CoreGame core = play.Find<CoreGame>();
        Player[] players = Players();
        Assert.Equal(4, players.Length);
        for (int i = 0; i < 4; i++)
        {
            Near(core.onlinePostionPlayers[i].x, players[i].transform.position.x, 0.3f);
            // The client sees the formation mirrored in z; for example a z of 5 is expected near
            // -5, with a wider 0.3 tolerance.
            Near(-core.onlinePostionPlayers[i].z, players[i].transform.position.z, 0.3f);
            SameColour(FirstColour("Player_2"), players[i]);
        }
        // The non-master never instantiates a ball of its own.
        Assert.DoesNotContain(play.Lines, l => l.Contains("Instantiate Ball_Online"));
        Assert.Null(GameObject.Find("Ball_Online"));

        Ball ball = ReceiveMastersBall(play);
        Assert.False(ball.photonView.isMine);
        Assert.Same(ball, core.Ball);
        Assert.All(Players(), p => Assert.Same(ball, p.Ball));
    }

    [Fact]
    public void Remote_player_follows_its_owner_smoothly_and_runs_while_it_moves()
    {
        using Play play = Master();
        play.Do("wait 0.1");
        GameObject remote = PhotonNetwork.ReceiveInstantiate("Player_Online", new Vector3(0, 0, 10), Quaternion.identity);
        Assert.NotNull(remote.GetComponent<PlayerOnline_Script>());
        // Player is disabled, so local input and AI cannot move the remote player;
        // PlayerOnline_Script drives it instead.
        Assert.False(remote.GetComponent<Player>().enabled);

        Vector3 target = new Vector3(8, 0, 10);
        remote.GetComponent<PhotonView>().ReceiveSerialize(target, Quaternion.Euler(0, 90, 0));
        play.Do("wait 0.02");
        float firstStep = remote.transform.position.x;
        // After one 0.02 s step it has moved toward x = 8 without jumping there.
        Assert.InRange(firstStep, 0.01f, 2f);
        play.Do("wait 0.1");
        Assert.True(remote.GetComponent<Animation>().IsPlaying("running"));
        play.Do("wait 0.88");
        // After about 1 s in total it is close to the target but not past it.
        Assert.InRange(remote.transform.position.x, 7f, 8f);
        play.Do("wait 1");
        Assert.True(remote.GetComponent<Animation>().IsPlaying("rest"));
    }

    [Fact]
    public void Ball_RPCs_from_the_other_client_set_score_state_clock_and_owner()
    {
        using Play play = Client();
        Ball ball = ReceiveMastersBall(play);
        CoreGame core = play.Find<CoreGame>();
        PhotonView view = ball.photonView;

        // The arguments map to score_local, then score_visiting.
        view.ReceiveRPC("RPC_SetScorer", 2, 1);
        Assert.Equal(2, core.score_local);
        Assert.Equal(1, core.score_visiting);
        view.ReceiveRPC("RPC_ChangeStateInGame", (int)CoreGame.InGameState.GOAL);
        Assert.Equal(CoreGame.InGameState.GOAL, core.GetState());
        view.ReceiveRPC("RPC_SetTime", 42.5f);
        Assert.Equal(42.5f, core.scorerTime.Minutes);
        // The owner is set first, so a null afterwards proves the RPC cleared it.
        ball.owner = Players()[0].gameObject;
        view.ReceiveRPC("RPC_SetOwnerNull");
        Assert.Null(ball.owner);
    }

    [Fact]
    public void Client_claims_the_masters_ball_when_its_player_touches_it()
    {
        using Play play = Client();
        Ball ball = ReceiveMastersBall(play);
        play.Do("wait 1.1");
        Assert.False(ball.photonView.isMine);
        Player player = Players()[0];
        ball.owner = null;
        // The ball is put at rest 0.5 units in front of the first player and 0.2 up, so the player
        // touches it.
        ball.transform.position = player.transform.position + player.transform.forward * 0.5f + Vector3.up * 0.2f;
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        play.Do("wait 0.04");
        // Touching the ball transfers ownership to this client, and the request is logged.
        Assert.True(ball.photonView.isMine);
        Assert.Contains(play.Lines, l => l.StartsWith("[Photon] sends RequestOwnership() of Ball_Online"));
    }
}
