using UnityEngine;

/// <summary>
/// The cable that feeds a pillar. Its animator shows the power going down when the pillar dies.
/// </summary>
public class PowerCableAI : MonoBehaviour
{
    public void TriggerPowerDown()
    {
        this.GetComponent<Animator>().SetTrigger("powerDown");
    }
}
