/*
 * Walks the front-end menus through simulated input, reading the text dump from Session.Screen.
 * Tests relaunch with kept data to check that choices persist. The language panel appears only on
 * a first run; later launches go straight to the hall. Settings apply at once, track unsaved
 * changes and ask before leaving, and quitting is read through Engine.QuitRequested.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 6: launch, language, hall menu, settings, achievements, quit.</summary>
public class MenuJobTests
{
    [Fact]
    public void Launch_ShowsLogoThenLanguageOnFirstRunAndHallLater()
    {
        Session.Launch();
        Session.Do("wait 1.5");
        // At 1.5 s the logo is mid-fade, so its alpha shows as a two-decimal value below 1.
        Assert.Matches(@"Panel_Welcome/Logo: .*\(alpha 0\.\d\d\)", Session.Screen());
        Session.Do("wait 3.5");
        // By 5 s the welcome panel is gone and, with no saved data, the language panel is shown.
        Assert.Contains("Panel_Language/Title", Session.Screen());
        Assert.DoesNotContain("Panel_Welcome", Session.Screen());

        Session.Do("click Button_en\nwait 1");
        // keepData keeps the saved language choice, so the second launch skips the language panel.
        Session.Launch(keepData: true);
        Session.Do("wait 5");
        string screen = Session.Screen();
        Assert.Contains("Panel_Hall/Buttons/ButtonNewGame/Text: New Game", screen);
        Assert.DoesNotContain("Panel_Language", screen);
        Session.NoExceptions();
    }

    [Fact]
    public void Language_HoverShowsTitleAndClickSavesChoiceAndTranslatesHall()
    {
        Session.Launch();
        Session.Do("wait 5\nhover Button_gm");
        // Hovering a language button shows the title in that language before anything is saved.
        Assert.Contains("Panel_Language/Title: Bitte wählen Sie Ihre Sprache", Session.Screen());
        Session.Do("click Button_gm\nwait 1");
        Assert.Contains("ButtonNewGame/Text: Neues Spiel", Session.Screen());

        Session.Launch(keepData: true);
        Session.Do("wait 5");
        // The hall text stays in the chosen language after a relaunch, so the choice was saved and
        // not only applied.
        Assert.Contains("ButtonNewGame/Text: Neues Spiel", Session.Screen());
        Session.NoExceptions();
    }

    [Fact]
    public void Hall_ShowsVersionAndButtonsAndKeysMoveAndPress()
    {
        Session.LaunchToHall();
        string screen = Session.Screen();
        Assert.Contains("Panel_Hall/Version: Version 1.0.0", screen);
        foreach (string button in new[] { "ButtonNewGame", "ButtonAchievement", "ButtonSetting", "ButtonDeveloper", "ButtonQuit" })
        {
            Assert.Contains("[click " + button + "]", screen);
        }
        Assert.DoesNotContain("ButtonContinue", screen);

        // With the buttons in this order, the first Down focuses ButtonNewGame and the second
        // ButtonAchievement, so Return opens the achievement panel.
        Session.Do("press DownArrow\npress DownArrow\npress Return\nwait 0.5");
        Assert.Contains("Panel_Achievement/ButtonBack", Session.Screen());
        Session.Do("click ButtonBack\nwait 0.5\nclick ButtonSetting\nwait 0.5");
        Assert.Contains("Panel_Setting/", Session.Screen());
        Session.NoExceptions();
    }

    [Fact]
    public void Settings_ChangeApplySaveAndSurviveRestart()
    {
        Session.LaunchToHall();
        Session.Do("click ButtonSetting\nwait 1");
        // Save stays hidden until a setting differs from the saved values.
        Assert.DoesNotContain("[click ButtonSave]", Session.Screen());
        int width = UnityEngine.Screen.width;

        // Down focuses the first row (resolution); Right changes and applies it.
        Session.Do("press DownArrow\npress RightArrow");
        Assert.NotEqual(width, UnityEngine.Screen.width);
        Assert.Contains("[click ButtonSave]", Session.Screen());
        Assert.Contains("[click ButtonReset]", Session.Screen());

        // The volume slider applies at once.
        Session.Do("slide Row_Volume 20");
        // A slider value of 20 maps to a listener volume of 0.2.
        Assert.Equal(0.2f, AudioListener.volume, 3);

        // Back with unsaved changes asks; Return saves and goes back to the hall.
        Session.Do("click ButtonBack\nwait 0.5");
        Assert.Contains("Panel_Confirm/", Session.Screen());
        Session.Do("press Return\nwait 1");
        Assert.Contains("[click ButtonNewGame]", Session.Screen());
        // The width recorded after saving is what the relaunch must restore, along with the 0.2
        // volume.
        int savedWidth = UnityEngine.Screen.width;

        Session.Launch(keepData: true);
        Session.Do("wait 5");
        Assert.Equal(savedWidth, UnityEngine.Screen.width);
        Assert.Equal(0.2f, AudioListener.volume, 3);
        Session.NoExceptions();
    }

    [Fact]
    public void Settings_BackWithEscapeDiscardsAndReturnsToHall()
    {
        Session.LaunchToHall();
        // Three Downs focus the full-screen row, and Right turns full screen off.
        Session.Do("click ButtonSetting\nwait 1\npress DownArrow\npress DownArrow\npress DownArrow\npress RightArrow");
        Assert.False(UnityEngine.Screen.fullScreen);
        // The first Escape raises the unsaved-changes question and the second declines it. The
        // change is discarded and full screen comes back.
        Session.Do("press Escape\nwait 0.5\npress Escape\nwait 1");
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.Contains("[click ButtonNewGame]", Session.Screen());
        Session.NoExceptions();
    }

    [Fact]
    public void Achievements_ListLockedAndHiddenAndHoverShowsDetails()
    {
        Session.LaunchToHall();
        Session.Do("click ButtonAchievement\nwait 0.5");
        string screen = Session.Screen();
        // Five achievement slots are listed, and at least one hidden slot shows its name as ?.
        Assert.Equal(5, System.Text.RegularExpressions.Regex.Matches(screen, "Slots/Slot/Name").Count);
        Assert.Contains("Slots/Slot/Name: ?", screen);

        Session.Do("hover Slot 2");
        screen = Session.Screen();
        // Hovering a locked slot that is not hidden shows its real name and description, with
        // Locked as the date.
        Assert.Contains("Panel_Achievement/Info/Date: Locked", screen);
        Assert.Matches("Panel_Achievement/Info/Name: [^?]", screen);
        Assert.Matches("Panel_Achievement/Info/Description: .+", screen);

        Session.Do("click ButtonBack\nwait 0.5");
        Assert.Contains("[click ButtonNewGame]", Session.Screen());
        Session.NoExceptions();
    }

    [Fact]
    public void Quit_FromHallEndsTheProgram()
    {
        Session.LaunchToHall();
        Session.Do("click ButtonQuit");
        // Quitting from the hall needs no confirmation.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Quit_FromPauseMenuAsksFirst()
    {
        Session.LaunchToGame();
        Session.Do("press Escape\nwait 1\nclick ButtonQuit\nwait 0.2");
        // From the pause menu, Quit only opens a confirmation; the quit is requested after Submit.
        Assert.False(Engine.QuitRequested);
        Assert.Contains("[click ButtonSubmit]", Session.Screen());
        Session.Do("click ButtonSubmit");
        Assert.True(Engine.QuitRequested);
    }
}
