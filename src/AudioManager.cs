/*
 * Each public sound method plays one fixed clip through Play. Play reads the "Sound" preference on
 * every call and acts only when it is 0; in Unity a missing key reads as 0, so sound plays until
 * the preference is set to another value. A new sound stops the clip that is playing, because the
 * one AudioSource on this object is shared. The music source is separate: SoundDown halves its
 * volume and SoundNormal restores it to 1.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds on this object's AudioSource, one clip at a time, while the "Sound"
/// preference is 0; the music source is lowered while the runner changes speed.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource music;

    public AudioClip buttonClick, buttonDeSelect, tummySelected, tummyBought;
    public AudioClip buyMagnet, buyShield, buyStamina, buyDouble;
    public AudioClip jump, doubleJump, jellyJump, jumpPad;
    public AudioClip outOfWatter, outOfIceWatter, enterWatter, coinPickup;
    public AudioClip checkPoint, die, levelCompleted, startYiha;
    public AudioClip activateMagnet, activateShield, activateDouble, activateStamina;
    public AudioClip activateBarricade, slidingAudio, speedUpAudio, speedDown;

    // The preference is read on each sound, so the settings toggle counts at once.
    void Play(AudioClip clip)
    {
        // Any nonzero value silences every sound effect, but not the music.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            // Needs an AudioSource on this same object, because it is looked up on each call.
            AudioSource source = GetComponent<AudioSource>();
            // The source is stopped before its clip is swapped, so only the new clip sounds.
            source.Stop();
            source.clip = clip;
            source.Play();
        }
    }

    public void ButtonClickSound()
    {
        Play(buttonClick);
    }

    public void ButtonDeSelectSound()
    {
        Play(buttonDeSelect);
    }

    public void TummySelectedPlay()
    {
        Play(tummySelected);
    }

    public void TummyBought()
    {
        Play(tummyBought);
    }

    public void BuyMagnet()
    {
        Play(buyMagnet);
    }

    public void BuyShield()
    {
        Play(buyShield);
    }

    public void BuyStamina()
    {
        Play(buyStamina);
    }

    public void BuyDouble()
    {
        Play(buyDouble);
    }

    public void Jump()
    {
        Play(jump);
    }

    public void DoubleJump()
    {
        Play(doubleJump);
    }

    public void JellyJump()
    {
        Play(jellyJump);
    }

    public void JumpPad()
    {
        Play(jumpPad);
    }

    public void OutOfWatter()
    {
        Play(outOfWatter);
    }

    public void OutOfIceWatter()
    {
        Play(outOfIceWatter);
    }

    public void EnterWatter()
    {
        Play(enterWatter);
    }

    public void CoinPickup()
    {
        Play(coinPickup);
    }

    public void CheckPoint()
    {
        Play(checkPoint);
    }

    public void playDie()
    {
        Play(die);
    }

    public void LevelCompleted()
    {
        Play(levelCompleted);
    }

    public void StartYiha()
    {
        Play(startYiha);
    }

    public void ActivateMagnet()
    {
        Play(activateMagnet);
    }

    public void ActivateShield()
    {
        Play(activateShield);
    }

    public void ActivateDouble()
    {
        Play(activateDouble);
    }

    public void ActivateStamina()
    {
        Play(activateStamina);
    }

    public void ActivateBarricade()
    {
        Play(activateBarricade);
    }

    public void PlaySlidingAudio()
    {
        Play(slidingAudio);
    }

    public void PlaySpeedUpAudio()
    {
        Play(speedUpAudio);
    }

    public void SpeedDown()
    {
        Play(speedDown);
    }

    public void SoundDown()
    {
        music.volume = 0.5f;
    }

    public void SoundNormal()
    {
        music.volume = 1f;
    }
}
