/*
 * Follows the background music over 12000 frames, watching the AudioSource for switches between
 * silence and playing. It records each silent gap and each clip that starts. It then checks the
 * gaps against minMaxDelay and that the clips repeat in a varied order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MusicTests
{
    // The scene's tracks play one at a time in random order, each followed by a silent gap.
    [Fact]
    public void TracksInRandomOrderWithGaps()
    {
        using TestGame game = new TestGame();
        game.Play();
        // Disables the first EnemySpawner so enemies play no part in the run.
        Engine.Objects.Select(g => g.GetComponent<EnemySpawner>()).First(s => s != null).enabled = false;
        BGMController bgm = BGMController.current;
        AudioSource music = bgm.musicSource;
        // Sorted names of all tracks, used as the full set in each later check.
        string[] all = bgm.musicTracks.Select(t => t.name).OrderBy(n => n).ToArray();
        List<string> played = new List<string>();
        List<float> gaps = new List<float>();
        float silentSince = Time.time, playingSince = 0;
        for (int i = 0; i < 12000; i++)
        {
            bool was = music.isPlaying;
            Engine.Frame();
            if (!was && music.isPlaying)
            {
                gaps.Add(Time.time - silentSince);
                played.Add(music.clip.name);
                playingSince = Time.time;
                // While a clip plays, musicTracks holds every other track: those names plus the
                // playing clip's name must give the full sorted set again.
                Assert.Equal(all, bgm.musicTracks.Select(t => t.name).Append(music.clip.name).OrderBy(n => n).ToArray());
            }
            else if (was && !music.isPlaying)
            {
                // With precision 0, the measured playing time must round to the clip length.
                Assert.Equal(music.clip.length, Time.time - playingSince, 0);
                silentSince = Time.time;
            }
        }
        // The first gap must be at least twice the minimum delay, less a 0.1 s tolerance. Later
        // gaps fall between the minimum and the maximum plus 0.1 s.
        Assert.InRange(gaps[0], bgm.minMaxDelay.x * 2 - 0.1f, bgm.minMaxDelay.y);
        Assert.All(gaps.Skip(1), g => Assert.InRange(g, bgm.minMaxDelay.x, bgm.minMaxDelay.y + 0.1f));
        Assert.True(played.Count >= 3);
        Assert.True(played.Distinct().Count() >= 2);
    }
}
