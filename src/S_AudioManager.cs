/*
 * Keeps one persistent audio manager that owns every game sound source and drives an AudioMixer's
 * Music, Effects and Engine volumes. Other code calls the instance's play and stop methods. Looped
 * sounds pair a start clip, a loop and an end clip, guarded by whether the loop is playing. Saved
 * 0–1 volumes from DataManager.player are turned into decibels. Music starts silent and fades in
 * over one second on the first music play, and explosion sounds are spread over a pool of sources
 * with a short cooldown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class S_AudioManager : MonoBehaviour {
    // Singleton static class instance
    public static S_AudioManager instance;

    // gameplay audio
    [Header("Main Mixer")]
    public AudioMixer mixer;

    [Header("Audio Sources")]
    public AudioSource menuMusic;
    public AudioSource musicLoop1;
    public AudioSource buttonTap;
    public AudioSource menuSlide;

    public AudioSource missionStart;

    public AudioSource garageEquip;

    public AudioSource lootboxFlyIn;
    public AudioSource lootboxLoop;
    public AudioSource lootboxOpen;

    public AudioSource jetpackStart;
    public AudioSource jetpackLoop;
    public AudioSource jetpackEnd;

    public AudioSource laserStart;
    public AudioSource laserLoop;
    public AudioSource laserEnd;

    public AudioSource machineGunLoop;

    public AudioSource playerDeath;
    public AudioSource fireMissile;
    public AudioSource fireHomingMissile;
    public AudioSource fireRollingBomb;
    public AudioSource enemyFlyingShoot;
    public AudioSource countPointsLevelStart;
    public AudioSource countPointsLevelLoop;
    public AudioSource countPointsLevelEnd;
    public AudioSource pickupPowerUp;
    public AudioSource radarDetect;

    public AudioSource shield;

    public AudioSource[] explosions;
    public AudioSource[] enemyAggros;

    public AudioSource questComplete;
    public AudioSource levelComplete;
    public AudioSource newQuestSound;
    public AudioSource newTutorial;
    public AudioSource playLogoSound;

    //singleton
    private void Awake() {
        // The first instance claims the static slot and survives scene loads; any later instance
        // destroys its own GameObject.
        if (!instance) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start() {
        // Music starts at 0, which maps to -80 dB, so that FadeInSound can ramp it up from
        // silence.
        SetMusicVolume(0);
        SetEngineVolume(DataManager.player.EngineVolume);
        SetEffectsVolume(DataManager.player.EffectsVolume);
    }

    private bool soundFaded = false;
    private float fadeInSoundt = 0;
    private bool fadeInSound = false;

    private float explosionCD = 0;
    private Coroutine countPoints;
    private void Update() {
        // Advances the fade by frame time and reaches the saved music volume after one second;
        // while the saved volume is 0 the fade neither advances nor ends. Each fading frame
        // rewrites the Music mixer value, so a mute made during the fade gets overwritten.
        if (fadeInSound) {
            if (DataManager.player.MusicVolume > 0) {
                fadeInSoundt += Time.deltaTime;
                if (fadeInSoundt >= 1) {
                    fadeInSoundt = 1;
                    fadeInSound = false;
                }

                SetMusicVolume(Mathf.Lerp(0, DataManager.player.MusicVolume, fadeInSoundt));
            }
        }

        // Counts down the gap that PlayExplosionSound waits out between explosions.
        if(explosionCD > 0) {
            explosionCD -= Time.deltaTime;
        }
    }

    public void MuteMusic() {
        mixer.SetFloat("Music", -80);
    }
    public void UnmuteMusic() {
        mixer.SetFloat("Music", 0);
    }

    public void MuteSound() {
        mixer.SetFloat("Effects", -80);
    }
    public void UnmuteSound() {
        mixer.SetFloat("Effects", 0);
    }

    /// <summary>
    /// Maps a 0–1 volume through log2(1 + volume), clamped to 0–1, onto -80..0 dB. A volume of 0
    /// gives -80 dB and 1 gives 0 dB, while 0.7 gives log2(1.7) ≈ 0.77, about -18.8 dB.
    /// </summary>
    public void SetMusicVolume(float volume) {
        float v = Mathf.Log(1 + volume, 2);
        mixer.SetFloat("Music", Mathf.Lerp(-80, 0, Mathf.Clamp01(v)));
    }

    public void SetEffectsVolume(float volume) {
        float v = Mathf.Log(1 + volume, 2);
        mixer.SetFloat("Effects", Mathf.Lerp(-80, 0, Mathf.Clamp01(v)));
    }

    public void SetEngineVolume(float volume) {
        float v = Mathf.Log(1 + volume, 2);
        mixer.SetFloat("Engine", Mathf.Lerp(-80, 0, Mathf.Clamp01(v)));
    }

    public void FadeInSound() {
        // soundFaded is never cleared here, so only the first call made while music volume is
        // above 0 starts a fade; later music plays keep the current level.
        if (DataManager.player.MusicVolume > 0 && !soundFaded) {
            fadeInSound = true;
            fadeInSoundt = 0;
            soundFaded = true;
        }
    }


    public void PlayMusicMenu() {
        menuMusic.Play();
        FadeInSound();
    }
    public void StopMusicMenu() {
        menuMusic.Stop();
    }

    public void PlayMusicLoop1() {
        musicLoop1.Play();
        FadeInSound();
    }
    public void StopMusicLoop1() {
        musicLoop1.Stop();
    }

    public void PlayButtonTap() {
        buttonTap.Play();
    }

    public void PlayMissionStart() {
        missionStart.Play();
    }

    /// <summary>
    /// The PlayCount coroutine plays the start clip, then the loop once the start clip ends. A stop
    /// before then cancels the loop.
    /// </summary>
    public void PlayCountPoints() {
        if (!countPointsLevelLoop.isPlaying) {
            countPoints = StartCoroutine(PlayCount());
        }
    }

    public void StopCountPoints() {
        if (countPoints != null) {
            StopCoroutine(countPoints);
        }
        // The end clip plays only if the loop had already started; stopping during the start clip
        // just cancels the coroutine with no end sound.
        if (countPointsLevelLoop.isPlaying) {
            countPointsLevelLoop.Stop();
            countPointsLevelEnd.Play();
        }
    }

    IEnumerator PlayCount() {
        countPointsLevelStart.Play();
        yield return new WaitForSeconds(countPointsLevelStart.clip.length);
        countPointsLevelLoop.Play();
    }

    public void PlayJetpackStart() {
        if (!jetpackLoop.isPlaying) {
            jetpackStart.Play();
            // The loop is scheduled to begin 0.2 seconds after the start clip.
            jetpackLoop.PlayDelayed(0.2f);
        }
    }

    public void PlayJetpackEnd() {
        if (jetpackLoop.isPlaying) {
            jetpackEnd.Play();
            jetpackLoop.Stop();
        }
    }

    public void PlayLootboxFlyIn() {
        // The fly-in clip begins after 0.2 seconds and the loop after 4.8 seconds; PlayLootboxOpen
        // stops that loop.
        lootboxFlyIn.PlayDelayed(0.2f);
        lootboxLoop.PlayDelayed(4.8f);
    }

    public void PlayLootboxOpen() {
        lootboxOpen.Play();
        lootboxLoop.Stop();
    }

    public void PlayGarageEquip() {
        garageEquip.Play();
    }

    public void PlayMenuSlide() {
        menuSlide.Play();
    }

    public void PlayPlayerDeath() {
        playerDeath.Play();
    }

    public void PlayFireRockets() {
        fireMissile.Play();
    }

    public void PlayFireHoming() {
        fireHomingMissile.Play();
    }

    public void PlayFireEnemy() {
        enemyFlyingShoot.Play();
    }

    public void PlayExplosionSound(Vector3 origin) {
        // Explosions requested within 0.2 seconds of the last one are dropped. The search starts
        // at a random index from 0 to 2 and takes the first idle source from there, moving it to
        // origin so it plays from the explosion. Sources below the start index are not tried, and
        // if none from there are idle, nothing plays.
        if (explosionCD <= 0) {
            for (int i = Random.Range(0, 3); i < explosions.Length; i++) {
                if (!explosions[i].isPlaying) {
                    explosions[i].transform.position = origin;
                    explosions[i].Play();
                    explosionCD = 0.2f;
                    break;
                }
            }
        }
    }

    public void PlayEnemyAggro() {
        // Plays the first idle aggro source; when all of them are busy the call does nothing.
        for (int i = 0; i < enemyAggros.Length; i++) {
            if (!enemyAggros[i].isPlaying) {
                enemyAggros[i].Play();
                break;
            }
        }
    }

    public void PlayLaserStart() {
        if (!laserLoop.isPlaying) {
            // Unlike the jetpack, the laser loop begins at the same moment as its start clip.
            laserStart.Play();
            laserLoop.Play();
        }
    }

    public void PlayLaserEnd() {
        if (laserLoop.isPlaying) {
            laserEnd.Play();
            laserLoop.Stop();
        }
    }

    public void PlayMachineGunSound() {
        if (!machineGunLoop.isPlaying) {
            machineGunLoop.Play();
        }
    }

    public void StopMachineGunSound() {
        if (machineGunLoop.isPlaying) {
            machineGunLoop.Stop();
        }
    }

    public void PlayBonusPickup() {
        pickupPowerUp.Play();
    }

    public void PlayRadar() {
        radarDetect.Play();
    }

    public void PlayRollingBomb() {
        fireRollingBomb.Play();
    }

    public void PlayShieldActive() {
        shield.Play();
    }

    public void PlayQuestComplete() {
        if (!questComplete.isPlaying) {
            questComplete.Play();
        }
    }

    public void PlayLevelComplete() {
        if (!levelComplete.isPlaying) {
            levelComplete.Play();
        }
    }

    public void PlayNewQuest() {
        newQuestSound.Play();
    }

    public void PlayTutorial() {
        newTutorial.Play();
    }

    public void PlayLogoSound() {
        playLogoSound.Play();
    }
}
