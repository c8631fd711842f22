using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    public static AudioManager singleton;

    private bool shipEnginePreviousFast = false;
    private float shipEnginePitchSpeed = 0;
    private float shipEngineVolumeSpeed = 0;

    //Public means access from inspector
    public bool soundOn = true;

    // List of paused sources
    private List<AudioSource> pausedSources = new List<AudioSource>();
    private List<AudioSource> sourceList = new List<AudioSource>();

    AudioSource tunnelAudioSource;
    AudioSource oneShotAudioSource;
    AudioSource shipAudioSource;

    AudioSource trooperSirenAudioSource1;
    AudioSource trooperSirenAudioSource2;
    AudioSource trooperEngineAudioSource1;
    AudioSource trooperEngineAudioSource2;
    AudioSource trooperIncomingAudioSource;

    AudioSource effectAudioSource;

    AudioSource shieldAudioSource;
    AudioSource bustedrayAudioSource;
    AudioSource incapacitedshipAudioSource;


    public AudioClip tunnelSound;

    public AudioClip warmupEngine;
    public AudioClip engine;
    public AudioClip engineTransitionUp;
    public AudioClip engineTransitionDown;
    public AudioClip megaBoost;
    public AudioClip extSpeedCurve;
    public AudioClip intSpeedCurve;

    public AudioClip incapacited;
    public AudioClip incapacitorHitIntro;
    public AudioClip incapacitorHitOutro;
    public AudioClip accelerateOnIncapacited;
    private bool isTurboButtonOn = false;

    public AudioClip bustedray;
    public AudioClip bustRayIntro;

    public AudioClip impactIncapacitor;
    public AudioClip impactShieldBlocker;
    public AudioClip trooperExplode;

    // Sounds for pickudps
    public AudioClip regenShield;
    public AudioClip Shieldeffect;
    public AudioClip equipShield;
    public AudioClip unequipShield;
    public AudioClip equipMagnet;
    public AudioClip unequipMagnet;
    public AudioClip equipMegaBoost;
    public AudioClip unequipMegaBoost;

    // Sounds for Busted
    public AudioClip busted;
    public AudioClip[] bustedVoice;

    public AudioClip death;
    public AudioClip[] deathVoice;

    // Sounds for Escaped
    public AudioClip[] escaped;
    public AudioClip endWarmUp;
    public AudioClip newRecord;
    public AudioClip newItem;
    public AudioClip abandon;

    public AudioClip trooperIntro;
    public AudioClip[] trooperStartVoice;

    public AudioClip trooperSiren;
    public AudioClip trooperEngine;

    private Trooper trooperSiren1;
    private Trooper trooperSiren2;
    private Trooper trooperEngine1;
    private Trooper trooperEngine2;

    public AudioClip trooperIncoming;
    public AudioClip[] trooperIncomingVoice;


    public AudioClip menuOnClick;
    public AudioClip buyItem;
    public AudioClip switchPanel;
    // balance of sound volume of credit packet pick
    public AudioClip creditPick_1;
    public AudioClip creditPick_5;
    public AudioClip creditPick_10;
    //balance of engine
    public float enginePitchSlow = 1f;
    public float enginePitchFast = 1f;
    public float engineVolumeSlow = 1f;
    public float engineVolumeFast = 1f;

    public AudioClip magnetPickUp;

    /// <summary>
    /// Sources are all created here, so every other method assumes Awake has already run. A second
    /// instance replaces the singleton but keeps its own sources.
    /// </summary>
    private void Awake()
    {
        if (singleton != null)
        {
            Debug.LogError("There are several AudioManagers in the scene");
        }
        singleton = this;

        tunnelAudioSource = CreateAudioSource();
        oneShotAudioSource = CreateAudioSource();
        shipAudioSource = CreateAudioSource();

        trooperSirenAudioSource1 = CreateAudioSource();
        trooperSirenAudioSource1.clip = trooperSiren;
        trooperSirenAudioSource1.loop = true;
        trooperSirenAudioSource2 = CreateAudioSource();
        trooperSirenAudioSource2.clip = trooperSiren;
        trooperSirenAudioSource2.loop = true;

        trooperEngineAudioSource1 = CreateAudioSource();
        trooperEngineAudioSource1.clip = trooperEngine;
        trooperEngineAudioSource1.loop = true;
        trooperEngineAudioSource2 = CreateAudioSource();
        trooperEngineAudioSource2.clip = trooperEngine;
        trooperEngineAudioSource2.loop = true;
        trooperIncomingAudioSource = CreateAudioSource();
        trooperIncomingAudioSource.clip = trooperIncoming;
        trooperIncomingAudioSource.loop = true;


        effectAudioSource = CreateAudioSource();
        shieldAudioSource = CreateAudioSource();
        bustedrayAudioSource = CreateAudioSource();
        incapacitedshipAudioSource = CreateAudioSource();

        // The stored flag is read inverted on purpose, because ToggleSound flips it straight back.
        // A stored 1 (or no key) gives false here and true after the toggle, and the toggle also
        // writes the value back to PlayerPrefs.
        soundOn = PlayerPrefs.GetInt("SOUND_ON", 1) == 0;
        ToggleSound();
    }

    /// <summary>
    /// Flips the sound state, saves it under "SOUND_ON" and enables or disables every source made
    /// by CreateAudioSource. It does nothing at all, not even the flip, while no MenuManager
    /// exists.
    /// </summary>
    public void ToggleSound()
    {
        if (!MenuManager.singleton)
        {
            return;
        }
        soundOn = !soundOn;
        // Save .sound on actual state
        PlayerPrefs.SetInt("SOUND_ON", soundOn ? 1 : 0);

        // Disabling the components, and not only returning early from the play methods, silences
        // loops and one-shots that are already playing.
        foreach (AudioSource source in sourceList)
        {
            source.enabled = soundOn;
        }

        // Change view of button
        MenuManager.singleton.SetSoundButtonState(soundOn);

    }

    /// <summary>
    /// Every source must be made through this method so that toggling, pausing and stopping reach
    /// it. A source added any other way would be missed by all three.
    /// </summary>
    private AudioSource CreateAudioSource()
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        sourceList.Add(source);
        return source;
    }

    /// <summary>
    /// Per-frame work runs only while the game is playing and sound is on. With sound off the
    /// trooper loops are neither updated nor stopped here.
    /// </summary>
    void Update()
    {
        if (!GameEngine.singleton || !GameEngine.singleton.IsPlaying())
        {
            return;
        }

        if (!soundOn)
        {
            return;
        }

        // If trooperSiren1 exists update volume
        if (trooperSiren1 != null)
        {
            // The gap between trooper and ship is expressed as a fraction of the shake-off
            // distance. With a shake-off of 200 and a gap of 50, this gives 0.25, and the volume
            // becomes (1 - 0.25)² = 0.5625.
            float diffVolume = Mathf.Abs((trooperSiren1.GetDistance() - MainShip.singleton.GetDistance()) / Parameters.singleton.trooperShakeOffDistance);
            SetVolumeTrooperSiren(1, diffVolume);
        }
        else
        {
            trooperSirenAudioSource1.Stop();
        }
        // If trooperSiren2 exists update volume
        if (trooperSiren2 != null)
        {
            float diffVolume = Mathf.Abs((trooperSiren2.GetDistance() - MainShip.singleton.GetDistance()) / Parameters.singleton.trooperShakeOffDistance);
            SetVolumeTrooperSiren(2, diffVolume);
        }
        else
        {
            trooperSirenAudioSource2.Stop();
        }

        // Update sound of closest trooper
        if (trooperSiren1 != null && MainShip.singleton.GetDistance() - trooperSiren1.GetDistance() < 100f)
        {
            float diffVolume = Mathf.Abs((trooperSiren1.GetDistance() - MainShip.singleton.GetDistance()) / Parameters.singleton.trooperShakeOffDistance);
            SetClosestIncomingTrooperVolume(diffVolume);
        }
        else
        {
            // Fade of sound
            FadeOffTrooperIncoming();
        }

        // If trooperEngine1 exists update volume
        if (trooperEngine1 != null)
        {
            float diffVolume = Mathf.Abs((trooperEngine1.GetDistance() - MainShip.singleton.GetDistance()) / (Parameters.singleton.trooperShakeOffDistance));
            SetVolumeTrooperEngine(1, diffVolume);
        }
        else
        {
            trooperEngineAudioSource1.Stop();
        }
        // If trooperEngine2 exists update volume
        if (trooperEngine2 != null)
        {
            float diffVolume = Mathf.Abs((trooperEngine2.GetDistance() - MainShip.singleton.GetDistance()) / Parameters.singleton.trooperShakeOffDistance);
            SetVolumeTrooperEngine(2, diffVolume);
        }
        else
        {
            trooperEngineAudioSource2.Stop();
        }


        // Sound for accelerate with button necessite active input this launch the sound whne button is pressed and not when is hold 
        if (!isTurboButtonOn && AbstractInput.singleton.GetTurboSpeed() == true)
        {
            // Only sound when ship is incapacited
            if (MainShip.singleton.isIncapacited == true || BustingSequence.singleton.isActive == true)
            {
                PlayAccelerateOnIncapacitedSound();
            }
        }
        // The previous state must be stored after the check above, or the press edge would never
        // be seen.
        isTurboButtonOn = AbstractInput.singleton.GetTurboSpeed();

    }

    // Function for reset all audio sources
    public void Reset()
    {
        StopSounds();
        // Set trooper effect to null
        trooperSiren1 = null;
        trooperSiren2 = null;
        trooperEngine1 = null;
        trooperEngine2 = null;
        shipEnginePreviousFast = false;

    }

    // Function for pousing all audio sources
    public void PauseSounds()
    {
        if (MenuManager.singleton)
        {
            pausedSources.Clear();
            // Sources are paused even when they are not playing; only the remembered ones come
            // back.
            foreach (AudioSource source in sourceList)
            {
                if (source.isPlaying)
                {
                    pausedSources.Add(source);
                }
                source.Pause();
            }
        }
    }

    // Function for playing all audio sources
    public void ResumeSounds()
    {

        if (MenuManager.singleton)
        {
            // Play restarts a paused source from where it was paused. One-shots that were in
            // flight on a source come back only if that source itself was playing.
            foreach (AudioSource source in pausedSources)
            {
                source.Play();
            }
        }
    }

    // Function for Stopping all audio sources
    public void StopSounds()
    {

        if (MenuManager.singleton)
        {
            foreach (AudioSource source in sourceList)
            {
                source.Stop();
            }
        }
    }

    // Sounds for tunnel

    public void PlayTunnelSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if tunnelSound is attached to Audio Manager

        if (tunnelSound)
        {
            tunnelAudioSource.loop = true;
            tunnelAudioSource.volume = 0.1f;
            tunnelAudioSource.clip = tunnelSound;
            tunnelAudioSource.Play();
        }

    }

    // Sound for ship

    public void PlayWarmupSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if warmupEngine Sound is attached to Audio Script
        if (warmupEngine)
        {
            shipAudioSource.loop = true;
            shipAudioSource.volume = 0.6f;
            shipAudioSource.clip = warmupEngine;
            shipAudioSource.Play();
        }

    }

    /// <summary>
    /// Replaces whatever the ship source was playing (warmup or megaboost) with the engine loop.
    /// The up transition plays on the shared one-shot source, so it overlaps the loop.
    /// </summary>
    public void PlayEngineSound(bool playTransitionUp)
    {
        if (!soundOn)
        {
            return;
        }
        // Test if engine Sound is attached to Audio Script
        if (engine)
        {
            shipAudioSource.loop = true;
            shipAudioSource.volume = 0.6f;
            shipAudioSource.clip = engine;
            shipAudioSource.Play();
        }

        if (playTransitionUp && engineTransitionUp)
        {
            oneShotAudioSource.PlayOneShot(engineTransitionUp);
        }

    }

    /// <summary>
    /// Meant to be called every frame. Transition sounds fire only when the fast/slow state
    /// changes, while pitch and volume ease toward the inspector targets. The slow flag is not
    /// read.
    /// </summary>
    public void PlayEngineSecondarySound(bool fast, bool slow)
    {
        if (!soundOn)
        {
            return;
        }
        // No engine changes when game is not playing
        if (!GameEngine.singleton.IsPlaying())
        {
            return;
        }

        if (shipEnginePreviousFast != fast)
        {
            if (fast)
            {
                PlayEngineTransitionUp();
            }
            else
            {
                PlayEngineTransitionDown();
            }
            // Stored only on change, so a state held across frames triggers its transition once.
            shipEnginePreviousFast = fast;
        }

        float pitchDest = (fast ? enginePitchFast : enginePitchSlow);
        float volumeDest = (fast ? engineVolumeFast : engineVolumeSlow);

        // SmoothDamp with a 0.3s smooth time needs its velocity kept between calls, hence the
        // fields. Each of pitch and volume has its own velocity so they do not interfere.
        shipAudioSource.pitch = Mathf.SmoothDamp(shipAudioSource.pitch, pitchDest, ref shipEnginePitchSpeed, 0.3f);
        shipAudioSource.volume = Mathf.SmoothDamp(shipAudioSource.volume, volumeDest, ref shipEngineVolumeSpeed, 0.3f);

    }

    public void PlayMegaboostSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if megaboost Sound is attached to Audio Script
        if (megaBoost)
        {
            // The pitch is forced back to 1 because PlayEngineSecondarySound may have left it at
            // the fast or slow value.
            shipAudioSource.loop = true;
            shipAudioSource.volume = 1.0f;
            shipAudioSource.pitch = 1.0f;
            shipAudioSource.clip = megaBoost;
            shipAudioSource.Play();
        }

    }

    private void PlayExtSpeedCurveSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if extSpeedCurve Sound is attached to Audio Script
        if (extSpeedCurve)
        {
            effectAudioSource.loop = true;
            effectAudioSource.clip = extSpeedCurve;
            effectAudioSource.Play();
        }
    }

    private void PlayIntSpeedCurveSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if intSpeedCurve Sound is attached to Audio Script
        if (intSpeedCurve)
        {
            effectAudioSource.loop = true;
            effectAudioSource.clip = intSpeedCurve;
            effectAudioSource.Play();
        }
    }

    public void PlayImpactIncapacitorSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if impactIncapacitor Sound is attached to Audio Script
        if (impactIncapacitor)
        {
            // All short effects share one source through PlayOneShot, so they overlap freely, and
            // Stop or Pause on that source cuts all of them at once.
            oneShotAudioSource.PlayOneShot(impactIncapacitor);
        }
    }

    public void PlayImpactShieldBlockerSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if impactShieldBlocker Sound is attached to Audio Script
        if (impactShieldBlocker)
        {
            oneShotAudioSource.PlayOneShot(impactShieldBlocker);
        }
    }


    // Sound for Items

    public void PlayEquipShieldSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if equipShield Sound is attached to Audio Script
        if (equipShield)
        {
            oneShotAudioSource.PlayOneShot(equipShield);
        }
    }

    public void PlayUnequipShieldSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if unequipShield Sound is attached to Audio Script
        if (unequipShield)
        {
            oneShotAudioSource.PlayOneShot(unequipShield);
        }
    }

    public void PlayEquipMagnetSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if equipMagnet Sound is attached to Audio Script
        if (equipMagnet)
        {
            oneShotAudioSource.PlayOneShot(equipMagnet);
        }
    }

    public void PlayUnequipMagnetSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if unequipMagnet Sound is attached to Audio Script
        if (unequipMagnet)
        {
            oneShotAudioSource.PlayOneShot(unequipMagnet);
        }
    }

    public void PlayEquipMegaboostSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if equipMegaboost Sound is attached to Audio Script
        if (equipMegaBoost)
        {
            oneShotAudioSource.PlayOneShot(equipMegaBoost);
        }
    }

    public void PlayUnequipMegaboostSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if unequipMegaboost Sound is attached to Audio Script
        if (unequipMegaBoost)
        {
            oneShotAudioSource.PlayOneShot(unequipMegaBoost);
        }
    }
    // Sound Busted

    public void PlayBustedSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if busted Sound is attached to Audio Script
        if (busted)
        {
            oneShotAudioSource.PlayOneShot(busted);
        }


        //Test if there are any busted sound 
        if (bustedVoice.Length > 0)
        {
            oneShotAudioSource.PlayOneShot(bustedVoice[Randomizer.RandomInt(bustedVoice.Length)]);
        }

    }
    // Sound Death

    public void PlayDeathSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if Death Sound is attached to Audio Script
        if (death)
        {
            oneShotAudioSource.PlayOneShot(death);
        }


        //Test if there are any death sound 
        if (deathVoice.Length > 0)
        {
            oneShotAudioSource.PlayOneShot(deathVoice[Randomizer.RandomInt(deathVoice.Length)]);
        }
    }

    // Sound Escaped

    public void PlayEscapedSound()
    {
        if (!soundOn)
        {
            return;
        }
        //Test if there are any escaped sound 
        if (escaped.Length > 0)
        {
            oneShotAudioSource.PlayOneShot(escaped[Randomizer.RandomInt(escaped.Length)]);
        }
    }

    public void PlayEndWarmUpSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if endWarmUp Sound is attached to Audio Script
        if (endWarmUp)
        {
            oneShotAudioSource.PlayOneShot(endWarmUp);
        }
    }

    public void PlayNewRecordSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if newRecord Sound is attached to Audio Script
        if (newRecord)
        {
            oneShotAudioSource.PlayOneShot(newRecord);
        }
    }

    public void PlayNewItemSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if newItem Sound is attached to Audio Script
        if (newItem)
        {
            oneShotAudioSource.PlayOneShot(newItem);
        }
    }
    public void PlayAbandonSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if abandon Sound is attached to Audio Script
        if (abandon)
        {
            oneShotAudioSource.PlayOneShot(abandon);
        }
    }

    //For troopers

    public void playTrooperIntro()
    {
        if (!soundOn)
        {
            return;
        }
        //Test if there are any trooper start sound 
        if (trooperIntro)
        {
            oneShotAudioSource.PlayOneShot(trooperIntro);
        }

        //Test if there are any trooper start voice 
        if (trooperStartVoice.Length > 0)
        {
            oneShotAudioSource.PlayOneShot(trooperStartVoice[Randomizer.RandomInt(trooperStartVoice.Length)]);
        }
    }

    public void PlayMenuOnClickSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if menuOnClick Sound is attached to Audio Script
        if (menuOnClick)
        {
            // Every menu click also plays the switch-panel sound, but only when a click clip is
            // assigned.
            oneShotAudioSource.PlayOneShot(menuOnClick);
            // Paly sound for another panel down
            PlaySwitchPanelSound();
        }
    }

    public void PlayBuyItemSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if buyItem Sound is attached to Audio Script
        if (buyItem)
        {
            oneShotAudioSource.PlayOneShot(buyItem);
        }
    }

    public void PlaySwitchPanelSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if switchPanel Sound is attached to Audio Script
        if (switchPanel)
        {
            oneShotAudioSource.PlayOneShot(switchPanel);
        }
    }

    // Play Sound After take Magnet
    public void PlayMagnetPickSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if magnetPickUp Sound is attached to Audio Script
        if (magnetPickUp)
        {
            oneShotAudioSource.PlayOneShot(magnetPickUp);
        }
    }

    // Function for play Sound of credit packet take by player 
    public void PlayCreditSound(int power)
    {
        if (!soundOn)
        {
            return;
        }

        // Switch according to value of packet
        if (power == 1)
        {
            // If Paramters had set do the paly of sound
            if (creditPick_1 != null)
            {
                oneShotAudioSource.PlayOneShot(creditPick_1);

            }
        }
        else if (power == 5)
        {
            if (creditPick_5 != null)
            {
                oneShotAudioSource.PlayOneShot(creditPick_5);
            }
        }
        else if (power == 10)
        {
            if (creditPick_10 != null)
            {
                oneShotAudioSource.PlayOneShot(creditPick_10);
            }
        }
        else
        {
            Debug.LogError("Unknown credit sound : power=" + power);
        }
    }

    public void PlayShieldRegenSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if regenShield Sound is attached to Audio Script
        if (regenShield)
        {
            // The shield, busted ray and incapacitated loops each have their own source, so
            // starting one never cuts another or the ship engine.
            shieldAudioSource.loop = true;
            shieldAudioSource.clip = regenShield;
            shieldAudioSource.Play();
        }
    }

    public void StopShieldRegenSound()
    {
        // With sound off this returns before stopping, which matters little because disabled
        // sources are already silent.
        if (!soundOn)
        {
            return;
        }
        shieldAudioSource.Stop();
    }

    public void PlayIncapacitedShipSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if incapacited Sound is attached to Audio Script
        if (incapacited)
        {
            incapacitedshipAudioSource.loop = true;
            incapacitedshipAudioSource.clip = incapacited;
            incapacitedshipAudioSource.Play();
        }

        if (incapacitorHitIntro)
        {
            oneShotAudioSource.PlayOneShot(incapacitorHitIntro);
        }
    }

    public void StopIncapacitedShipSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if incapacited Sound is attached to Audio Script
        if (incapacited)
        {
            incapacitedshipAudioSource.Stop();
        }

        if (incapacitorHitOutro)
        {
            oneShotAudioSource.PlayOneShot(incapacitorHitOutro);
        }
    }

    public void PlayAccelerateOnIncapacitedSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if accelerateOnIncapacited Sound is attached to Audio Script
        if (accelerateOnIncapacited)
        {
            oneShotAudioSource.PlayOneShot(accelerateOnIncapacited);
        }
    }

    public void PlayBustedRaySound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if bustedray Sound is attached to Audio Script
        if (bustedray)
        {
            bustedrayAudioSource.loop = true;
            bustedrayAudioSource.clip = bustedray;
            bustedrayAudioSource.Play();
        }

        if (bustRayIntro)
        {
            oneShotAudioSource.PlayOneShot(bustRayIntro);
        }
    }

    public void StopBustedRaySound()
    {
        if (!soundOn)
        {
            return;
        }
        if (bustedray)
        {
            bustedrayAudioSource.Stop();
        }
    }

    public void PlayShieldEffectSound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if ShieldEffect Sound is attached to Audio Script
        if (Shieldeffect)
        {
            oneShotAudioSource.PlayOneShot(Shieldeffect);

        }
    }

    // Function for modify volume of sound of trooper siren
    private void SetVolumeTrooperSiren(int audioSourceId, float diffVolume)
    {
        if (!soundOn)
        {
            return;
        }
        // Ids other than 1 and 2 are ignored. The loop is started before the volume is set and
        // stopped again once the volume reaches 0, so a trooper at or beyond the shake-off
        // distance is silent and not playing.
        if (audioSourceId == 1)
        {
            if (!trooperSirenAudioSource1.isPlaying)
            {
                trooperSirenAudioSource1.Play();
            }

            // Set Volume formula
            trooperSirenAudioSource1.volume = Tools.Sqr(Mathf.Clamp(1.0f - diffVolume, 0.0f, 1.2f));

            if (trooperSirenAudioSource1.volume <= 0)
            {
                trooperSirenAudioSource1.Stop();
            }
        }
        else if (audioSourceId == 2)
        {
            if (!trooperSirenAudioSource2.isPlaying)
            {
                trooperSirenAudioSource2.Play();
            }
            // Set Volume formula
            trooperSirenAudioSource2.volume = Tools.Sqr(Mathf.Clamp(1.0f - diffVolume, 0.0f, 1.2f));

            if (trooperSirenAudioSource2.volume <= 0)
            {
                trooperSirenAudioSource2.Stop();
            }
        }
    }
    // Function for modify volume of sound of trooper engine
    private void SetVolumeTrooperEngine(int audioSourceId, float diffVolume)
    {
        if (!soundOn)
        {
            return;
        }
        if (audioSourceId == 1)
        {
            if (!trooperEngineAudioSource1.isPlaying)
            {
                trooperEngineAudioSource1.Play();
            }
            // Set Volume formula
            trooperEngineAudioSource1.volume = Tools.Sqr(Mathf.Clamp(1.0f - diffVolume, 0.0f, 1.2f));

            if (trooperEngineAudioSource1.volume <= 0)
            {
                trooperEngineAudioSource1.Stop();
            }
        }
        else if (audioSourceId == 2)
        {
            if (!trooperEngineAudioSource2.isPlaying)
            {
                trooperEngineAudioSource2.Play();
            }
            // Set Volume formula
            trooperEngineAudioSource2.volume = Tools.Sqr(Mathf.Clamp(1.0f - diffVolume, 0.0f, 1.2f));

            if (trooperEngineAudioSource2.volume <= 0)
            {
                trooperEngineAudioSource2.Stop();
            }
        }
    }

    // Function for modify volume of sound of trooper incoming
    private void SetClosestIncomingTrooperVolume(float diffVolume)
    {
        if (!soundOn)
        {
            return;
        }

        // If trooper incoming is not play play it
        if (!trooperIncomingAudioSource.isPlaying)
        {
            trooperIncomingAudioSource.Play();

            //Test if there are any sound 
            if (trooperIncomingVoice.Length > 0)
            {
                oneShotAudioSource.PlayOneShot(trooperIncomingVoice[Randomizer.RandomInt(trooperIncomingVoice.Length)]);
            }
        }

        // Set Volume formula
        trooperIncomingAudioSource.volume = Tools.Sqr(Mathf.Clamp(1.0f - diffVolume, 0.0f, 1.2f));

        //Stop audio source if volume get to zero
        if (trooperIncomingAudioSource.volume <= 0)
        {
            trooperIncomingAudioSource.Stop();
        }
    }

    // Function for fade off smootly the closest incoming trooper sound
    private void FadeOffTrooperIncoming()
    {
        // If trooper incoming is playing fade off sound
        if (trooperIncomingAudioSource.isPlaying)
        {

            // Volume drops by one unit per second of frame time, and subtracting at most the
            // current volume keeps it from going below 0. A volume of 0.5 fades out in about half
            // a second.
            trooperIncomingAudioSource.volume = trooperIncomingAudioSource.volume - (Mathf.Min(trooperIncomingAudioSource.volume, Time.deltaTime));

            //Stop audio source if volume get to zero
            if (trooperIncomingAudioSource.volume <= 0)
            {
                trooperIncomingAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// With sound off the assignment is ignored, so a trooper set while muted stays untracked after
    /// unmuting, and clearing it to null while muted also has no effect. A null trooper makes
    /// Update stop this loop.
    /// </summary>
    public void SetTrooperSiren1(Trooper trooper)
    {
        if (!soundOn)
        {
            return;
        }
        // If trooper is null, the song is stop
        trooperSiren1 = trooper;
    }

    public void SetTrooperSiren2(Trooper trooper)
    {
        if (!soundOn)
        {
            return;
        }
        // If trooper is null, the song is stop
        trooperSiren2 = trooper;
    }

    public void SetTrooperEngine1(Trooper trooper)
    {
        if (!soundOn)
        {
            return;
        }
        // If trooper is null, the song is stop
        trooperEngine1 = trooper;
    }

    public void SetTrooperEngine2(Trooper trooper)
    {
        if (!soundOn)
        {
            return;
        }
        // If trooper is null, the song is stop
        trooperEngine2 = trooper;
    }
    // Sounds trooper death

    public void PlayTrooperDestroySound()
    {
        if (!soundOn)
        {
            return;
        }
        // Test if trooperExplode Sound is attached to Audio Script
        if (trooperExplode)
        {
            oneShotAudioSource.PlayOneShot(trooperExplode);
        }
    }

    // Function to set speedCurve Sound effect
    public void SetSpeedCurveEffect(bool extCurve, bool intCurve)
    {
        if (!soundOn)
        {
            return;
        }
        // Stop effect if none speed is activated
        if (!extCurve && !intCurve)
        {
            effectAudioSource.Stop();
        }
        else //PlayEffect
        {
            // If ext is true and sound is not play
            if (extCurve && (!effectAudioSource.isPlaying || effectAudioSource.clip != extSpeedCurve))
            {
                PlayExtSpeedCurveSound();
            }
            // If int is true and sound is not play
            if (intCurve && (!effectAudioSource.isPlaying || effectAudioSource.clip != intSpeedCurve))
            {
                PlayIntSpeedCurveSound();
            }
        }
    }

    private void PlayEngineTransitionUp()
    {
        if (!soundOn)
        {
            return;
        }
        if (engineTransitionUp)
        {
            oneShotAudioSource.PlayOneShot(engineTransitionUp);
        }
    }

    private void PlayEngineTransitionDown()
    {
        if (!soundOn)
        {
            return;
        }
        if (engineTransitionDown)
        {
            oneShotAudioSource.PlayOneShot(engineTransitionDown);
        }
    }
}
