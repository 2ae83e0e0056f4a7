// Stand-in for the level map plug-in: the map's camera component, and CompleteLevel, which keeps
// a level's best star count under Level.NNN.StarsCount and adds any gain to the Stars total.
using UnityEngine;

public class MapCamera : MonoBehaviour { }

public static class LevelsMap
{
    public static void CompleteLevel(int number, int starsCount)
    {
        string key = string.Format("Level.{0:000}.StarsCount", number);
        int best = PlayerPrefs.GetInt(key);
        if (starsCount > best)
        {
            PlayerPrefs.SetInt(key, starsCount);
            PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars") + starsCount - best);
        }
    }
}
