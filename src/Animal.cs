/*
 * Base behaviour for animals driven by a StateKitLite state machine over the enum type T. Awake
 * caches the sprite renderer and animator. Each Update runs the state machine first, then counts a
 * single cooldown down by frame time, never below zero. Subclasses start the cooldown, poll
 * HasCooldownExpired and use the chance helpers for random actions.
 */
using System;
using Prime31.StateKitLite;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Animator))]
public class Animal<T> : StateKitLite<T>
    where T : struct, IConvertible, IComparable, IFormattable
{
    protected Animator Animator;
    protected SpriteRenderer Sprite;

    private float _cooldown;

    protected override void Awake()
    {
        base.Awake();
        
        Animator = GetComponent<Animator>();
        Sprite = GetComponent<SpriteRenderer>();
    }
    
    protected override void Update()
    {
        base.Update();
        
        DecreaseCooldown(Time.deltaTime);
    }
    
    protected void DecreaseCooldown(float value)
    {
        _cooldown = Mathf.Max(0, _cooldown - value);
    }
    
    protected void SetCooldown(float duration)
    {
        _cooldown = duration;
    }

    protected void SetCooldown(float minDuration, float maxDuration)
    {
        // The float overload of Random.Range can return any value from min to max, both ends
        // included.
        _cooldown = UnityEngine.Random.Range(minDuration, maxDuration);
    }

    protected bool HasCooldownExpired()
    {
        return _cooldown <= 0;
    }

    protected bool Chance(float chance)
    {
        // Random.value lies in 0..1, so a chance of 0 or less never fires.
        return UnityEngine.Random.value < chance;
    }

    protected void PerChance(float chance, Action action)
    {
        if (Chance(chance))
            action();
    }
}
