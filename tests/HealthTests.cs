/*
 * Checks the player's Health and Stamina components in two ways. Two tests play the game scene
 * through TestGame input commands and compare each component with its UI slider. The other two
 * build a bare component after Engine.Reset and drive it with direct calls and single Engine.Frame
 * steps. The stamina numbers assume frames of 1/60 s, which the asserts on either side of
 * recoveryTime bear out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HealthTests
{
    // A jump does not hurt, a long fall does; the health bar follows.
    [Fact]
    public void LongFallHurts()
    {
        using TestGame game = new TestGame();
        game.Play();
        VoxelPlayerController vpc = VoxelPlayerController.current;
        Health health = vpc.GetComponent<Health>();
        // After a plain jump and 90 frames of landing, health must still be the full 100.
        game.Run("press Jump", "frames 90");
        Assert.Equal(100, health.value);
        // Lifting the player 18 units makes the next 150 frames a long fall that ends on the
        // ground.
        vpc.transform.position += Vector3.up * 18;
        game.Run("frames 150");
        Assert.True(vpc.isGrounded);
        Assert.InRange(health.value, 50, 90);
        Assert.Equal(health.value, PlayerController.current.healthBar.value);
    }

    // Sprinting and attacking spend stamina; out of stamina the player walks slowly until it recovers.
    [Fact]
    public void StaminaSpentAndRecovered()
    {
        using TestGame game = new TestGame();
        game.Play();
        Transform player = VoxelPlayerController.current.transform;
        Stamina stamina = player.GetComponent<Stamina>();
        Slider bar = PlayerController.current.staminaBar;
        game.Run("hold Sprint", "frames 20");
        Assert.Equal(90, stamina.value, 1);
        // Takes the first EnemySpawner found among Engine.Objects and puts one of its enemies 3
        // units in +z of the player, so the Mouse0 press has something to attack.
        Object.Instantiate(Engine.Objects.Select(g => g.GetComponent<EnemySpawner>()).First(s => s != null).enemyPrefab, player.position + new Vector3(0, 0, 3), Quaternion.identity);
        game.Run("press Mouse0");
        // The attack lowers stamina from 90 to 79.5 within that one Run, and the bar shows the
        // same value.
        Assert.Equal(79.5f, stamina.value, 1);
        Assert.Equal(stamina.value, bar.value);

        // 170 more sprint frames use up what is left before Sprint is released.
        game.Run("frames 170", "release Sprint");
        Assert.Equal(0, stamina.value);
        // With stamina at 0, 30 frames of walking cover about 1 unit; after recovery the same walk
        // covers about 2.
        Assert.Equal(1, Walk(game, player, 30), 1);
        game.Run("frames 150");
        Assert.InRange(stamina.value, 4, 20);
        Assert.Equal(stamina.value, bar.value);
        Assert.Equal(2, Walk(game, player, 30), 1);
    }

    /// <summary>
    /// Holds the horizontal axis for the given number of frames and returns the straight-line
    /// distance the player moved.
    /// </summary>
    static float Walk(TestGame game, Transform player, int frames)
    {
        Vector3 from = player.position;
        game.Run("axis Horizontal 1", "frames " + frames, "axis Horizontal 0");
        return Vector3.Distance(from, player.position);
    }

    // Rule: hits are clamped to what is left, never heal, kill once; an aligned attacker does nothing.
    [Fact]
    public void HealthClampDeathAndAlignment()
    {
        // Clears the engine state without loading a scene, so the Health component is used on its
        // own.
        Engine.Reset();
        Health health = new GameObject("Target").AddComponent<Health>();
        health.value = 5;
        health.alignedWith = new[] { "Enemy" };
        List<float> changes = new List<float>();
        List<string> deaths = new List<string>();
        health.HealthChanged += info => changes.Add(info.difference);
        health.Died += info => deaths.Add(info.murderer);
        // "Enemy" is in alignedWith, so this hit changes nothing; the -4 hit that follows would
        // heal, but the value stays 5.
        health.Hit(new HitInfo(3, "Enemy"));
        health.Hit(new HitInfo(-4, "Player"));
        Assert.Equal(5, health.value);
        health.Hit(new HitInfo(8, "Player"));
        health.Hit(new HitInfo(1, "Player"));
        Assert.Equal(0, health.value);
        Assert.True(health.isDead);
        // Exactly two events: the healing hit clamped to 0 and the 8-point hit clamped to the 5
        // left. The aligned hit and the hit after death raise none.
        Assert.Equal(new[] { 0f, 5f }, changes);
        Assert.Equal(new[] { "Player" }, deaths);
    }

    // Rule: stamina recovers at recoverySpeed up to its start, not in a frame it was spent; once empty it waits recoveryTime.
    [Fact]
    public void StaminaRecovery()
    {
        Engine.Reset();
        Stamina stamina = new GameObject("Runner").AddComponent<Stamina>();
        stamina.startingValue = 20;
        stamina.recoverySpeed = 6;
        stamina.recoveryTime = 1;
        int outs = 0, backs = 0;
        stamina.StaminaChanged = v => { };
        stamina.StaminaOut = () => outs++;
        stamina.StaminaPositive = () => backs++;
        Engine.Frame();
        stamina.StaminaChange(-5);
        // The frame in which 5 is spent adds no recovery, so the value is exactly 15.
        Engine.Frame();
        Assert.Equal(15, stamina.value);
        for (int i = 0; i < 30; i++) Engine.Frame();
        // 30 frames are 0.5 s at recoverySpeed 6, so 15 + 3 = 18.
        Assert.Equal(18, stamina.value, 2);
        for (int i = 0; i < 60; i++) Engine.Frame();
        // 60 more frames would add 6, but the value stops at startingValue 20.
        Assert.Equal(20, stamina.value);

        // Spending 30 from 20 leaves 0, not -10, and raises StaminaOut once.
        stamina.StaminaChange(-30);
        Assert.Equal((0f, 1, 0), (stamina.value, outs, backs));
        // 59 frames are still short of the 1 s recoveryTime, so neither recovery nor
        // StaminaPositive has started.
        for (int i = 0; i < 59; i++) Engine.Frame();
        Assert.Equal((0f, 0), (stamina.value, backs));
        for (int i = 0; i < 2; i++) Engine.Frame();
        Assert.Equal(1, backs);
        for (int i = 0; i < 30; i++) Engine.Frame();
        // About 0.5 s of recovery at 6 per second gives close to 3; the range allows for the frame
        // in which recovery began.
        Assert.InRange(stamina.value, 2.5f, 3.1f);
    }
}
