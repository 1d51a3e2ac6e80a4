/*
 * Tests the game's components in small scenes. Make records each root object so Dispose can
 * destroy the whole scene and flush it with a zero-length Engine.Step. Each test runs one
 * Engine.Step after building so Awake and Start are done before the behaviour under test. Later
 * steps use chosen durations to check timers. Because the engine's scene and the singletons are
 * static, objects left behind by one test would otherwise run in the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// The stand-in's scene and clock are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, then the rules the jobs rest on. Each test builds its scene from the
/// game's classes as a scene would join them, runs it with Engine.Step, and destroys it after.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Only roots are kept, since Engine.Destroy takes each object's children along.
    /// </summary>
    private readonly List<GameObject> roots = new List<GameObject>();

    public void Dispose()
    {
        this.roots.ForEach(UnityEngine.Object.Destroy);
        // Zero seconds flushes the pending destructions without a FixedUpdate. A destroyed
        // singleton then compares equal to null, so the next test's GameState can claim the
        // instance in Awake.
        Engine.Step(0);
    }

    private GameObject Make(string name, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        if (parent)
        {
            gameObject.transform.parent = parent.transform;
        }
        else
        {
            this.roots.Add(gameObject);
        }
        return gameObject;
    }

    private static AnimatorControllerParameter[] Parameters(params string[] names)
    {
        return names.Select((name) => new AnimatorControllerParameter { name = name }).ToArray();
    }

    /// <summary>
    /// The GameState object with its controller and music, woken and started.
    /// </summary>
    private GameStateController MakeGameState(params float[] pillarMaxHitPoints)
    {
        var gameState = this.Make("GameState");
        var controller = gameState.AddComponent<GameStateController>();
        controller.pillarMaxHitPoints = pillarMaxHitPoints;
        var music = gameState.AddComponent<MusicController>();
        music.mixer = new AudioMixer();
        music.mixer.SetFloat("StealthVol", 0);
        music.mixer.SetFloat("FightVol", -100);
        music.fightSource = gameState.AddComponent<AudioSource>();
        // Wakes and starts both controllers without letting any time pass.
        Engine.Step(0);
        return controller;
    }

    /// <summary>
    /// The damage child is added before explosion, so GetComponentsInChildren returns their
    /// particle systems in that order.
    /// </summary>
    private GameObject MakePillar(int pillarIndex, PowerCableAI powerCable)
    {
        var pillar = this.Make("pillar");
        pillar.AddComponent<Damageable>();
        pillar.AddComponent<DamageModifier>();
        var pillarAI = pillar.AddComponent<PillarAI>();
        pillarAI.pillarIndex = pillarIndex;
        pillarAI.powerCable = powerCable;
        pillar.AddComponent<AudioSource>();
        pillar.AddComponent<MeshRenderer>();
        var damage = this.Make("damage", pillar);
        damage.AddComponent<ParticleSystem>();
        damage.AddComponent<DamageParticleEmitter>();
        var explosion = this.Make("explosion", pillar);
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<ExplosionParticleEmitter>();
        return pillar;
    }

    [Fact]
    public void ActiveModifiersScaleTheRunningDamage()
    {
        var target = this.Make("target");
        var damageable = target.AddComponent<Damageable>();
        var first = target.AddComponent<DamageModifier>();
        var second = target.AddComponent<DamageModifier>();
        var inactive = target.AddComponent<DamageModifier>();
        // This is set before the first step, so the modifier starts out inactive.
        inactive.initiallyActive = false;
        damageable.modifiers = new[] { first, second, inactive };
        Engine.Step(0.02f);

        damageable.TakeDamage(target, 10);

        // 99.1 is 0.9 below 100, so the two active modifiers together let through 0.9 of the 10
        // points, and the inactive one changes nothing.
        Assert.Equal(99.1f, damageable.HitPoints, 3);
    }

    [Fact]
    public void DeathFollowsTheDamageOnceAndReachesOnlyWhatDeclaresIt()
    {
        var pillar = this.Make("pillar");
        var damageable = pillar.AddComponent<Damageable>();
        var pillarSound = pillar.AddComponent<AudioSource>();
        var body = this.Make("body", pillar).AddComponent<Animator>();
        body.parameters = Parameters("takeDamage", "isDead");
        var aura = this.Make("aura", pillar).AddComponent<Animator>();
        var sprite = this.Make("sprite", pillar).AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite();
        var crate = this.Make("crate");
        var crateDamageable = crate.AddComponent<Damageable>();
        var crateSound = crate.AddComponent<AudioSource>();
        var events = new List<string>();
        damageable.Damage += (obj) => events.Add("Damage");
        damageable.Death += (obj) => events.Add("Death");
        Engine.Step(0.02f);

        // Three hits of 60, then a Kill on the already dead pillar, and a Kill on the crate, whose
        // events nothing listens to; the expected list fixes which events these raise and in what
        // order.
        damageable.TakeDamage(crate, 60);
        damageable.TakeDamage(crate, 60);
        damageable.TakeDamage(crate, 60);
        damageable.Kill();
        crateDamageable.Kill();

        Assert.Equal(new[] { "Damage", "Damage", "Death", "Damage" }, events);
        Assert.True(body.GetBool("takeDamage") && body.GetBool("isDead"));
        // Only the body declares the parameters, so the aura's animator must stay untouched.
        Assert.False(aura.GetBool("takeDamage") || aura.GetBool("isDead"));
        Assert.Null(sprite.sprite);
        Assert.True(pillarSound.isPlaying);
        // The pillar's own sound plays, not the sound of the crate that dealt the damage.
        Assert.False(crateSound.isPlaying);
        // Setting hit points on the dead pillar must throw; a negative maximum must throw, but
        // zero is accepted.
        Assert.Throws<InvalidOperationException>(() => damageable.HitPoints = 10);
        Assert.Throws<ArgumentOutOfRangeException>(() => crateDamageable.MaxHitPoints = -1);
        crateDamageable.MaxHitPoints = 0;
    }

    [Fact]
    public void AuraFollowsTheActiveModifiers()
    {
        var shielded = this.Make("shielded");
        var damageable = shielded.AddComponent<Damageable>();
        // The shield sits on another object; the aura follows the damageable's modifiers, not its
        // own object.
        var shield = this.Make("shield").AddComponent<DamageModifier>();
        damageable.modifiers = new[] { shield };
        var aura = this.Make("aura", shielded);
        var animator = aura.AddComponent<Animator>();
        animator.parameters = Parameters("Active");
        aura.AddComponent<AuraController>();
        Engine.Step(0.02f);
        Assert.True(animator.GetBool("Active"));

        shield.Active = false;
        // The animator changes at once, without a step.
        Assert.False(animator.GetBool("Active"));

        var spare = this.Make("spare shield").AddComponent<DamageModifier>();
        // The spare is stepped first so it is started before it is added.
        Engine.Step(0.02f);
        damageable.AddModifier(spare);
        Assert.True(animator.GetBool("Active"));
    }

    [Fact]
    public void PillarLoadsItsHitPointsFromTheGameStateAndDiesInSteps()
    {
        var gameState = this.MakeGameState(50);
        // The saved value is set before the pillar exists, so the pillar loads 30 of its 50
        // points.
        gameState.SetPillarHitPoints(0, 30);
        var cable = this.Make("cable");
        var cableAnimator = cable.AddComponent<Animator>();
        cableAnimator.parameters = Parameters("powerDown");
        var pillar = this.MakePillar(0, cable.AddComponent<PowerCableAI>());
        var damageable = pillar.GetComponent<Damageable>();
        var particles = pillar.GetComponentsInChildren<ParticleSystem>();
        var mesh = pillar.GetComponent<MeshRenderer>();
        Engine.Step(0.25f);
        Assert.Equal(50, damageable.MaxHitPoints);
        Assert.Equal(30, damageable.HitPoints);

        damageable.TakeDamage(cable, 10);
        // A hit writes back at once: 30 - 10 = 20.
        Assert.Equal(20, gameState.GetPillarHitPoints(0));
        Assert.True(particles[0].isPlaying);
        Assert.False(particles[1].isPlaying);

        damageable.TakeDamage(cable, 1000);
        Engine.Step(0.25f);
        // A hit of 1000 on 20 points is saved as 0, not as -980.
        Assert.Equal(0, gameState.GetPillarHitPoints(0));
        Assert.False(pillar.GetComponent<DamageModifier>().Active);
        Assert.True(cableAnimator.GetBool("powerDown"));
        Assert.True(particles[1].isPlaying);
        // Each quarter-second step brackets when the mesh is hidden and when the pillar is
        // destroyed.
        Engine.Step(0.25f);
        Assert.True(mesh.enabled);
        Engine.Step(0.25f);
        Assert.False(mesh.enabled);
        Engine.Step(0.25f);
        Assert.True(pillar);
        Engine.Step(0.25f);
        // The destroyed pillar is false through Object's implicit bool.
        Assert.False(pillar);
    }

    [Fact]
    public void PillarStartsAtItsMaximumDiesOnASavedZeroAndRejectsAnUnknownIndex()
    {
        var gameState = this.MakeGameState(50, 40);
        gameState.SetPillarHitPoints(1, 0);
        var unsaved = this.MakePillar(0, null).GetComponent<Damageable>();
        var fallen = this.MakePillar(1, null).GetComponent<Damageable>();
        Engine.Step(0.02f);
        Assert.Equal(50, unsaved.HitPoints);
        Assert.True(fallen.IsDead);

        // Index 2 is past the two entries. Call does not wrap exceptions, so the error reaches
        // Step as it is thrown. The awake and started flags are set before each call, so Dispose's
        // step does not throw again.
        this.MakePillar(2, null);
        Assert.Throws<InvalidProgramException>(() => Engine.Step(0.02f));
    }

    [Fact]
    public void PlayerHitShakesTheCameraTintsTheSpritesAndRegenerates()
    {
        // No pillars, but the controller is still needed for the player's regeneration rate.
        this.MakeGameState();
        var camera = this.Make("camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraComponent>();
        // Set before the first step, so the camera's Start records this as its rest position.
        var rest = camera.transform.localPosition = new Vector3(0, 1, -10);
        var player = this.Make("player");
        var damageable = player.AddComponent<Damageable>();
        player.AddComponent<PlayerAI>();
        var sprite = this.Make("sprite", player).AddComponent<SpriteRenderer>();
        Engine.Step(0.02f);
        Assert.Equal(new Color(1, 1, 1, 1), sprite.color);

        damageable.TakeDamage(player, 50);
        Engine.Step(0.02f);
        Assert.NotEqual(rest, camera.transform.localPosition);
        var fraction = damageable.HitPoints / damageable.MaxHitPoints;
        // The tint swings with a 0.3 s period, and its depth is the fraction of hit points lost:
        // at full health it stays at 1.
        var tint = 1 - (1 - fraction) * Math.Cos(Time.time * 2 * Math.PI / 0.3);
        Assert.Equal(tint, sprite.color.g, 3);
        Assert.Equal(tint, sprite.color.b, 3);

        var hitPoints = damageable.HitPoints;
        Engine.Step(1);
        // The shake dies away within 0.5 s, so after 1 s the camera is exactly at rest.
        Assert.Equal(rest, camera.transform.localPosition);
        // Regenerating 2 points a second for 1 s adds 2.
        Assert.Equal(hitPoints + 2, damageable.HitPoints, 1);
        Engine.Step(30);
        // Another 60 points would pass the maximum, so the hit points are expected to stop at 100.
        Assert.Equal(100, damageable.HitPoints);
    }

    [Fact]
    public void SightingAtANewPositionAlertsTheSightingEnemysWholeGroup()
    {
        var music = this.MakeGameState().GetComponent<MusicController>();
        var sighting = this.Make("sighting").AddComponent<LastPlayerSighting>();
        var enemies = this.Make("enemies");
        var guard = this.Make("guard", this.Make("patrol", enemies)).AddComponent<EnemyAI>();
        this.Make("sniper", this.Make("tower", enemies)).AddComponent<EnemyAI>();
        // This enemy is under a different root and must never be alerted.
        this.Make("stranger", this.Make("camp", this.Make("others"))).AddComponent<EnemyAI>();
        Engine.Step(0.02f);
        var log = new StringWriter();
        var output = Console.Out;
        // Debug.Log writes to the console, so this captures the alert lines; the finally restores
        // the console even if an assertion fails.
        Console.SetOut(log);
        try
        {
            sighting.SawPlayerAt(new Vector3(1, 0, 2), guard);
            Assert.True(music.fightMode && music.fightSource.isPlaying);
            music.StartStealthMode();
            // The same sighting again, after stealth mode, is expected to alert no one.
            sighting.SawPlayerAt(new Vector3(1, 0, 2), guard);
            Assert.False(music.fightMode);
            sighting.SawPlayerAt(new Vector3(1, 0, 2), enemies.transform);
            Assert.True(music.fightMode);
        }
        finally
        {
            Console.SetOut(output);
        }

        var alerted = log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // The first and third sightings each alert the guard and the sniper; the stranger never
        // appears.
        Assert.Equal(new[] { "guard is alerted", "sniper is alerted", "guard is alerted", "sniper is alerted" }, alerted);
    }

    [Fact]
    public void MusicCrossfadesAndTheGameStateCopiesDestroyThemselves()
    {
        var gameState = this.MakeGameState();
        var music = gameState.GetComponent<MusicController>();
        float stealthVolume;
        float fightVolume;
        music.StartFightMode();
        Engine.Step(0.1f);
        music.mixer.GetFloat("StealthVol", out stealthVolume);
        music.mixer.GetFloat("FightVol", out fightVolume);
        // Fight volume is full right away while stealth volume is still fading.
        Assert.InRange(stealthVolume, -99, -1);
        Assert.Equal(0, fightVolume);

        // Faded out for five seconds, FightVol is at -59, but was at -48 when the last frame began.
        music.StartStealthMode();
        for (int i = 0; i < 5; i++)
        {
            Engine.Step(1);
        }
        // After five seconds of fading the fight track is still playing; the sixth step stops it.
        Assert.True(music.fightSource.isPlaying);
        Engine.Step(1);
        Assert.False(music.fightSource.isPlaying);

        var musicCopy = this.Make("GameState");
        musicCopy.AddComponent<MusicController>();
        var gameStateCopy = this.Make("GameState");
        // Each copy finds an existing instance in Awake and destroys its own object, which the end
        // of the next step applies.
        gameStateCopy.AddComponent<GameStateController>();
        Engine.Step(0.02f);
        Assert.False(musicCopy);
        Assert.False(gameStateCopy);
        Assert.Same(music, MusicController.Instance);
        Assert.Same(gameState, GameStateController.Instance);
    }

    [Fact]
    public void ChildLookUpsSearchDirectChildrenInOrder()
    {
        var parent = this.Make("parent");
        var first = this.Make("first", parent);
        var second = this.Make("second", parent);
        var third = this.Make("third", parent);
        second.tag = third.tag = "Enemy";
        this.Make("grandchild", first).tag = "Player";

        // Only direct children are searched, and in order, so second wins over third and the
        // grandchild is not found.
        Assert.Same(second, parent.FindTaggedChild("Enemy"));
        Assert.Null(parent.FindTaggedChild("Player"));
        Assert.Same(first, parent.FindChild((child) => child.name != "second"));
        Assert.Null(parent.FindChild((child) => child.name == "grandchild"));
        Assert.Equal(new[] { first.transform, second.transform, third.transform }, parent.transform.GetFirstLevelChildren());
    }
}
