using UnityEngine;

/// <summary>
/// A stat with a top value, such as the runner's stamina. CurrentVal is kept between 0 and MaxVal.
/// </summary>
[System.Serializable]
public class Stat
{
    [SerializeField] private float maxVal;
    [SerializeField] private float currentVal;

    public float MaxVal
    {
        get { return maxVal; }
        set
        {
            maxVal = value;
            CurrentVal = currentVal;
        }
    }

    public float CurrentVal
    {
        get { return currentVal; }
        set { currentVal = Mathf.Clamp(value, 0, maxVal); }
    }
}
