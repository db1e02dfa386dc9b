using UnityEngine;

public enum EInputType
{
    PC,
    Mobile,
};

public enum EPushState
{
    Down = 0,
    Press,
    Up,
    None,
};
