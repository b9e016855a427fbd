// Stand-in for a journey planning server: one journey per mode, timed from the straight-line distance at plain speeds.
using System;
using System.Collections.Generic;

public static class JourneyPlanner
{
    public class Journey
    {
        public string[] Modes;
        public DateTime Departure;
        public DateTime Arrival;
        public (double Latitude, double Longitude)[] Path;
    }

    // Metres per second; a bus journey also walks to and from its stops.
    private static readonly (string[] Modes, double Speed, double WalkSeconds)[] sModes =
    {
        (new[] { "WALK" }, 1.4, 0),
        (new[] { "BIKE" }, 4.5, 0),
        (new[] { "BUS", "WALK" }, 9, 600),
    };

    public static List<Journey> Plan(double pFromLatitude, double pFromLongitude, double pToLatitude, double pToLongitude, DateTime pWhen, bool pArriveBy)
    {
        double lNorth = (pToLatitude - pFromLatitude) * Math.PI / 180;
        double lEast = (pToLongitude - pFromLongitude) * Math.PI / 180 * Math.Cos((pFromLatitude + pToLatitude) * Math.PI / 360);
        double lDistance = 6371000 * Math.Sqrt(lNorth * lNorth + lEast * lEast);
        List<Journey> lJourneys = new List<Journey>();
        foreach ((string[] lModes, double lSpeed, double lWalkSeconds) in sModes)
        {
            TimeSpan lDuration = TimeSpan.FromSeconds(Math.Round(lDistance / lSpeed + lWalkSeconds));
            DateTime lDeparture = pArriveBy ? pWhen - lDuration : pWhen;
            lJourneys.Add(new Journey
            {
                Modes = lModes,
                Departure = lDeparture,
                Arrival = lDeparture + lDuration,
                Path = new[] { (pFromLatitude, pFromLongitude), (pToLatitude, pToLongitude) },
            });
        }
        return lJourneys;
    }
}
