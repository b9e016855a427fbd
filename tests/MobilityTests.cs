/*
 * Drives the mobility menu through its UI as a user would: each test opens it via OpenSearch,
 * fills the departure and destination fields, then checks the itineraries the module keeps in
 * LastResearch and the pins, tracks and result buttons shown for them. Clicks go through scene
 * paths built from the Search and Results prefixes, and waits are counted in frames.
 */
using System;
using System.Linq;
using AlsaRa;
using MobilityModule;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MobilityTests
{
    private const string Search = Kelmis.Menus + "AlbItinerarySearch(Clone)/";
    private const string Results = Kelmis.Menus + "AlbItineraryResults(Clone)/";
    private MobilityModule.MobilityModule mMobility;

    /// <summary>
    /// Starts the app, opens the mobility entry of the root menu and waits two frames for the
    /// search menu to spawn before fetching the module and the search component.
    /// </summary>
    private AlbItinerarySearch OpenSearch()
    {
        Kelmis.Start();
        Kelmis.Click(Kelmis.Menus + "DemoComMenu(Clone)/mobilite");
        Kelmis.Frames(2);
        BaseApplication.GetModule(out mMobility);
        return UnityEngine.Object.FindObjectOfType<AlbItinerarySearch>();
    }

    [Fact]
    public void SearchPlansBetweenPickedAddressesAtTheChosenTime()
    {
        AlbItinerarySearch lSearch = OpenSearch();
        lSearch.Departure.GetComponentInChildren<InputField>().text = "gare fecamp";
        Kelmis.Click(Search + "Departure/ListResult/0");
        Assert.Equal("Gare, Fécamp", lSearch.Departure.CurrentInfo.Label);
        Assert.Equal(Kelmis.ToWorld(0.3844f, 49.7546f), lSearch.DeparturePin.GetComponentInChildren<Point>().WorldCoordinates);
        Kelmis.Click(Search + "Calculate");
        // With no destination picked, calculating runs no research, so LastResearchInfo stays
        // null.
        Assert.Null(mMobility.LastResearchInfo);

        lSearch.Destination.GetComponentInChildren<InputField>().text = "ETRETAT";
        Kelmis.Click(Search + "Destination/ListResult/1");
        Kelmis.Click(Search + "Date");
        // Next moves the calendar one day ahead, which is why lTime is built from tomorrow's date.
        Kelmis.Click(Search + "Calendar(Clone)/Next");
        Kelmis.Click(Search + "Calendar(Clone)/Validate");
        DateTime lTime = DateTime.Now.Date.AddDays(1).AddHours(14).AddMinutes(30);
        Assert.Equal(Utils.UpperFirstLetter(lTime.ToString("dddd dd MMMM")), lSearch.Date.GetComponentInChildren<Text>().text);
        // The pickers count down from their top value, so page 23 - 14 = 9 picks hour 14 and page
        // 59 - 30 = 29 picks minute 30, matching lTime.
        lSearch.Hour.CurrentPage = 23 - 14;
        lSearch.Minutes.CurrentPage = 59 - 30;
        Kelmis.Click(Search + "DepartureTime");
        Assert.Equal(new Color(0, 140 / 255f, 200 / 255f), lSearch.DepartureTime.image.color);
        Kelmis.Click(Search + "Calculate");
        Assert.Equal("Falaise d'Aval, Étretat", lSearch.Destination.GetComponentInChildren<InputField>().text);
        // In departure-time mode every itinerary starts at lTime, so arrival minus total time must
        // equal it.
        Assert.All(mMobility.LastResearch, pItinerary => Assert.Equal(lTime, pItinerary.ArrivalTime - pItinerary.TotalTime));
        // The form is made editable again before the mode is switched to arrival time and the
        // search is rerun.
        lSearch.SetEditable(true);
        Kelmis.Click(Search + "ArrivalTime");
        Kelmis.Click(Search + "Calculate");
        Assert.All(mMobility.LastResearch, pItinerary => Assert.Equal(lTime, pItinerary.ArrivalTime));
    }

    [Fact]
    public void PinsAndResultsShowTheBestTimeByModeAndTheSelectedTrack()
    {
        AlbItinerarySearch lSearch = OpenSearch();
        lSearch.SetDepartureFromTable();
        // The departure set from the table is labelled with its coordinates to five decimals.
        Assert.Equal("49.75920, 0.37270", lSearch.Departure.CurrentInfo.Label);
        lSearch.DestinationPin.OnDrop(new Vector3(1000, 0, 2000));
        // Reading the dropped pin's GPS back through ToWorld, y then x, gives the drop point's z
        // of 2000 within half a unit.
        Assert.Equal(2000, Kelmis.ToWorld(lSearch.Destination.CurrentInfo.GpsCoord.y, lSearch.Destination.CurrentInfo.GpsCoord.x).z, 0.5);
        lSearch.SetDestinationFromNode(DataManager.GetInstance().GetNode("Chapelle"));
        lSearch.CalculateItinerary();
        // Four frames let the results menu and its mode buttons build.
        Kelmis.Frames(4);
        // Single also asserts that exactly one itinerary begins by bus.
        Itinerary lBus = mMobility.LastResearch.Single(pItinerary => pItinerary.Modes[0] == Itinerary.Mode.BUS);
        Assert.Equal(Utils.SecondsToDisplayMinutes((int)lBus.TotalTime.TotalSeconds), Kelmis.Find<Text>(Results + "ModesLine/BUS/Text").text);
        Assert.Null(GameObject.Find(Results + "ModesLine/PRIVATETAXI"));
        // Tracks are named after their modes joined with "+"; the bus track shows by default and
        // the bike track does not.
        Assert.NotNull(GameObject.Find("Itinerary BUS+WALK"));
        Assert.Null(GameObject.Find("Itinerary BIKE"));

        Kelmis.Click(Results + "ModesLine/BIKE");
        GameObject lBikeTrack = GameObject.Find("Itinerary BIKE");
        Assert.NotNull(lBikeTrack);
        Assert.Null(GameObject.Find("Itinerary BUS+WALK"));
        Kelmis.Click(Results + "ModesLine/WALK");
        // The third result entry selects the bus-and-walk itinerary, so its track replaces the
        // walking one.
        GameObject.Find(Results + "Scroll/Viewport/Content").transform.GetChild(2).GetComponent<Button>().onClick.Invoke();
        Assert.Null(GameObject.Find("Itinerary WALK"));
        Assert.NotNull(GameObject.Find("Itinerary BUS+WALK"));

        lSearch.CalculateItinerary();
        // Unity's == reports a destroyed object as null, so recalculating has removed the old bike
        // track.
        Assert.True(lBikeTrack == null);
        Assert.Equal(2, GameObject.Find("DemoComCanvas(Clone)/Menus").transform.childCount);
    }

    [Fact]
    public void DurationsShowInMinutesThenHours()
    {
        // 3599 s stays in minutes, 3600 s switches to "1 h 00", and 7500 s = 2 × 3600 + 300 gives
        // "2 h 05".
        Assert.Equal(("59 min", "1 h 00", "2 h 05"), (Utils.SecondsToDisplayMinutes(3599), Utils.SecondsToDisplayMinutes(3600), Utils.SecondsToDisplayMinutes(7500)));
    }
}
