using UnityEngine;

/// <summary>
/// Attached to a world object, but Start and Update both have empty bodies, so the component has no
/// effect at runtime.
/// </summary>
public class WorldAudioManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
