/*
 * Drives the player's feedback from its Damageable: shakes the camera on each hit, tints sprites
 * with a pulse that grows as health drops, and regenerates hit points each physics step.
 */
using System.Linq;
using UnityEngine;

public class PlayerAI : MonoBehaviour
{
    private const float CameraShakeAmplitude = 2f;
    
    private GameStateController gameStateController;
    private Damageable damageable;
    private SpriteRenderer[] renderers;

    // Start is called before the first frame update
    void Start()
    {
        this.damageable = this.GetComponent<Damageable>();
        this.gameStateController = GameStateController.Instance;
        renderers = GetComponentsInChildren<SpriteRenderer>();
        damageable.Damage += Damageable_Damage;
    }

    private void OnDestroy()
    {
        damageable.Damage -= Damageable_Damage;
    }

    
    private void Damageable_Damage(Damageable obj)
    {
        var cameraComponent = Camera.main.GetComponent<CameraComponent>();
        if(cameraComponent)
        {
            cameraComponent.Shake(CameraShakeAmplitude);
        }
    }

    private void Update()
    {
        var healthFraction = this.damageable.HitPoints / this.damageable.MaxHitPoints;
        // Pulses with a 0.3-second period and amplitude 1 - healthFraction: full health stays at 1
        // (white), while half health swings between 0.5 and 1.5 on green and blue.
        var healthAnimation = (1 - (1 - healthFraction) * Mathf.Cos(Time.time * 2f * Mathf.PI / 0.3f));

        this.renderers.ToList().ForEach((renderer) => renderer.color = new Color(1, healthAnimation, healthAnimation, 1));

    }
    private void FixedUpdate()
    {
        // The dead check matters because the HitPoints setter throws once dead; regeneration is
        // capped at MaxHitPoints.
        if(!this.damageable.IsDead)
        {
            this.damageable.HitPoints = Mathf.Min(damageable.HitPoints + this.gameStateController.playerRegenRate * Time.fixedDeltaTime, damageable.MaxHitPoints);
        }
    }
}
