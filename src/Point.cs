/*
 * A map object at a single world position.
 */
using UnityEngine;

public class Point : MapObject
{
    public Vector3 WorldCoordinates;
}
