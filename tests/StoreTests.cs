/*
 * Exercises the Store scene by clicks on Store_Script and SelectTeamManager methods. Results are
 * read from the script's public fields, from prefs through "get pref" and from log lines. Each
 * test seeds its own prefs in a fresh Play, so money and purchase flags start known; a pref never
 * written reads "(none)". Several tests go on to "load Match" in the same Play to check that a
 * saved choice reaches the game. Billing follows the static OpenIABTest.Paid flag, which a finally
 * block sets back to false.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Store scene, through the example's commands as a player types them.</summary>
public class StoreTests
{
    // A fresh save with these prefs, the store loaded and its first frame run (Start reads the money).
    static Play Store(params string[] prefs) => new Play(prefs).Do("load Store", "wait 0.1");
    static Store_Script S(Play play) => play.Find<Store_Script>();
    /// <summary>
    /// Throws if the image has no sprite.
    /// </summary>
    static string Sprite(Image image) => image.sprite.name;

    [Fact]
    public void Balls_wrap_and_a_bought_ball_is_owned_and_selectable()
    {
        using var play = Store("Current_Money", "1000");
        Store_Script s = S(play);
        // Ball 0 starts out owned and selected.
        Assert.Equal("Selected", Sprite(s.Text_Price_Ball));
        Assert.False(s.Lock_Ball.activeSelf);

        play.Do("click Store_Script.On_Previous_Ball");
        // Going back from ball 0 wraps to 4.
        Assert.Equal("4", play.Get("Store_Script.Current_Ball"));
        play.Do("click Store_Script.On_Next_Ball", "click Store_Script.On_Next_Ball");
        // Two steps forward: 4 → 0 → 1.
        Assert.Equal("1", play.Get("Store_Script.Current_Ball"));
        Assert.Equal("Ball_1", s.Ball.GetComponent<Renderer>().material.mainTexture.name);
        Assert.True(s.Lock_Ball.activeSelf);
        Assert.True(s.Button_Purchase_Ball.activeSelf);
        Assert.Equal("Price_100", Sprite(s.Text_Price_Ball));

        play.Do("click Store_Script.On_Ball_Purchase");
        // 1000 − 100 = 900.
        Assert.Equal("900", play.Get("pref Current_Money"));
        Assert.Equal("1", play.Get("pref Is_Purchase_Ball_1"));
        Assert.False(s.Lock_Ball.activeSelf);
        Assert.True(s.Button_Select_Ball.activeSelf);
        // The price shows Blank while a ball is owned but not selected.
        Assert.Equal("Blank", Sprite(s.Text_Price_Ball));

        play.Do("click Store_Script.On_Ball_Select");
        Assert.Equal("1", play.Get("pref Selected_Ball"));
        Assert.Equal("Selected", Sprite(s.Text_Price_Ball));
        Assert.False(s.Button_Select_Ball.activeSelf);
    }

    [Fact]
    public void Teams_wrap_over_eight_and_a_bought_selected_team_is_worn_in_the_next_match()
    {
        using var play = Store("Current_Money", "1000");
        Store_Script s = S(play);
        play.Do("click SelectTeamManager.On_Previous_Team");
        // Going back from the starting team (EEUU) gives England.
        Assert.Equal("England", s.STM.T_Team_Name.text);
        play.Do("click SelectTeamManager.On_Next_Team");
        Assert.Equal("EEUU", s.STM.T_Team_Name.text);
        play.Do("click SelectTeamManager.On_Previous_Team", "click SelectTeamManager.On_Previous_Team",
                "click Store_Script.On_Team_Change");
        // Two steps back from EEUU: England, then Argentina; On_Team_Change applies the shown
        // team.
        Assert.Equal("Argentina", s.STM.T_Team_Name.text);
        Assert.True(s.Lock_Team.activeSelf);
        Assert.True(s.Button_Purchase_Team.activeSelf);

        play.Do("click Store_Script.On_Team_Purchase");
        // Argentina costs 150: 1000 − 150 = 850.
        Assert.Equal("850", play.Get("pref Current_Money"));
        Assert.Equal("1", play.Get("pref Is_Purchase_Team_6"));
        Assert.True(s.Button_Select_Team.activeSelf);

        play.Do("click Store_Script.On_Team_Select");
        Assert.Equal("Argentina", play.Get("pref Local"));
        // Both the team name and its index are saved for the match.
        Assert.Equal("6", play.Get("pref Local_index"));
        Assert.Equal("Selected", Sprite(s.Text_Price_Team));

        play.Do("load Match", "wait 0.1");
        Player first = play.Find<CoreGame>().playersLocal[0];
        Color kit = first.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].GetColor("_Color");
        // Argentina.xml's first colour: 120, 190, 240.
        Assert.Equal(new Color(120 / 255f, 190 / 255f, 240 / 255f), kit);
    }

    [Fact]
    public void Player_type_toggles_and_the_bought_upgrade_keeps_the_human_team_from_tiring()
    {
        using (var basic = new Play())
        {
            // Without the upgrade, holding Vertical for 3 s tires the controlled player.
            basic.Do("load Match", "axis Vertical 1", "wait 3");
            Player controlled = Object.FindObjectsOfType(typeof(Player)).Cast<Player>()
                .Single(p => p.IsMyPlayer && p.GetState() == Player.Player_State.CONTROLLING);
            Assert.True(controlled.stamina < 1);
        }

        using var play = Store("Current_Money", "1000");
        Store_Script s = S(play);
        Assert.Equal("Players_Basic", Sprite(s.Im_Player_Type));
        play.Do("click Store_Script.On_Player_Type_Change");
        Assert.Equal("Players_Upgrade", Sprite(s.Im_Player_Type));
        Assert.True(s.Lock_Player_Type.activeSelf);
        Assert.True(s.Button_Purchase_Player_Type.activeSelf);
        // A second toggle wraps back to Basic; the type cycles between two options.
        play.Do("click Store_Script.On_Player_Type_Change");
        Assert.Equal("Players_Basic", Sprite(s.Im_Player_Type));

        play.Do("click Store_Script.On_Player_Type_Change", "click Store_Script.On_Player_Purchase");
        Assert.Equal("1", play.Get("pref IsPurchaseUpgradedPlayers"));
        // The upgrade costs 500: 1000 − 500.
        Assert.Equal("500", play.Get("pref Current_Money"));
        Assert.Equal("Selected", Sprite(s.Text_Price_Player_Type));
        Assert.False(s.Lock_Player_Type.activeSelf);

        play.Do("load Match", "axis Vertical 1", "wait 3");
        Player[] humans = Object.FindObjectsOfType(typeof(Player)).Cast<Player>().Where(p => p.IsMyPlayer).ToArray();
        Assert.NotEmpty(humans);
        // The same 3 s run leaves every human player at full stamina.
        Assert.All(humans, p => Assert.Equal(1f, p.stamina));
    }

    [Fact]
    public void Environments_cycle_day_sunshine_night_and_a_bought_one_is_selectable()
    {
        using var play = Store("Current_Money", "1000");
        Store_Script s = S(play);
        Assert.Equal("Skybox_Day", RenderSettings.skybox.name);
        Assert.Equal(s.Sun_Day, s.Sun.color);

        play.Do("click Store_Script.On_Previous_Environment");
        // Going back from Day gives Night, so the cycle is Day, SunShine, Night.
        Assert.Equal("Skybox_Night", RenderSettings.skybox.name);
        Assert.Equal(s.Ambient_Night, RenderSettings.ambientSkyColor);
        Assert.Equal(s.Sun_Night, s.Sun.color);
        Assert.True(s.Lock_Environment.activeSelf);
        // Night costs 300.
        Assert.Equal("Price_300", Sprite(s.Text_Price_Environment));

        play.Do("click Store_Script.On_Next_Environment", "click Store_Script.On_Next_Environment");
        // Two steps forward: Night → Day → SunShine.
        Assert.Equal("Skybox_SunShine", RenderSettings.skybox.name);
        Assert.Equal(s.Ambient_SunShine, RenderSettings.ambientSkyColor);
        Assert.Equal(s.Sun_SunShine, s.Sun.color);
        Assert.Equal("Env_SunShine", Sprite(s.Im_Environment));

        play.Do("click Store_Script.Purchase_Environment");
        // SunShine costs 200: 1000 − 200 = 800.
        Assert.Equal("800", play.Get("pref Current_Money"));
        Assert.Equal("1", play.Get("pref IsPurchaseSunShine"));
        Assert.False(s.Lock_Environment.activeSelf);
        Assert.True(s.Button_Select_Environment.activeSelf);

        play.Do("click Store_Script.Select_Environment");
        // SunShine is stored as index 1, its place after Day (0).
        Assert.Equal("1", play.Get("pref Selected_Environment"));
        Assert.Equal("Selected", Sprite(s.Text_Price_Environment));
    }

    [Fact]
    public void Stadiums_wrap_one_to_four_and_a_bought_one_is_selectable()
    {
        using var play = Store("Current_Money", "1000");
        Store_Script s = S(play);
        Assert.Equal("Stadium_1", s.R_Stadium.sharedMaterial.mainTexture.name);

        play.Do("click Store_Script.On_Stadium_Previous");
        // Going back from stadium 1 wraps to 4.
        Assert.Equal("4", play.Get("Store_Script.Current_Stadium"));
        play.Do("click Store_Script.On_Stadium_Next", "click Store_Script.On_Stadium_Next");
        // Two steps forward: 4 → 1 → 2.
        Assert.Equal("2", play.Get("Store_Script.Current_Stadium"));
        Assert.Equal("Stadium_2", s.R_Stadium.sharedMaterial.mainTexture.name);
        Assert.Equal("Stadium_2", Sprite(s.Im_Stadium));
        Assert.True(s.Lock_Stadium.activeSelf);
        Assert.Equal("Price_250", Sprite(s.Text_Price_Stadium));

        play.Do("click Store_Script.Purchase_Stadium");
        // 1000 − 250 = 750.
        Assert.Equal("750", play.Get("pref Current_Money"));
        Assert.Equal("1", play.Get("pref Is_Purchase_Stadium_2"));
        Assert.True(s.Button_Select_Stadium.activeSelf);

        play.Do("click Store_Script.Select_Stadium");
        Assert.Equal("2", play.Get("pref Selected_Stadium"));
        Assert.Equal("Selected", Sprite(s.Text_Price_Stadium));
    }

    [Fact]
    public void Too_few_coins_buy_nothing()
    {
        using var play = Store("Current_Money", "90");
        Store_Script s = S(play);
        play.Do("click Store_Script.On_Next_Ball", "click Store_Script.On_Ball_Purchase",
                "click Store_Script.On_Stadium_Next", "click Store_Script.Purchase_Stadium");
        // 90 coins is below both the ball (100) and the stadium (250) prices.
        Assert.Equal("90", play.Get("pref Current_Money"));
        Assert.Equal("(none)", play.Get("pref Is_Purchase_Ball_1"));
        // Failed purchases write no flag at all.
        Assert.Equal("(none)", play.Get("pref Is_Purchase_Stadium_2"));
        Assert.True(s.Lock_Ball.activeSelf);
        Assert.True(s.Lock_Stadium.activeSelf);
    }

    [Fact]
    public void Panels_toggle_money_shows_reset_clears_and_main_menu_leaves()
    {
        using (var reset = new Play("Current_Money", "700", "Selected_Ball", "2", "IsPurchaseNight", "1"))
        {
            reset.Do("load Store");
            // Set before the first frame, so Reset_All is already in place when that frame runs.
            reset.Find<Store_Script>().Reset_All = true;
            reset.Do("wait 0.1");
            Assert.Equal("0", reset.Get("pref Current_Money"));
            Assert.Equal("0", reset.Get("pref Selected_Ball"));
            // Reset writes zeros rather than deleting the prefs.
            Assert.Equal("0", reset.Get("pref IsPurchaseNight"));
        }

        using var play = Store("Current_Money", "1000");
        Store_Script s = S(play);
        Assert.Equal("You Have : $1000", GameObject.Find("Money").GetComponent<Text>().text);
        Assert.True(s.Panel_1.activeSelf);
        play.Do("click Store_Script.Toggle_Panels");
        Assert.False(s.Panel_1.activeSelf);
        Assert.True(s.Panel_2.activeSelf);
        // Toggling swaps the two panels and the panel image with them.
        Assert.Equal("Panel_2", Sprite(s.Im_Panel));
        play.Do("click Store_Script.Toggle_Panels");
        Assert.True(s.Panel_1.activeSelf);

        play.Do("click Store_Script.On_Main_Menu");
        Assert.Contains("[Ad] banner hidden", play.Lines);
        // The loading screen shows at once; the menu loads only after the next wait.
        Assert.True(s.Loading_Screen.activeSelf);
        play.Do("wait 0.1");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void Billing_changes_nothing_unpaid_and_unlocks_all_or_removes_ads_when_paid()
    {
        using var play = Store("Current_Money", "1000");
        Store_Script s = S(play);
        play.Do("click Store_Script.On_Remove_Ads", "click Store_Script.On_Purchase_All");
        // Each unpaid request logs one "not paid" line and saves nothing.
        Assert.Equal(2, play.Lines.Count(l => l.StartsWith("[Billing]") && l.Contains("not paid")));
        Assert.Equal("(none)", play.Get("pref Purchase_No_Ads"));
        Assert.Equal("(none)", play.Get("pref Is_Purchase_All"));
        Assert.True(s.Button_Purchase_All.activeSelf);

        try
        {
            OpenIABTest.Paid = true;
            play.Do("click Store_Script.On_Purchase_All");
            Assert.Equal("1", play.Get("pref Is_Purchase_All"));
            // Buying everything also sets the flags of each item, for example ball 3.
            Assert.Equal("1", play.Get("pref Is_Purchase_Ball_3"));
            Assert.False(s.Button_Purchase_All.activeSelf);
            play.Do("click Store_Script.On_Remove_Ads");
            Assert.Equal("1", play.Get("pref Purchase_No_Ads"));
        }
        finally { OpenIABTest.Paid = false; }
    }

    [Fact]
    public void Ads_show_in_store_and_at_match_start_but_not_after_no_ads_was_bought()
    {
        using (var play = Store())
        {
            // The store helper's first frame already shows the banner.
            Assert.Contains("[Ad] banner shown", play.Lines);
            play.Do("load Match");
            // The interstitial shows on load, before any frame runs.
            Assert.Contains("[Ad] interstitial shown", play.Lines);
        }
        using (var play = Store("Purchase_No_Ads", "1"))
        {
            play.Do("load Match", "wait 0.1");
            // With No_Ads bought, neither the store banner nor the match interstitial is logged.
            Assert.DoesNotContain(play.Lines, l => l.StartsWith("[Ad]"));
        }
    }
}
