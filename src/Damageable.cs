/*
 * Tracks hit points and death for a game object and lets DamageModifier components reduce incoming
 * damage. TakeDamage folds the raw amount through each modifier in array order and subtracts the
 * result. It then fires takeDamage animator triggers and the Damage event, and checks for death.
 * Kill marks the object dead once and runs HandleDeath, which updates animators and sprites before
 * raising Death. The object also watches each modifier's Active flag to keep
 * UnderModifierInfluence current for listeners such as an aura animator.
 */
using System;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

public class Damageable: MonoBehaviour, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }
    protected void OnPropertyChanged(string propertyName)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    private bool underModifierInfluence;
    public bool UnderModifierInfluence
    {
        get
        {
            return underModifierInfluence;
        }

        set
        {
            if (underModifierInfluence != value)
            {
                underModifierInfluence = value;
                OnPropertyChanged("UnderModifierInfluence");
            }
        }
    }

    private bool IsUnderModifierInfluence()
    {
        // True when at least one listed modifier is Active; an empty array gives false.
        return modifiers.Count() > 0 && modifiers.Any((DamageModifier modifier) => modifier.Active);
    }
    public DamageModifier[] modifiers;

    private float hitPoints;
    private bool dead;

    public float maxHitPoints = 100;


    public bool IsDead
    {
        get
        {
            return this.dead;
        }
    }

    public float MaxHitPoints
    {
        get
        {
            return this.maxHitPoints;
        }

        set
        {
            if(value < 0)
            {
                throw new ArgumentOutOfRangeException("value", "Max hit points should be positive");
            }

            this.maxHitPoints = value;
        }
    }

    public float HitPoints {
        get
        {
            return this.hitPoints;
        }

        set
        {
            // Writes to a dead object throw; a value of zero or less goes through CheckForDeath
            // into Kill, so setting HitPoints to 0 kills immediately.
            if(this.IsDead)
            {
                throw new System.InvalidOperationException("Damageable is dead");
            }

            this.hitPoints = value;
            this.CheckForDeath();
        }
    }

    public event Action<Damageable> Death;

    private void TriggerDeathEvent()
    {
        var snapshot = this.Death;
        if(snapshot != null)
        {
            snapshot(this);
        }
    }

    public event Action<Damageable> Damage;

    private void TriggerDamageEvent()
    {
        var snapshot = this.Damage;
        if(snapshot != null)
        {
            snapshot(this);
        }
    } 
    
    // Start is called before the first frame update
    private void Start()
    {
        // Overwrites hitPoints with maxHitPoints, so a HitPoints value another component writes
        // before this Start runs is replaced by the maximum.
        this.hitPoints = maxHitPoints;
        this.dead = false;

        this.UnderModifierInfluence = this.IsUnderModifierInfluence();

        // Only modifiers present at Start are subscribed here; ones added later are subscribed by
        // AddModifier.
        this.modifiers.ToList().ForEach((modifier) => modifier.PropertyChanged += Modifier_PropertyChanged);
    }

    private void OnDestroy()
    {
        this.modifiers.ToList().ForEach((modifier) => modifier.PropertyChanged -= Modifier_PropertyChanged);
    }

    private void Modifier_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Active")
        {
            this.UnderModifierInfluence = this.IsUnderModifierInfluence();
        }
    }

    public void TakeDamage(GameObject source, float rawDamage)
    {
        var effectiveDamage = this.ComputeEffectiveDamage(source, rawDamage);

        Debug.Log(source.name + " attack " + this.gameObject.name + " with " + rawDamage + " damages. Effective damage: " + effectiveDamage);

        // Subtracts from the field rather than through the HitPoints property, so damage on a dead
        // object does not throw; the Damage event still fires, and the !dead guard in
        // CheckForDeath keeps Kill from running again.
        this.hitPoints -= effectiveDamage;
        
        this.DoForEachAnimator((animator) => 
        {
            if(animator.parameters.Any((param) => param.name == "takeDamage"))
            {
                animator.SetTrigger("takeDamage");
            }
        });

        // Damage fires before the death check, so listeners see the reduced HitPoints, possibly
        // zero or below, while IsDead is still false.
        this.TriggerDamageEvent();
        this.CheckForDeath();
    }

    private void CheckForDeath()
    {
        if(hitPoints <= 0 && !dead)
        {
            this.Kill();
        }
    }

    private float ComputeEffectiveDamage(GameObject source, float rawDamage)
    {
        // Seeded with rawDamage, each modifier receives the previous result as dampenDamage, and
        // an empty array returns the raw amount unchanged; for example, 10 through two active .3
        // modifiers gives 3, then 0.9.
        return this.modifiers.ToList().Aggregate<DamageModifier, float>(rawDamage, (damage, modifier) => modifier.DampenDamage(source, this.gameObject, rawDamage, damage));
    }

    private void HandleDeath()
    {
        this.DoForEachAnimator((animator) =>
        {
            // Only animators that declare an isDead parameter are set, so others are skipped.
            if(animator.parameters.Any((param => param.name == "isDead")))
            {
                animator.SetBool("isDead", true);
            }
        });

        this.DoForEachSpriteRenderer((sr) =>
        {
            sr.sprite = null;
        });

        // Only an object named exactly "pillar" plays a sound here, and the AudioSource must be on
        // this same object.
        if(this.gameObject.name == "pillar")
        {
            this.GetComponent<AudioSource>().Play();
        }

        this.TriggerDeathEvent();
    }

    public void AddModifier(DamageModifier modifier)
    {
        // Grows the array by one and appends; adding the same modifier twice applies its factor
        // twice and subscribes its handler twice.
        Array.Resize<DamageModifier>(ref this.modifiers, this.modifiers.Length + 1);
        this.modifiers[this.modifiers.Length - 1] = modifier;
        modifier.PropertyChanged += Modifier_PropertyChanged;

        this.UnderModifierInfluence = this.IsUnderModifierInfluence();
    }

    public void Kill()
    {
        if (!dead)
        {
            Debug.Log(this.gameObject.name + " is dead");
            this.dead = true;
            this.HandleDeath();
        }

    }

    private void DoForEachAnimator(Action<Animator> handler)
    {
        Animator [] animators = this.GetComponentsInChildren<Animator>();
        foreach(Animator animator in animators) {
            handler(animator);
         }
    }

    private void DoForEachSpriteRenderer(Action<SpriteRenderer> handler)
    {
        SpriteRenderer [] renderers= this.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer renderer in renderers) {
            handler(renderer);
         }
    }
}
