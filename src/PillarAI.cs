/*
 * Ties a pillar to its Damageable and to per-pillar hit points stored in GameStateController.
 * Registered pillars load their maximum and current hit points at Start and write hit points back
 * on every hit. Update handles death once: it stores zero, deactivates the DamageModifier and
 * powers down the linked cable. It then runs a one-second explosion sequence that destroys the
 * object.
 */
using System.Collections;
using UnityEngine;

public class PillarAI : MonoBehaviour
{

    /// <summary>
    /// Sentinel meaning the pillar has no slot in GameStateController; such pillars skip every load
    /// and store.
    /// </summary>
    public const int UnregisteredPillar = -1;
    public int pillarIndex = UnregisteredPillar;

    public PowerCableAI powerCable;
    private GameStateController gameStateController;

    private Damageable damageable;
    private DamageModifier damageModifier;
    private bool deathAck;

    private DamageParticleEmitter damageParticleEmitter;
    private ExplosionParticleEmitter explosionParticleEmitter;
    private MeshRenderer meshRenderer;

    // Start is called before the first frame update
    void Start()
    {
        gameStateController = GameStateController.Instance;
        damageable = GetComponent<Damageable>();
        damageModifier = GetComponent<DamageModifier>();
        deathAck = false;

        damageParticleEmitter = GetComponentInChildren<DamageParticleEmitter>();
        explosionParticleEmitter = GetComponentInChildren<ExplosionParticleEmitter>();
        meshRenderer = GetComponent<MeshRenderer>();


        // Only indexes at or past PillarCount are rejected; the sentinel skips this check.
        if (this.pillarIndex != UnregisteredPillar && this.gameStateController.PillarCount <= this.pillarIndex)
        {
            throw new System.InvalidProgramException("Invalid pillar identifier. The pillar index must be within the know pillar indexes in the Game State Controller");
        }

        if (damageable)
        {
            damageable.Damage += Damageable_Damage;

            if (this.pillarIndex != UnregisteredPillar)
            {
                damageable.MaxHitPoints = this.gameStateController.GetPillarMaxHitPoints(this.pillarIndex);
                // MaxHitPoints is set first, and a stored value of zero or less kills the
                // Damageable right here, which Update then handles.
                damageable.HitPoints = this.gameStateController.GetPillarHitPoints(pillarIndex);
            }

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Death is polled rather than taken from the Death event, and deathAck limits the handling
        // to the first frame it is seen.
        if (damageable && damageable.IsDead && !this.deathAck)
        {

            if (this.pillarIndex != UnregisteredPillar)
            {
                gameStateController.SetPillarHitPoints(this.pillarIndex, 0);
            }

            if (damageModifier)
            {
                damageModifier.Active = false;
            }


            if (powerCable)
            {
                powerCable.TriggerPowerDown();
            }

            StartCoroutine(this.DeathAnimation());

            this.deathAck = true;
        }
    }

    private void Damageable_Damage(Damageable obj)
    {
        if (this.pillarIndex != UnregisteredPillar)
        {
            // Damage fires before the death check, so a value at or below zero can be stored here;
            // Update later overwrites it with 0.
            gameStateController.SetPillarHitPoints(this.pillarIndex, obj.HitPoints);
        }

        this.damageParticleEmitter.Play();
    }



    private void OnDestroy()
    {
        if (damageable != null)
        {
            damageable.Damage -= this.Damageable_Damage;
        }
    }

    private IEnumerator DeathAnimation()
    {
        this.explosionParticleEmitter.Play();
        // Explosion first, mesh hidden after half a second, object destroyed half a second later.
        yield return new WaitForSeconds(.5f);
        this.meshRenderer.enabled = false;
        yield return new WaitForSeconds(.5f);
        Destroy(this.gameObject);
    }
}
