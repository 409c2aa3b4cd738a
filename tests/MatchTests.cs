/*
 * Scenario tests for the Match scene. Each test opens a Play session, in some cases with saved
 * name/value pairs, and drives it with text commands that load a scene, wait, set axes, keys and
 * prefs, or click a handler. It then reads the scene's scripts, the saved prefs and the collected
 * output lines. Reloading the scene rebuilds its objects, so references must be fetched again
 * afterwards, as the replay test does with CoreGame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Pushes Vertical, then Horizontal right, then Vertical again, then Horizontal left, holds X
    /// for 0.3 s and releases every control: 7.9 s of waits in all (1 + 0.7 + 1 + 3 + 0.4 + 0.3 +
    /// 1.5). The goal test expects this to end in a home goal, so changing any step can break that
    /// test.
    /// </summary>
    static readonly string[] HumanGoal = {
        "load Match", "wait 1", "axis Vertical 1", "wait 0.7", "axis Horizontal 1", "axis Vertical 0.2", "wait 1",
        "axis Horizontal 0", "axis Vertical 1", "wait 3", "axis Horizontal -0.8", "wait 0.4",
        "key X down", "wait 0.3", "key X up", "axis Horizontal 0", "axis Vertical 0", "wait 1.5" };

    /// <summary>
    /// Matches by object name among active players; First throws when none matches, so a renamed
    /// player fails here rather than at an assertion.
    /// </summary>
    static Player Named(string name) => Object.FindObjectsOfType(typeof(Player)).Cast<Player>().First(p => p.name == name);

    [Fact]
    public void Match_settings_apply_the_saved_ball_environment_and_stadium()
    {
        using var play = new Play("Selected_Ball", "2", "Selected_Environment", "2", "Selected_Stadium", "3");
        play.Do("load Match", "wait 0.1");
        Set_All_Settings settings = play.Find<Set_All_Settings>();
        Assert.Equal("Ball_2", settings.Ball.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal("Skybox_Night", RenderSettings.skybox.name);
        Assert.Equal(settings.Sun_Night, settings.Sun.color);
        Assert.Equal("Stadium_3", settings.R_Stadium.sharedMaterial.mainTexture.name);
    }

    [Fact]
    public void Start_cover_shows_the_interstitial_and_uncovers_after_half_a_second_but_not_in_extra_time()
    {
        using var play = new Play();
        play.Do("load Match");
        GameObject cover = play.Find<Show_Ad>().black_panel;
        Assert.True(cover.activeSelf);
        Assert.Contains("[Ad] interstitial shown", play.Lines);
        // Still covered at 0.4 s and uncovered by 0.6 s, which pins the uncovering between those
        // two times.
        play.Do("wait 0.4");
        Assert.True(cover.activeSelf);
        play.Do("wait 0.2");
        Assert.False(cover.activeSelf);

        play.Lines.Clear();
        play.Do("pref IsExtraTime 1", "load Match");
        Assert.DoesNotContain("[Ad] interstitial shown", play.Lines);

        Time.timeScale = 0f; // as the end-of-match video prompt leaves it
        // Reloading must put the time scale back to 1: at scale 0 each frame adds nothing to
        // Time.time, so the timed uncovering would never come due.
        play.Do("load Match", "wait 0.6");
        Assert.False(play.Find<Show_Ad>().black_panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Match_setup_dresses_both_teams_from_their_files_and_reads_the_difficulty()
    {
        using var play = new Play("Local", "Brazil", "Visit", "Spain", "Difficulty_Level", "1");
        play.Do("load Match", "wait 0.1");
        CoreGame core = play.Find<CoreGame>();
        Assert.Equal(CoreGame.LevelOfDifficulty.MEDIUM, core.difficulty);
        // Kit colours are byte values over 255: (255, 220, 0) for the home shirt and (200, 0, 20)
        // for the visitors.
        Assert.Equal(new Color(1, 220 / 255f, 0), Kit(core.playersLocal[0]));
        Assert.Equal(new Color(200 / 255f, 0, 20 / 255f), Kit(core.playersVisit[1]));
        Assert.Equal("Brazil 9", core.playersLocal[0].Name);
        Assert.Equal(Player.TypePlayer.ATTACKER, core.playersLocal[0].type);
        Assert.Equal(Player.TypePlayer.DEFENDER, core.playersVisit[1].type);
        // Compared after rounding both values to three decimal places.
        Assert.Equal(0.97f, core.playersVisit[0].Speed, 3);
    }

    [Fact]
    public void Without_saved_teams_the_match_is_EEUU_against_Germany_on_easy()
    {
        using var play = new Play();
        play.Do("load Match", "wait 0.1");
        CoreGame core = play.Find<CoreGame>();
        Assert.Equal(CoreGame.LevelOfDifficulty.EASY, core.difficulty);
        Assert.Equal("EEUU 9", core.playersLocal[0].Name);
        Assert.Equal("Germany 9", core.playersVisit[0].Name);
    }

    /// <summary>
    /// Colour of the first material on the first skinned mesh found in the player or its children.
    /// </summary>
    static Color Kit(Player p) => p.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].GetColor("_Color");

    [Fact]
    public void The_human_steers_the_player_nearest_the_ball_and_passes_while_an_opponent_presses()
    {
        using var play = new Play();
        play.Do("load Match", "wait 1.1");
        Ball ball = play.Find<Ball>();
        Player striker = Named("Home_Striker");
        // By 1.1 s kick-off is over: the home striker holds both the human input and the ball, and
        // no player is still preparing to kick off.
        Assert.Equal(striker.gameObject, ball.inputPlayer);
        Assert.Equal(Player.Player_State.CONTROLLING, striker.GetState());
        Assert.Equal(Player.Player_State.STOLE_BALL, Named("Away_Striker").GetState());
        Assert.All(Object.FindObjectsOfType(typeof(Player)).Cast<Player>(), p => Assert.NotEqual(Player.Player_State.PREPARE_TO_KICK_OFF, p.GetState()));

        play.Do("axis Vertical 1", "wait 0.7", "axis Vertical 0");
        // Vertical 1 moves the player toward smaller z, away from the home goal, which the
        // carried-goal test puts at z 25.5.
        Assert.True(striker.transform.position.z < 1);
        Assert.Equal(striker.gameObject, ball.owner);
        Assert.True(striker.stamina < 1);

        play.Do("key Space down", "wait 0.3", "key Space up");
        Assert.NotEqual(striker.gameObject, ball.owner);
        Assert.Equal(Player.Player_State.PASSING, striker.GetState());
    }

    [Fact]
    public void Without_input_the_computer_takes_the_ball_and_attacks_and_the_pass_key_tackles()
    {
        using var play = new Play();
        // After 4 s without input a visitor carries the ball past z 2, toward the home goal.
        play.Do("load Match", "wait 4");
        Player carrier = play.Find<Ball>().owner.GetComponent<Player>();
        Assert.Equal("OponentTeam", carrier.tag);
        Assert.Equal(Player.Player_State.OPONENT_ATTACK, carrier.GetState());
        Assert.True(carrier.transform.position.z > 2);
        Assert.True(carrier.stamina < 1);

        Player human = play.Find<Ball>().inputPlayer.GetComponent<Player>();
        // Without the ball the pass key tackles, so within 0.1 s the human's player must be in
        // TACKLE and playing its tackle animation.
        play.Do("key Space down", "wait 0.1");
        Assert.Equal(Player.Player_State.TACKLE, human.GetState());
        Assert.True(human.GetComponent<Animation>().IsPlaying("tackle"));
    }

    [Fact]
    public void Upgraded_human_players_never_tire()
    {
        using var play = new Play("IsPurchaseUpgradedPlayers", "1");
        play.Do("load Match", "wait 1", "axis Vertical 1", "wait 3");
        // Three seconds of running tire no home player while at least one visitor tires, so the
        // unchanged stamina comes from the upgrade.
        Assert.All(play.Find<CoreGame>().playersLocal, p => Assert.Equal(1f, p.stamina));
        Assert.Contains(play.Find<CoreGame>().playersVisit, p => p.stamina < 1);
    }

    [Fact]
    public void A_keeper_dives_to_clear_a_ball_coming_at_its_goal_within_reach()
    {
        using var play = new Play();
        play.Do("load Match", "wait 0.1");
        GameObject keeper = GameObject.FindGameObjectWithTag("GoalKeeper_Opponent");
        Ball ball = play.Find<Ball>();
        // The ball starts 3 units in front of the keeper, 0.5 to one side and 0.3 up, and moves
        // back at it at 12 units per second. It arrives after 0.25 s, inside the 0.3 s wait; a
        // positive z velocity and no home goal afterwards show the dive sent it back out.
        ball.transform.position = keeper.transform.TransformPoint(new Vector3(0.5f, 0.3f, 3));
        ball.GetComponent<Rigidbody>().velocity = keeper.transform.forward * -12;
        play.Do("wait 0.3");
        Assert.True(keeper.GetComponent<Animation>().IsPlaying("gk_clear_right_down") || keeper.GetComponent<Animation>().IsPlaying("gk_clear_left_down"));
        Assert.True(ball.GetComponent<Rigidbody>().velocity.z > 0);
        Assert.Equal(0, play.Find<CoreGame>().score_local);
    }

    [Fact]
    public void A_human_goal_scores_for_the_home_side_players_rest_then_the_keeper_throws_and_play_restarts()
    {
        using var play = new Play();
        play.Do(HumanGoal);
        CoreGame core = play.Find<CoreGame>();
        Assert.Equal(1, core.score_local);
        Assert.Equal(0, core.score_visiting);
        Assert.Equal(CoreGame.InGameState.GOAL, core.GetState());
        Assert.Equal(Player.Player_State.CELEBRATION, Named("Home_Defender").GetState());
        Assert.Equal(Player.Player_State.SAD, Named("Away_Defender").GetState());
        Assert.Equal("1", core.T_Score_Home.text);

        // Stamina read just after the goal must rise during the 2 s that follow.
        float tired = Named("Home_Striker").stamina;
        play.Do("wait 2");
        Assert.True(Named("Home_Striker").stamina > tired);

        GoalKeeper keeper = GameObject.FindGameObjectWithTag("GoalKeeper_Opponent").GetComponent<GoalKeeper>();
        // 4.5 s after the goal the keeper holds the ball and play is on again, with the home
        // striker back at (0, 0, 3); 1.6 s later the ball has left its hands and is no longer
        // kinematic.
        play.Do("wait 2.5");
        Assert.Equal(keeper.gameObject, play.Find<Ball>().owner);
        Assert.Equal(GoalKeeper.GoalKeeper_State.PASS_HAND, keeper.GetState());
        Assert.Equal(CoreGame.InGameState.PLAYING, core.GetState());
        Assert.Equal(new Vector3(0, 0, 3), Named("Home_Striker").initialPosition);
        play.Do("wait 1.6");
        Assert.NotEqual(keeper.gameObject, play.Find<Ball>().owner);
        Assert.False(play.Find<Ball>().GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(GoalKeeper.GoalKeeper_State.RESTING, keeper.GetState());
    }

    [Fact]
    public void A_ball_carried_into_the_home_goal_scores_for_the_visitors_once()
    {
        using var play = new Play();
        play.Do("load Match", "wait 0.1");
        Ball ball = play.Find<Ball>();
        // The owner is set before each move, so during both waits the away striker carries the
        // ball inside the goal at z 25.5; still only one visiting goal may count.
        ball.owner = Named("Away_Striker").gameObject;
        ball.transform.position = new Vector3(2.5f, 0.2f, 25.5f);
        play.Do("wait 0.1");
        ball.owner = Named("Away_Striker").gameObject;
        ball.transform.position = new Vector3(-2.5f, 0.2f, 25.5f);
        play.Do("wait 0.1");
        CoreGame core = play.Find<CoreGame>();
        Assert.Equal(0, core.score_local);
        Assert.Equal(1, core.score_visiting);
        Assert.Equal(CoreGame.InGameState.GOAL, core.GetState());
    }

    [Fact]
    public void Clock_counts_down_blinks_under_ten_and_a_win_pays_the_reward()
    {
        using var play = new Play("Current_Money", "50", "IsExtraTime", "1");
        play.Do("load Match", "wait 1");
        CoreGame core = play.Find<CoreGame>();
        Assert.Equal(59f, core.scorerTime.Minutes, 1);
        // With 10.1 on the clock and a 1-0 lead, the next 0.2 s takes the clock under ten, where
        // the blink sound must play; the 10.5 s after that run it out to a home win.
        core.scorerTime.Minutes = 10.1f;
        core.score_local = 1;
        play.Do("wait 0.2");
        Assert.True(core.BS.GetComponent<AudioSource>().isPlaying);
        play.Do("wait 0.5");
        Assert.False(core.BS.Target.activeSelf);
        play.Do("wait 10");
        Assert.Equal(0f, core.scorerTime.Minutes);
        Assert.True(core.IGU.Win_Panel.activeSelf);
        Assert.False(core.IGU.Game_Controls.activeSelf);
        Assert.False(core.BS.GetComponent<AudioSource>().isPlaying);
        // Money goes from 50 to 150, a reward of 100, and the extra-time flag is cleared.
        Assert.Equal("150", play.Get("pref Current_Money"));
        Assert.Equal("0", play.Get("pref IsExtraTime"));
    }

    [Fact]
    public void A_draw_offers_the_video_and_No_shows_the_draw_screen()
    {
        using var play = new Play();
        play.Do("load Match", "wait 0.1");
        CoreGame core = play.Find<CoreGame>();
        // With 0.5 left at 2-2, one second ends the match level: the video prompt stops time at
        // scale 0 and saves the score, and answering No restores scale 1.
        core.scorerTime.Minutes = 0.5f;
        core.score_local = core.score_visiting = 2;
        play.Do("wait 1");
        Assert.True(core.AT.Video_Prompt.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("2", play.Get("pref Score_Home"));
        play.Do("click CoreGame.On_Video_NO", "wait 0.1");
        Assert.True(core.IGU.Draw_Panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void A_loss_with_the_video_watched_replays_the_match_keeping_the_score()
    {
        using var play = new Play();
        play.Do("load Match", "wait 0.1");
        CoreGame core = play.Find<CoreGame>();
        core.scorerTime.Minutes = 0.5f;
        core.score_visiting = 1;
        play.Do("wait 1");
        Assert.True(core.AT.Video_Prompt.activeSelf);
        play.Lines.Clear();
        // Yes replays the match as extra time in a rebuilt scene, so CoreGame is fetched again;
        // the 0-1 score carries over and no interstitial is shown.
        play.Do("click Ad_Test.On_Video_Yes", "wait 0.1");
        core = play.Find<CoreGame>();
        Assert.Equal("1", play.Get("pref IsExtraTime"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal((0, 1), (core.score_local, core.score_visiting));
        Assert.DoesNotContain("[Ad] interstitial shown", play.Lines);
        Assert.True(core.scorerTime.Minutes > 59);

        // Losing the extra-time match and answering No shows the lose panel and clears the flag.
        core.scorerTime.Minutes = 0.5f;
        play.Do("wait 1", "click CoreGame.On_Video_NO", "wait 0.1");
        Assert.True(core.IGU.Lose_Panel.activeSelf);
        Assert.Equal("0", play.Get("pref IsExtraTime"));
    }

    [Fact]
    public void The_video_ad_button_pulses_while_a_video_is_ready_and_can_be_hidden()
    {
        using var play = new Play();
        play.Do("load Match", "wait 0.1");
        Video_Ad_Button_Blink blink = play.Find<Video_Ad_Button_Blink>();
        Assert.True(blink.Button_Ad.gameObject.activeSelf);
        play.Do("wait 0.9");
        // The scale passes 1.1 about a second in and falls back below it 0.5 s later, which is one
        // pulse.
        Assert.True(blink.Button_Ad.localScale.x > 1.1f);
        play.Do("wait 0.5");
        Assert.True(blink.Button_Ad.localScale.x < 1.1f);
        play.Do("click Video_Ad_Button_Blink.Disable_Me", "wait 0.1");
        Assert.False(blink.Button_Ad.gameObject.activeSelf);
        play.Do("click Video_Ad_Button_Blink.Enable_Me", "wait 0.1");
        Assert.True(blink.Button_Ad.gameObject.activeSelf);
        // With no video ready the button hides within 0.1 s, even after Enable_Me showed it.
        blink.AT.IsVideoReady = false;
        play.Do("wait 0.1");
        Assert.False(blink.Button_Ad.gameObject.activeSelf);
    }
}
