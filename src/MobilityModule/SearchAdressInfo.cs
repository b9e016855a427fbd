using UnityEngine;

namespace MobilityModule
{
    public class SearchAdressInfo
    {
        public string Label;

        // x: latitude, y: longitude
        public Vector2 GpsCoord;
    }
}
