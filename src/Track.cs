/*
 * A map object made of an ordered list of world points.
 */
using System.Collections.Generic;
using UnityEngine;

public class Track : MapObject
{
    public List<Vector3> Points = new List<Vector3>();
}
