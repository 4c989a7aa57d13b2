/*
 * Tests ManagerSound: one-shot effects, numbered channels that queue sounds, pause and fade-out,
 * muting and global volume, and narration lookup by language. Each fact starts the app in the
 * constructor, then checks AudioSource objects, channel numbers, volumes and the
 * LifecycleTests.Playing summary.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests : World
{
    /// <summary>
    /// xUnit creates a new instance for every fact, so each one starts the app fresh.
    /// </summary>
    public SoundTests() => StartApp();

    static AudioSource[] Sources => Object.FindObjectsOfType<AudioSource>();

    [Fact]
    public void An_effect_plays_once_and_its_source_goes()
    {
        ManagerSound.PlayEffect(Clip("pop", 0.5f));
        // A null clip adds no source, so exactly one source is playing.
        ManagerSound.PlayEffect(null);
        Assert.True(Sources.Single().isPlaying);
        Engine.Run(0.6f);
        Assert.Empty(Sources);
    }

    [Fact]
    public void Sounds_on_one_channel_wait_their_turn()
    {
        ManagerSoundSource first = ManagerSound.PlaySound(Clip("a"), false, 5, ManagerSound.GROUP_EFFECTS, 1);
        ManagerSoundSource second = ManagerSound.PlaySound(Clip("b"), false, 5, ManagerSound.GROUP_EFFECTS, 1);
        // Channel 5 is taken and b waits for it, so c, asking for the first free channel, gets
        // channel 1.
        ManagerSoundSource free = ManagerSound.PlaySound(Clip("c"), false, ManagerSound.CH_FIRST_FREE, ManagerSound.GROUP_EFFECTS, 1);
        Assert.Equal(1, free.channel);
        Assert.Equal("a,c", LifecycleTests.Playing);
        Engine.Run(1.1f);
        // Once a finishes, b takes over channel 5.
        Assert.Equal("b", LifecycleTests.Playing);
    }

    [Fact]
    public void A_paused_loop_stays_paused_then_resumes_and_a_fade_out_hands_the_channel_on()
    {
        ManagerSoundSource loop = ManagerSound.PlaySound(Clip("loop"), true, 3, ManagerSound.GROUP_EFFECTS, 1);
        ManagerSound.PlaySound(Clip("next"), false, 3, ManagerSound.GROUP_EFFECTS, 1);
        // While the loop is paused it keeps channel 3, so next cannot start and nothing plays.
        loop.Pause(true);
        Engine.Run(3);
        Assert.Equal("", LifecycleTests.Playing);
        loop.Pause(false);
        Engine.Run(2.5f);
        Assert.Equal("loop", LifecycleTests.Playing);

        // A 2-second fade has the volume at half after 1 second. When the fade ends, the waiting
        // sound gets the channel.
        loop.Stop(true, 2);
        Engine.Run(1);
        Assert.Equal(0.5f, loop.source.volume, 1);
        Engine.Run(1.1f);
        Assert.Equal("next", LifecycleTests.Playing);
    }

    [Fact]
    public void A_muted_player_hears_no_background_and_volumes_reach_playing_sounds()
    {
        // The muted setting is saved and the app restarted, so the new session starts muted.
        ManagerUser.UserInfo.Muted = true;
        ManagerUser.dataSave();
        Restart();
        StartApp();
        ManagerSoundSource music = ManagerSound.PlaySound(Clip("music"), true, 9, ManagerSound.GROUP_BACKGROUND, 1);
        ManagerSoundSource slide = ManagerSound.PlaySound(Clip("slide"), true, ManagerSound.CH_FIRST_FREE, ManagerSound.GROUP_EFFECTS, 2);
        Assert.Equal(0, music.source.volume);
        ManagerSound.SetGlobalVolume(0.5f);
        // slide was requested at volume 2, so the 0.5 global volume leaves it at 1.
        Assert.Equal(1, slide.source.volume);
    }

    [Fact]
    public void Narrations_follow_the_language_and_an_unknown_code_changes_nothing()
    {
        AudioClip hello = Clip("hello");
        // The Spanish narration is the clip with the same name under Narrations/es.
        AudioClip spanish = Resources.LoadAll<AudioClip>("Narrations/es").Single(c => c.name == "hello");
        Assert.NotSame(spanish, ManagerSound.FindNarration(hello));
        ManagerUser.languageChange("es");
        Assert.Same(spanish, ManagerSound.FindNarration(hello));
        ManagerUser.languageChange("xx");
        // An unknown code leaves the saved language as "es".
        Assert.Equal("es", ManagerUser.dataLoad().Language);
        Assert.Same(spanish, ManagerSound.FindNarration(hello));
        AudioClip untranslated = Clip("bye");
        // A clip with no translation returns itself.
        Assert.Same(untranslated, ManagerSound.FindNarration(untranslated));
    }
}
