/*
 * Checks that Splash stays through 2.9 s and MainMenu, level index 1, is loaded by 3.1 s, and that
 * each of four bad commands logs one "error: " line without stopping the later wait.
 */
using Xunit;

public class SplashTests
{
    [Fact]
    public void Splash_loads_the_main_menu_after_its_delay_and_not_before()
    {
        using var play = new Play();
        play.Do("wait 2.9");
        Assert.Equal("Splash", UnityEngine.Application.loadedLevelName);
        play.Do("wait 0.2");
        Assert.Equal("MainMenu", UnityEngine.Application.loadedLevelName);
        Assert.Equal(1, UnityEngine.Application.loadedLevel);
    }

    [Fact]
    public void A_mistyped_command_or_a_missing_type_prints_one_error_and_the_example_goes_on()
    {
        using var play = new Play();
        play.Do("jump", "key Q sideways", "click Store_Script.On_Next_Ball", "get Splash_Script.Nothing", "wait 3.1");
        Assert.Equal(4, play.Lines.FindAll(l => l.StartsWith("error: ")).Count);
        Assert.Equal("MainMenu", UnityEngine.Application.loadedLevelName);
    }
}
