/*
 * Test helpers that run the application on the StandIn scene and frame loop, whose state is
 * static, so each test starts from Reset and tests run one at a time. A one-time copy of
 * examples/Host/Kelmis_Data has its data.json redirected from the local server address to
 * examples/Host/served on disk. Start then adds DemoComApp over that copy, and Frames, Find and
 * Click drive and inspect the UI by hierarchy path.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts DemoComApp as examples/Host does, on a copy of the example data that reads its KML through file://.
public static class Kelmis
{
    public const string Menus = "DemoComCanvas(Clone)/Menus/";

    /// <summary>
    /// Runs once, when the class is first used, so every test shares one copy.
    /// </summary>
    private static readonly string sData = CopyExampleData();

    private static string CopyExampleData()
    {
        string lExample = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../examples/Host/"));
        string lCopy = Directory.CreateTempSubdirectory().FullName;
        foreach (string lFile in Directory.GetFiles(lExample + "Kelmis_Data", "*", SearchOption.AllDirectories))
        {
            string lTarget = lCopy + lFile.Substring((lExample + "Kelmis_Data").Length);
            Directory.CreateDirectory(Path.GetDirectoryName(lTarget));
            File.Copy(lFile, lTarget);
        }
        string lDataFile = lCopy + "/StreamingAssets/data.json";
        File.WriteAllText(lDataFile, File.ReadAllText(lDataFile).Replace("http://127.0.0.1:8000", "file://" + lExample + "served"));
        return lCopy;
    }

    public static void Start()
    {
        StandIn.Reset();
        Application.dataPath = sData;
        new GameObject("DemoComApp").AddComponent<DemoComApp>();
        Frames(3);
    }

    public static void Frames(int pCount)
    {
        for (int i = 0; i < pCount; i++)
            StandIn.Frame();
    }

    public static Vector3 ToWorld(double pLongitude, double pLatitude)
    {
        return BaseApplication.GetInstance().CoordSystem.GPSToWorld(Conversion.WGS84ToLambert93(new GPSCoords(pLongitude, pLatitude)));
    }

    public static T Find<T>(string pPath)
    {
        // A path with no active match throws here.
        return GameObject.Find(pPath).GetComponent<T>();
    }

    public static void Click(string pPath)
    {
        Find<Button>(pPath).onClick.Invoke();
    }
}
