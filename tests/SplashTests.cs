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
}
