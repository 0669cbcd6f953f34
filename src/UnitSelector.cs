/*
 * Plain holder pairing a GameObject with a float distance, with no behavior.
 */
using UnityEngine;

public class UnitSelector
{

    public GameObject   gameobject { get; set; }
    public float        distance   { get; set; }

}
