/*
 * Builds one scene from the game's components and sets their fields the way a scene would, then
 * drives it with Engine.Step in 0.02 s frames. It prints the results of a series of scripted
 * events: a sighting, a hit on the core, the pillar's death, a hit on the player, and a return to
 * stealth music. Every object is created before the first Run, so every Awake comes before any
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

// Does the engine's part only: builds one scene from the game's classes, sets the fields a scene
// sets, and runs it frame by frame, printing what the game's other parts make of it.

GameObject Make(string name, GameObject parent = null)
{
    var gameObject = new GameObject(name);
    // The implicit bool of Object is false for both null and destroyed objects, so either case
    // makes a root object.
    if (parent)
    {
        gameObject.transform.parent = parent.transform;
    }
    return gameObject;
}

// Gives an animator a single declared parameter; the tests expect scripts to set only the
// parameters an animator declares.
AnimatorControllerParameter[] Declare(string name)
{
    return new[] { new AnimatorControllerParameter { name = name } };
}

void Run(float seconds)
{
    // Rounding makes the frame count a whole number, e.g. 0.1 s gives 5 frames and 1 s gives 50,
    // so a float quotient a little off cannot add or drop a frame; each frame is exactly one fixed
    // step, so FixedUpdate runs once per frame.
    for (int frame = 0; frame < Math.Round(seconds / Time.fixedDeltaTime); frame++)
    {
        Engine.Step(Time.fixedDeltaTime);
    }
}

void Show(string state)
{
    Console.WriteLine("  => " + state);
}

var gameState = Make("GameState");
var gameStateController = gameState.AddComponent<GameStateController>();
// This must be set before the first step, because GameStateController.Awake clones it as the
// starting hit points.
gameStateController.pillarMaxHitPoints = new float[] { 40 };
var music = gameState.AddComponent<MusicController>();
music.mixer = new AudioMixer();
music.mixer.SetFloat("StealthVol", 0);
music.mixer.SetFloat("FightVol", -100);
music.fightSource = gameState.AddComponent<AudioSource>();

var mainCamera = Make("Main Camera");
// Camera.main finds a camera only through this tag.
mainCamera.tag = "MainCamera";
mainCamera.AddComponent<Camera>();
mainCamera.AddComponent<CameraComponent>();

var player = Make("player");
var playerDamageable = player.AddComponent<Damageable>();
player.AddComponent<PlayerAI>();
var playerSprite = Make("sprite", player).AddComponent<SpriteRenderer>();

var cable = Make("power cable");
var cableAnimator = cable.AddComponent<Animator>();
cableAnimator.parameters = Declare("powerDown");
var powerCable = cable.AddComponent<PowerCableAI>();

var pillar = Make("pillar");
var pillarDamageable = pillar.AddComponent<Damageable>();
var shield = pillar.AddComponent<DamageModifier>();
var pillarAI = pillar.AddComponent<PillarAI>();
// Index 0 is the one entry in pillarMaxHitPoints; an index past the end is expected to throw on
// the first step.
pillarAI.pillarIndex = 0;
pillarAI.powerCable = powerCable;
pillar.AddComponent<AudioSource>();
var pillarMesh = pillar.AddComponent<MeshRenderer>();
var sparks = Make("sparks", pillar);
var sparksParticles = sparks.AddComponent<ParticleSystem>();
sparks.AddComponent<DamageParticleEmitter>();
var explosion = Make("explosion", pillar);
var explosionParticles = explosion.AddComponent<ParticleSystem>();
explosion.AddComponent<ExplosionParticleEmitter>();

var core = Make("core");
var coreDamageable = core.AddComponent<Damageable>();
// The core's only modifier is the pillar's shield, so the core's damage depends on whether the
// pillar is still alive.
coreDamageable.modifiers = new[] { shield };
var aura = Make("aura", core);
var auraAnimator = aura.AddComponent<Animator>();
auraAnimator.parameters = Declare("Active");
aura.AddComponent<AuraController>();

// Both enemies share the "enemies" root, so a sighting by the guard is expected to alert the
// sentry too.
var patrol = Make("patrol", Make("enemies"));
var guard = Make("guard", patrol).AddComponent<EnemyAI>();
Make("sentry", patrol).AddComponent<EnemyAI>();
var sighting = Make("last player sighting").AddComponent<LastPlayerSighting>();

// The first frames wake and start every component before any event.
Run(0.1f);
float stealthVolume, fightVolume;

Console.WriteLine("The guard sights the player:");
sighting.SawPlayerAt(new Vector3(4, 0, 2), guard);
Run(1f);
music.mixer.GetFloat("StealthVol", out stealthVolume);
music.mixer.GetFloat("FightVol", out fightVolume);
Show($"fight mode {music.fightMode}, fight track playing {music.fightSource.isPlaying}, StealthVol {stealthVolume:0.0}, FightVol {fightVolume:0.0}");

Console.WriteLine("The core takes a hit behind the pillar's shield:");
coreDamageable.TakeDamage(player, 20);
Show($"core {coreDamageable.HitPoints:0.0} hit points, aura {auraAnimator.GetBool("Active")}");

Console.WriteLine("The pillar is hit until it dies:");
Show($"pillar {pillarDamageable.HitPoints} of {pillarDamageable.MaxHitPoints} hit points, from the game state");
// With the 40 points from the game state and 15 points a hit, the loop ends after the third hit.
while (!pillarDamageable.IsDead)
{
    pillarDamageable.TakeDamage(player, 15);
    Run(0.1f);
}
Show($"sparks {sparksParticles.isPlaying}, explosion {explosionParticles.isPlaying}, power down {cableAnimator.GetBool("powerDown")}, shield {shield.Active}, aura {auraAnimator.GetBool("Active")}, saved hit points {gameStateController.GetPillarHitPoints(0)}");
Run(0.5f);
Show($"pillar mesh shown {pillarMesh.enabled}");
Run(0.5f);
Show(pillar ? "pillar still there" : "pillar gone");

Console.WriteLine("The core takes the same hit without the shield:");
coreDamageable.TakeDamage(player, 20);
Show($"core {coreDamageable.HitPoints:0.0} hit points");

Console.WriteLine("The player is hit, then regenerates:");
// One frame later the shake and tint are at their strongest. The camera's rest position is (0, 0,
// 0), and because the shake dies within 0.5 s it is back there after 2 s.
playerDamageable.TakeDamage(guard.gameObject, 30);
Run(0.02f);
Show($"player {playerDamageable.HitPoints:0.00} hit points, camera at {mainCamera.transform.localPosition}, sprite tint green and blue {playerSprite.color.g:0.00}");
Run(2f);
Show($"player {playerDamageable.HitPoints:0.00} hit points, camera at {mainCamera.transform.localPosition}");

Console.WriteLine("The music goes back to stealth:");
MusicController.Instance.StartStealthMode();
var fadeTime = 0f;
// The loop counts in 0.1 s steps until the fade-out stops the fight track.
while (music.fightSource.isPlaying)
{
    Run(0.1f);
    fadeTime += 0.1f;
}
music.mixer.GetFloat("StealthVol", out stealthVolume);
music.mixer.GetFloat("FightVol", out fightVolume);
Show($"fight track stopped after {fadeTime:0.0} s, StealthVol {stealthVolume:0.0}, FightVol {fightVolume:0.0}");
