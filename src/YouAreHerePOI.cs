using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The "you are here" point: where the table stands.
public class YouAreHerePOI : MonoBehaviour, IModule
{
    public Vector3 WorldCoordinates;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        WorldCoordinates = BaseApplication.GetInstance().CoordSystem.GPSToWorld(Config.Other.TabCoord);
        yield break;
    }
}
