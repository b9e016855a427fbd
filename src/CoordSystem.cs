using UnityEngine;

// World metres around the table: x to the east and z to the north of Config.Other.TabCoord.
public class CoordSystem
{
    public Vector3 GPSToWorld(GPSCoords pLambert)
    {
        return new Vector3((float)(pLambert.longitude - Config.Other.TabCoord.longitude), 0, (float)(pLambert.latitude - Config.Other.TabCoord.latitude));
    }

    public GPSCoords WorldToGPS(Vector3 pWorld)
    {
        return new GPSCoords(Config.Other.TabCoord.longitude + pWorld.x, Config.Other.TabCoord.latitude + pWorld.z);
    }
}
