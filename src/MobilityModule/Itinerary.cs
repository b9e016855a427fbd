/*
 * Wraps one journey from JourneyPlanner: it takes the modes by name, the total time as arrival
 * minus departure, and a path of (latitude, longitude) pairs. CreateTracks must run before Show or
 * Hide; it builds a hidden Track whose points go from WGS84 to Lambert 93 to world metres. Destroy
 * removes that track if it exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MobilityModule
{
    public class Itinerary
    {
        public enum Mode { BUS, WALK, BIKE, PRIVATETAXI, RIDESHARING }

        public List<Mode> Modes;

        public TimeSpan TotalTime;

        public DateTime ArrivalTime;

        private readonly (double Latitude, double Longitude)[] mPath;

        private Track mTrack;

        public Itinerary(JourneyPlanner.Journey pJourney)
        {
            // Enum.Parse is case-sensitive here, so a mode name that matches no member, such as
            // "Bus", throws an ArgumentException.
            Modes = pJourney.Modes.Select(Enum.Parse<Mode>).ToList();
            TotalTime = pJourney.Arrival - pJourney.Departure;
            ArrivalTime = pJourney.Arrival;
            mPath = pJourney.Path;
        }

        public void CreateTracks()
        {
            mTrack = new GameObject("Itinerary " + string.Join("+", Modes)).AddComponent<Track>();
            foreach ((double lLatitude, double lLongitude) in mPath)
                mTrack.Points.Add(BaseApplication.GetInstance().CoordSystem.GPSToWorld(Conversion.WGS84ToLambert93(new GPSCoords(lLongitude, lLatitude))));
            Hide();
        }

        public void Show()
        {
            mTrack.gameObject.SetActive(true);
        }

        public void Hide()
        {
            mTrack.gameObject.SetActive(false);
        }

        public void Destroy()
        {
            if (mTrack != null)
                UnityEngine.Object.Destroy(mTrack.gameObject);
        }
    }
}
