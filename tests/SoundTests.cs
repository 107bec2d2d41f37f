/*
 * Tests SoundManager's three sources (music, ambience and effects), its timed fades, the cycling
 * effects, the in-game track and the saved mute setting. Listen clears the list and hooks
 * Engine.Output so only "[sound] " lines are kept, with the prefix removed. Whole play and stop
 * sequences can then be compared in order. The Sound and Clip helpers give short access to the
 * manager and to clips under Audio/.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    readonly List<string> played = new List<string>();

    static SoundManager Sound { get { return SoundManager.instance; } }

    static AudioClip Clip(string path) { return Resources.Load<AudioClip>("Audio/" + path); }

    void Listen()
    {
        played.Clear();
        // 8 is the length of "[sound] ", so only the "Source action path" part is kept.
        Engine.Output = text => { if (text.StartsWith("[sound] ")) { played.Add(text.Substring(8)); } };
    }

    [Fact]
    public void NewGamePlaysTheTutorialSoundsAndGivesBackTheAmbience()
    {
        Assert.Equal("Audio/Music/mainmenu", Sound.musicSource.clip.name);
        Assert.True(Sound.musicSource.isPlaying);
        // Forest ambience is started before the new game so the expected sequence shows the
        // tutorial stopping it for home and starting it again at the end.
        Sound.PlayAmbient(Clip("Ambience/forest"));
        Listen();
        NewGame();
        Assert.Equal(new[]
        {
            "Music stop Audio/Music/mainmenu", "Music play Audio/Music/ingame1",
            "Music stop Audio/Music/ingame1", "Music play Audio/Music/intro",
            "Ambience stop Audio/Ambience/forest", "Ambience play Audio/Ambience/home",
            "Effects play Audio/Sfx/Events/page", "Ambience stop Audio/Ambience/home", "Music stop Audio/Music/intro",
            "Music play Audio/Music/ingame2", "Ambience play Audio/Ambience/forest",
        }, played);
        // The ambience volume must be back to full after the tutorial swaps ambience.
        Assert.Equal(1f, Sound.ambientSource.volume);
    }

    [Fact]
    public void ClickDuringADialogueEndsTheFade()
    {
        Input("click StartButton");
        // A 60-second fade would outlast the test, so the click is what must end it, leaving the
        // music stopped and no fade running.
        Sound.StopMusic(60);
        Input("click");
        Assert.False(Sound.fadeInProgress);
        Assert.False(Sound.musicSource.isPlaying);
    }

    [Fact]
    public void BookButtonPlaysItsClip()
    {
        NewGame();
        Listen();
        Input("click BookButton");
        Assert.Contains("Effects play Audio/Sfx/book_open", played);
    }

    [Fact]
    public void SavedMusicSettingMutesTheMusicOnly()
    {
        NewGame();
        // The disabled setting is saved by leaving to the menu, then reset to true in memory so
        // Restart has to load false from the save. The loaded value is captured and set back to
        // true before the asserts.
        GameData.musicEnabled = false;
        Input("click BackButton");
        GameData.musicEnabled = true;
        Restart();
        bool saved = GameData.musicEnabled;
        GameData.musicEnabled = true;
        Assert.False(saved);
        Assert.True(Sound.musicSource.mute);
        Assert.False(Sound.ambientSource.mute || Sound.efxSource.mute);
    }

    [Fact]
    public void FadesReachTheirEndAfterTheFadeTime()
    {
        // Over a 1-second fade-in, the volume at 0.5 s lies between 0.3 and 0.7. By 1.1 s the fade
        // is over and the volume is 1.
        Sound.PlayMusic(Clip("Music/intro"), 1);
        Input("wait 0.5");
        Assert.True(Sound.fadeInProgress);
        Assert.InRange(Sound.musicSource.volume, 0.3f, 0.7f);
        Input("wait 0.6");
        Assert.False(Sound.fadeInProgress);
        Assert.Equal(1f, Sound.musicSource.volume);

        // A fade-out keeps the source playing halfway through and stops it only once the fade time
        // has passed.
        Sound.StopMusic(1);
        Input("wait 0.5");
        Assert.True(Sound.musicSource.isPlaying);
        Input("wait 0.6");
        Assert.False(Sound.musicSource.isPlaying);
        Assert.False(Sound.fadeInProgress);

        Sound.PlayMusic(Clip("Music/intro"));
        Sound.StopMusic(1);
        // A new play request during a fade-out overrides the pending stop, so the music is still
        // playing after the fade time.
        Sound.PlayMusic(Clip("Music/intro"));                          // asked for again while it fades out
        Input("wait 1.1");
        Assert.True(Sound.musicSource.isPlaying);
    }

    [Fact]
    public void OrderedSfxPlaysTheNextClipEachCall()
    {
        AudioClip[] clips = { Clip("Sfx/Forest/steps1"), Clip("Sfx/Forest/steps2") };
        Listen();
        // Two clips and three calls give steps1, steps2 and then steps1 again.
        for (int i = 0; i < 3; i++)
        {
            Sound.PlayOrderedSfx(clips);
        }
        Assert.Equal(new[] { "Effects play Audio/Sfx/Forest/steps1", "Effects play Audio/Sfx/Forest/steps2", "Effects play Audio/Sfx/Forest/steps1" }, played);
    }

    [Fact]
    public void IngameMusicKeepsPlayingItsTrack()
    {
        NewGame();
        Listen();
        // While the in-game track is already playing, the call emits no sound events. After the
        // intro has replaced it, the call switches to ingame3.
        Sound.PlayIngameMusic();
        Assert.Empty(played);
        Sound.PlayMusic(Clip("Music/intro"));
        Sound.PlayIngameMusic();
        Assert.Equal("Audio/Music/ingame3", Sound.musicSource.clip.name);
    }
}
