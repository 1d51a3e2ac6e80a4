using UnityEngine;

/// <summary>
/// Persistent singleton on the GameState object that keeps each pillar's hit points by index and
/// the player's regeneration rate.
/// </summary>
public class GameStateController : MonoBehaviour
{
    public float[] pillarMaxHitPoints;

    /// <summary>
    /// Hit points the player regains per second.
    /// </summary>
    public float playerRegenRate = 2;

    private float[] pillarHitPoints;

    private static GameStateController instance;
    public static GameStateController Instance
    {
        get
        {
            if (instance == null)
            {
                throw new System.InvalidOperationException("The singleton instance of GameStateController must be initialized by the Unity Engine (i.e. the GameState prefab must be on every scene)");
            }

            return instance;
        }
    }

    private void Awake()
    {
        // The first instance survives scene loads, and later copies destroy their own GameObject.
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
            // Each pillar starts at its maximum.
            this.pillarHitPoints = (float[])this.pillarMaxHitPoints.Clone();
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public int PillarCount
    {
        get
        {
            return this.pillarMaxHitPoints.Length;
        }
    }

    public float GetPillarMaxHitPoints(int index)
    {
        return this.pillarMaxHitPoints[index];
    }

    public float GetPillarHitPoints(int index)
    {
        return this.pillarHitPoints[index];
    }

    public void SetPillarHitPoints(int index, float value)
    {
        this.pillarHitPoints[index] = value;
    }
}
