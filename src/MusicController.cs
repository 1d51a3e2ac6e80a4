/*
 * Persistent singleton that crossfades two exposed mixer volumes, StealthVol and FightVol,
 * according to fightMode. StartFightMode sets the flag and starts the fight clip, and Update eases
 * both volumes toward their targets each frame. Once fight mode ends and fight volume falls below
 * -50, the fight clip is stopped.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicController : MonoBehaviour
{
    public AudioMixer mixer;
    public AudioSource fightSource;
    private float defaultStealthVolume = 3;

    public bool fightMode = false;
    

    private static MusicController instance;
    public static MusicController Instance
    {
        get
        {
            if(instance == null)
            {
                throw new System.InvalidOperationException("The singleton instance of MusicController must be initialized by the Unity Engine (i.e. the GameState prefab must be on every scene)");
            }

            return instance;

        }
    }

    private void Awake()
    {
        // The first instance survives scene loads; any later copy destroys its own GameObject,
        // leaving a single controller.
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        this.fightMode = false;
        instance.fightMode = false;

    }


    private void Start()
    {
        // Replaces the field's initial 3 with the mixer's current StealthVol, which then serves as
        // the stealth target level.
        this.mixer.GetFloat("StealthVol", out defaultStealthVolume);
        this.fightMode = false;
        instance.fightMode = false;
    }
    private float stealthVolumeVelocity;
    private float fightVolumeVelocity;

    private void Update()
    {
        var stealthVol = this.fightMode ? -100f : defaultStealthVolume;
        float oldStealthVol;
        this.mixer.GetFloat("StealthVol", out oldStealthVol);
        // Each frame moves StealthVol from its current value toward -100 in fight mode, or toward
        // the saved default otherwise, with a one-second smooth time either way.
        this.mixer.SetFloat("StealthVol", Mathf.SmoothDamp (oldStealthVol, stealthVol, ref this.stealthVolumeVelocity, this.fightMode ? 1f : 1f));

        var fightVolume = this.fightMode? 0 : -100;
         float oldFightVol;
        this.mixer.GetFloat("FightVol", out oldFightVol);
        // FightVol heads toward 0 with smooth time 0 while fighting, and back toward -100 over a
        // 5-second smooth time afterwards.
        this.mixer.SetFloat("FightVol", Mathf.SmoothDamp (oldFightVol, fightVolume, ref this.fightVolumeVelocity, this.fightMode ? 0f : 5f));

        if(!this.fightMode && oldFightVol < -50f && this.fightSource.isPlaying)
        {
            this.fightSource.Stop();
        }
    }

    public void StartFightMode()
    {
        // Guarding on the flag keeps repeated calls from restarting the fight clip.
        if(!this.fightMode)
        {
            this.fightMode = true;
            this.fightSource.Play();
        }
    }

    public void StartStealthMode()
    {
        this.fightMode = false;
    }
}
