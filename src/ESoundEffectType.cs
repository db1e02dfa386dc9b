/*
 * Sound effect kinds, numbered from zero in declaration order.
 */
using UnityEngine;

public enum ESoundEffectType
{
    Boost = 0,
    StarEx,
    MainBoost,
    Item,
    Digital,
};
