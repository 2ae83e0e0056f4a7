using UnityEngine;

/// <summary>
/// Keeps the backgrounds repeating as the runner goes on: the pieces come in pairs of twins, and
/// each update moves the rear piece of each pair ahead of its twin by the piece's width.
/// </summary>
public class CameraBackgrounds : MonoBehaviour
{
    // Pairs: pieces 0 and 1 are twins, 2 and 3, and so on; widths holds one width a pair.
    public GameObject[] backgrounds;
    public float[] widths;

    public void UpdateBacgkrounds()
    {
        for (int i = 0; i + 1 < backgrounds.Length; i += 2)
        {
            Transform first = backgrounds[i].transform;
            Transform second = backgrounds[i + 1].transform;
            Transform rear = first.position.x < second.position.x ? first : second;
            Transform front = rear == first ? second : first;
            rear.position = new Vector3(front.position.x + widths[i / 2], rear.position.y, rear.position.z);
        }
    }
}
