/*
 * Writes the screen's pixel width to the Unity log once, when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapWidthController : MonoBehaviour {
	public Transform mapUI;

	public CanvasScaler rewardScaler;
    public CanvasScaler mapScaler;
    // Use this for initialization
    void Start () {
		
		Debug.Log("width is" +Screen.width);
           
    }
}
