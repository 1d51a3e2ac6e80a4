/*
 * Keeps the "Active" bool on this object's Animator in step with the UnderModifierInfluence flag
 * of the Damageable found on this object or a parent, syncing once at Start and again on each
 * change notification.
 */
using UnityEngine;

public class AuraController : MonoBehaviour
{   
    private Animator animator;
    private Damageable damageable;

    // Start is called before the first frame update
    private void Start()
    {
        animator = GetComponent<Animator> ();
        damageable = GetComponentInParent<Damageable> ();
        // Subscribing before the initial read means a change raised later by the Damageable's own
        // Start is still caught, whichever Start runs first.
        damageable.PropertyChanged += Damageable_PropertyChanged;
        this.animator.SetBool ("Active", damageable.UnderModifierInfluence);
    }

    private void Damageable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "UnderModifierInfluence") {
            this.animator.SetBool ("Active", damageable.UnderModifierInfluence);
        }
    }

    private void OnDestroy()
    {
        damageable.PropertyChanged -= Damageable_PropertyChanged;
    }
}
