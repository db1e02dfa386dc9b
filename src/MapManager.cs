/*
 * Cloud size and weather state kinds, each starting at zero.
 */
using UnityEngine;

public enum ECloudType
{
    Small = 0,
    Normal,
    Big,
};

public enum EWeatherState
{
    Clean = 0,
    Rain,
    Elec,
};
