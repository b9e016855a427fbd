/*
 * Parses a JSON file into static fields: the language, the module names in file order, and the
 * table's coordinates. CoordSystem and YouAreHerePOI read those coordinates, so Load must run
 * before them.
 */
using System.IO;
using SimpleJSON;

public static class Config
{
    public static string Language;

    public static string[] Modules;

    public static class Other
    {
        public static GPSCoords TabCoord;
    }

    public static void Load(string pPath)
    {
        JSONNode lConfig = JSONNode.Parse(File.ReadAllText(pPath));
        Language = lConfig["language"];
        Modules = new string[lConfig["modules"].Count];
        for (int i = 0; i < Modules.Length; i++)
            Modules[i] = lConfig["modules"][i];
        JSONNode lTabCoord = lConfig["other"]["tab_coord"];
        // tab_coord is a two-number array whose first value is taken as longitude (X) and whose
        // second as latitude (Y).
        Other.TabCoord = new GPSCoords(lTabCoord[0], lTabCoord[1]);
    }
}
