/*
 * Scales incoming damage by damageFactor while Active, and notifies listeners such as Damageable
 * whenever Active flips so they can recompute their modifier state.
 */
using System.ComponentModel;
using UnityEngine;

public class DamageModifier : MonoBehaviour, INotifyPropertyChanged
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

    public bool initiallyActive = true;

    private bool active;
    public bool Active
    {
        get
        {
            return active;
        }

        set
        {
            // Equal values are ignored, so Start raises "Active" only when initiallyActive is
            // true, because the backing field starts false.
            if (active != value)
            {
                this.active = value;
                OnPropertyChanged("Active");
            }
        }
    }

    public float damageFactor = .3f;

    // Start is called before the first frame update
    void Start()
    {
        this.Active = this.initiallyActive;
    }

    public float DampenDamage(GameObject source, GameObject target, float rawDamage, float dampenDamage)
    {
        // The factor applies to the running value, not rawDamage: with factor .3, 10 becomes 3,
        // and a second such modifier makes it 0.9.
        return this.Active ? dampenDamage * this.damageFactor : dampenDamage;
    }
}
