using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stand-in's scene and clock are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, then the rules the jobs rest on. Each test builds its scene from the
/// game's classes as a scene would join them, runs it with Engine.Step, and destroys it after.
/// </summary>
public class GameTests : IDisposable
{
    private readonly List<GameObject> roots = new List<GameObject>();

    public void Dispose()
    {
        this.roots.ForEach(UnityEngine.Object.Destroy);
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

    [Fact]
    public void ActiveModifiersScaleTheRunningDamage()
    {
        var target = this.Make("target");
        var damageable = target.AddComponent<Damageable>();
        var first = target.AddComponent<DamageModifier>();
        var second = target.AddComponent<DamageModifier>();
        var inactive = target.AddComponent<DamageModifier>();
        inactive.initiallyActive = false;
        damageable.modifiers = new[] { first, second, inactive };
        Engine.Step(0.02f);

        damageable.TakeDamage(target, 10);

        Assert.Equal(99.1f, damageable.HitPoints, 3);
    }
}
