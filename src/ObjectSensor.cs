/*
 * Input source kinds and the stages of a button press.
 */
using UnityEngine;

public enum EInputType
{
    KeyBoard,
    Mobile,
};

public enum EPushState
{
    Down = 0,
    Press,
    Up,
    None,
};
