/*
 * Picks the static weather, either at random or forced to clear, and shows the rain effect only
 * when it is rainy.
 */
using UnityEngine;

public class WeatherRandomizer : MonoBehaviour
{
    public enum Weather
    {
        CLEAR,
        RAINY
    }

    public static Weather WeatherState;

    public GameObject rainEffect;

    public void ChangeWeather(bool randomize)
    {
        if (randomize)
        {
            // The int overload of Random.Range excludes its upper bound, so this gives 0 or 1,
            // which are the two enum values.
            WeatherState = (Weather)Random.Range(0, 2);
        }
        else
        {
            WeatherState = Weather.CLEAR;
        }

        rainEffect.SetActive(WeatherState == Weather.RAINY);
    }
}
