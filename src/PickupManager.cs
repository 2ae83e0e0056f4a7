/*
 * Plays pickup sound effects through one AudioSource on the same object. Each method stops
 * whatever is playing, swaps in its own clip and plays it, so a new pickup cuts off the previous
 * sound. Start caches the source and the Sound setting, so these methods need Start to have run.
 */
using UnityEngine;
public class PickupManager : MonoBehaviour {
    public AudioClip magnetOn;
    public AudioClip magnetOff;
    public AudioClip staminaPickup;
    public AudioClip shieldpickup;
    AudioSource pickupAudioManager;
    public int sound;
    // Start is called before the first frame update
    void Start () {
        pickupAudioManager = GetComponent<AudioSource> ();
        // A stored value of 0, which is also what a missing key returns, means sound is on. Any
        // other value silences all four methods.
        sound = PlayerPrefs.GetInt ("Sound");
    }

    public void MagnetOn () {
        if (sound == 0) {
            pickupAudioManager.Stop ();
            pickupAudioManager.clip = magnetOn;
            pickupAudioManager.Play ();
        }
    }
    public void MagnetOff () {
        if (sound == 0) {
            pickupAudioManager.Stop ();
            pickupAudioManager.clip = magnetOff;
            pickupAudioManager.Play ();
        }
    }
    public void StaminaPickup () {

        if (sound == 0) {
            pickupAudioManager.Stop ();
            pickupAudioManager.clip = staminaPickup;
            pickupAudioManager.Play ();
        }
    }
    public void ShieldPickup () {

        if (sound == 0) {
            pickupAudioManager.Stop ();
            pickupAudioManager.clip = shieldpickup;
            pickupAudioManager.Play ();
        }
    }
}
