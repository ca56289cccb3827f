/*
 * Check the settings panel's music and effect toggles, and which clip each audio source plays at
 * home, in play and on death.
 */
using Xunit;

public class SettingsTests
{
    [Fact]
    public void TheSettingsButtonOpensAndClosesTogglesThatMuteAndStartingAGameClosesIt()
    {
        var game = TestGame.Start();
        game.Do("click SettingBtn");
        Assert.Equal("off", game.Line("Toggle MusicToggle "));

        // These clicks mute both sources but leave the BG clip playing; a second music click
        // unmutes it.
        game.Do("click MusicToggle", "click EffectToggle");
        Assert.Equal("clip BG playing muted", game.Line("Audio BGAudioSource: "));
        Assert.StartsWith("clip none stopped muted", game.Line("Audio EffectAudioSource: "));
        game.Do("click MusicToggle");
        Assert.Equal("clip BG playing", game.Line("Audio BGAudioSource: "));

        game.Do("click SettingBtn");
        Assert.Null(game.Line("Toggle MusicToggle "));
        // Starting a game closes the reopened panel, and the effect mute stays on afterwards.
        game.Do("click SettingBtn", "click StartGameBtn");
        Assert.Null(game.Line("Toggle MusicToggle "));
        Assert.StartsWith("clip none stopped muted", game.Line("Audio EffectAudioSource: "));
    }

    [Fact]
    public void HomePlaysBGAGamePlaysGameButtonsAndEffectsPlayOnceAndDeathStopsTheMusic()
    {
        var game = TestGame.StartLevel2();
        Assert.Equal("clip BG playing", game.Line("Audio BGAudioSource: "));

        game.Do("click StartGameBtn");
        Assert.Equal("clip Game playing", game.Line("Audio BGAudioSource: "));
        // Pressing a button plays the Btn one-shot at pitch 1.00.
        Assert.Equal("clip none stopped, last one-shot Btn pitch 1.00", game.Line("Audio EffectAudioSource: "));

        // The same tap and waits that lose the run in PlayTests stop the Game clip and play Exp.
        game.Do("wait 1", "tap", "wait 2.5");
        Assert.Equal("clip Game stopped", game.Line("Audio BGAudioSource: "));
        Assert.EndsWith("last one-shot Exp pitch 1.00", game.Line("Audio EffectAudioSource: "));

        game.Do("click LostHomeBtn");
        Assert.Equal("clip BG playing", game.Line("Audio BGAudioSource: "));
    }
}
