/*
 * Checks modules loaded at start: the external-app button and its launch, the dynamic screen's
 * media loop, KML import into data nodes and styles, and the Lambert 93 conversion of fixed
 * points.
 */
using System;
using System.IO;
using AlsaRa;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModuleTests
{
    [Fact]
    public void ExternalAppButtonRunsTheExternalProgramOnlyWithItsDll()
    {
        Kelmis.Start();
        RectTransform lButton = (RectTransform)GameObject.Find("DemoComCanvas(Clone)/ExtAppButton").transform;
        Assert.Equal((new Vector2(1700, 960), new Vector2(-20, -20)), (lButton.offsetMin, lButton.offsetMax));
        StringWriter lOutput = new StringWriter();
        // Console output is redirected so the launch message can be asserted.
        Console.SetOut(lOutput);
        lButton.GetComponent<Button>().onClick.Invoke();
        Assert.Contains("External app launched", lOutput.ToString());

        // The running module is deactivated, which removes its button, before a fresh one is set
        // up under the reloaded style.
        UnityEngine.Object.FindObjectOfType<ExternalAppModule>().Deactivate();
        string lStyles = Path.GetTempFileName();
        File.WriteAllText(lStyles, "[{\"ref\": \"ExternalApp\", \"ExtApp_dll\": \"\"}]");
        Style.LoadStyleFromModule(lStyles);
        // Setup is an enumerator; MoveNext returning false means it ended at once and created no
        // button.
        Assert.False(new GameObject("Module").AddComponent<ExternalAppModule>().Setup(null).MoveNext());
        Assert.Null(GameObject.Find("DemoComCanvas(Clone)/ExtAppButton"));
    }

    [Fact]
    public void DynamicScreenLoopsItsMediasAndHidesOnClick()
    {
        Kelmis.Start();
        const string lBackground = "DynamicScreenCanvas(Clone)/Background/";
        Image lImage = Kelmis.Find<Image>(lBackground + "DisplayImage");
        Image lIcon = Kelmis.Find<Image>(lBackground + "Touch");
        Assert.Equal(("port.png", "touch1.png"), (lImage.sprite.name, lIcon.sprite.name));
        // After 26 frames only the touch icon has changed; the displayed image is still the first
        // one.
        Kelmis.Frames(26);
        Assert.Equal(("port.png", "touch2.png"), (lImage.sprite.name, lIcon.sprite.name));
        Kelmis.Frames(125);
        Assert.Equal("falaise.png", lImage.sprite.name);
        // The missing image is passed over: the clip plays, the image hidden.
        Kelmis.Frames(104);
        Assert.False(lImage.gameObject.activeSelf);
        Assert.True(GameObject.Find(lBackground + "DisplayVideo").activeSelf);
        // After the clip the loop starts over with the first image shown again.
        Kelmis.Frames(252);
        Assert.True(lImage.gameObject.activeSelf);
        Assert.Equal("port.png", lImage.sprite.name);

        Kelmis.Click(lBackground + "TransparentButton");
        Assert.Null(GameObject.Find("DynamicScreenCanvas(Clone)"));
    }

    [Fact]
    public void KmlImportAddsFoldersAndPlacemarksUnderItsNode()
    {
        Kelmis.Start();
        DataManager lData = DataManager.GetInstance();
        // KML folders become nested nodes, so the "falaises" folder is the parent of "Sites".
        Assert.Same(lData.GetNode("falaises"), lData.GetNode("Sites").Parent);
        DataNode lChapelle = lData.GetNode("Chapelle");
        Assert.Equal("Sites", lChapelle.Parent.Id);
        Vector3 lPoint = ((Point)lChapelle.MapObject).WorldCoordinates;
        // World x and z of the placemark are compared to within one unit.
        Assert.Equal(Kelmis.ToWorld(0.3865f, 49.768f).x, lPoint.x, 1.0);
        Assert.Equal(Kelmis.ToWorld(0.3865f, 49.768f).z, lPoint.z, 1.0);
        Assert.Equal("Chapelle Notre-Dame-du-Salut", (string)lChapelle.ContentNode["description"]);
        Assert.Equal("https://example.org/chapelle.jpg", (string)lChapelle.ContentNode["medias"][0]["url"]);
        Assert.Equal(3, ((Track)lData.GetNode("Sentier du littoral").MapObject).Points.Count);

        // The polygon's style takes the KML colour (aabbggrr) and chains to the node's style.
        Style lStyle = lData.GetNode("Plage").Behaviour.MainStyle;
        Assert.Equal("poly-1", lStyle.Name);
        Assert.Equal(Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor), lStyle.GetColor(AlbatreMenuStyle.MobiliteColor));
        // Created styles are saved to the media folder; entry 1 is the one checked here.
        JSONNode lCreated = JSONNode.Parse(File.ReadAllText(MediaManager.GetInstance().MediaFolder + "/createdStyles_fr.json"))[1];
        // Colours are written as "(r,g,b)".
        Assert.Equal("(220,140,60)", (string)lCreated["Zone_mainColor"]);
    }

    [Fact]
    public void Lambert93ProjectionOfKnownPointsBothWays()
    {
        // GPSCoords holds the projected easting in longitude and northing in latitude, compared
        // here to the metre.
        GPSCoords lNotreDame = Conversion.WGS84ToLambert93(new GPSCoords(2.3488, 48.8534));
        Assert.Equal((652217, 6861681), (Math.Round(lNotreDame.longitude), Math.Round(lNotreDame.latitude)));
        // The inverse projection must return the same point to seven decimals.
        GPSCoords lBack = Conversion.Lambert93ToWGS84(new GPSCoords(652216.626, 6861681.500));
        Assert.Equal((2.3488, 48.8534), (Math.Round(lBack.longitude, 7), Math.Round(lBack.latitude, 7)));
    }
}
