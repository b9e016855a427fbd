/*
 * Gives the height of the active terrain under a world position.
 */
using UnityEngine;

public class WorldManager
{
    public float GetTerrainAltitudeUnder(Vector3 pWorldPosition)
    {
        return Terrain.activeTerrain.SampleHeight(pWorldPosition);
    }
}
