/*
 * Names two layer indices as integer constants.
 */
using UnityEngine;

class Layers 
{
    public const int IgnoreRaycasts = 2;
    public const int Pick           = 12;
}
