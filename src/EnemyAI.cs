using UnityEngine;

/// <summary>
/// An enemy that, once told the player is present, puts the game into fight mode.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    public void SignalPlayerPresence()
    {
        Debug.Log(this.gameObject.name + " is alerted");
        // Only the first enemy of an alerted group restarts the fight track.
        MusicController.Instance.StartFightMode();
    }
}
