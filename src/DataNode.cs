/*
 * Wraps one JSON node and reads Id, Name, content, modules and behaviour from it on every access;
 * modules and behaviour fall back to an empty object. The constructor builds a Point or Track when
 * behaviour.world.geometry has coordinates, placing them through BaseApplication's CoordSystem,
 * which must therefore exist before nodes load.
 */
using SimpleJSON;
using UnityEngine;

public class DataNode
{
    private readonly JSONNode mJson;

    public DataNode Parent { get; }

    public MapObject MapObject { get; }

    public string Id => mJson["id"];

    public string Name => mJson["name"];

    public JSONNode ContentNode => mJson["content"];

    public JSONNode ModulesNode => mJson["modules"] ?? new JSONObject();

    public NodeBehaviour Behaviour => new NodeBehaviour(mJson["behaviour"] ?? new JSONObject());

    public DataNode(JSONNode pJson, DataNode pParent)
    {
        mJson = pJson;
        Parent = pParent;
        JSONNode lGeometry = Behaviour.World?["geometry"];
        if (lGeometry?["coordinates"] != null)
            MapObject = CreateMapObject(lGeometry);
    }

    // A Point, or a Track through the points of a line or of a polygon's first ring, in world coordinates.
    private MapObject CreateMapObject(JSONNode pGeometry)
    {
        GameObject lGO = new GameObject(Id);
        JSONNode lCoordinates = pGeometry["coordinates"];
        if (pGeometry["type"] == "Point")
        {
            Point lPoint = lGO.AddComponent<Point>();
            lPoint.WorldCoordinates = ToWorld(lCoordinates);
            return lPoint;
        }
        // Descends while the first entry of the first entry is itself an array: a line's
        // [[x,y],...] stays as it is, and a polygon's [[[x,y],...]] goes down once to its first
        // ring.
        while (lCoordinates[0][0].Count > 0)
            lCoordinates = lCoordinates[0];
        Track lTrack = lGO.AddComponent<Track>();
        for (int i = 0; i < lCoordinates.Count; i++)
            lTrack.Points.Add(ToWorld(lCoordinates[i]));
        return lTrack;
    }

    private static Vector3 ToWorld(JSONNode pLambert)
    {
        // Each coordinate pair is read as Lambert X then Y, matching GPSCoords' longitude,
        // latitude order.
        return BaseApplication.GetInstance().CoordSystem.GPSToWorld(new GPSCoords(pLambert[0], pLambert[1]));
    }
}
