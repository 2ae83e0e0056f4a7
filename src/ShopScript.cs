using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
/// <summary>
/// Shop screen, with only a price field and an empty Start.
/// </summary>
public class ShopScript : MonoBehaviour {
    public int heroesPrice;
    // Start is called before the first frame update
    void Start () {

    }

}
