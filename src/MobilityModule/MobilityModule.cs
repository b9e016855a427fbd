/*
 * CalculateItinerary asks JourneyPlanner for journeys between the two addresses at a departure or
 * arrival time and keeps them with the search's endpoints. It then closes and destroys the
 * previous results panel. It tells the scene's AlbItinerarySearch about the result and
 * instantiates a new "AlbItineraryResults" prefab under the same parent. Setup does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MobilityModule
{
    public class MobilityModule : MonoBehaviour, IModule
    {
        public class ResearchInfo
        {
            public SearchAdressInfo From;

            public SearchAdressInfo To;
        }

        public List<Itinerary> LastResearch = new List<Itinerary>();

        public ResearchInfo LastResearchInfo;

        private AlbItineraryResults mResults;

        public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
        {
            yield break;
        }

        public void CalculateItinerary(SearchAdressInfo pFrom, SearchAdressInfo pTo, DateTime pDate, int pHour, int pMinute, bool pIsArrivalTime)
        {
            // The time of day in pDate is dropped, so pDate at any hour with 14 and 30 gives 14:30
            // on that day.
            DateTime lWhen = pDate.Date.AddHours(pHour).AddMinutes(pMinute);
            LastResearchInfo = new ResearchInfo { From = pFrom, To = pTo };
            // GpsCoord holds latitude in x and longitude in y, so each endpoint is passed latitude
            // first.
            LastResearch = JourneyPlanner.Plan(pFrom.GpsCoord.x, pFrom.GpsCoord.y, pTo.GpsCoord.x, pTo.GpsCoord.y, lWhen, pIsArrivalTime)
                .Select(pJourney => new Itinerary(pJourney)).ToList();
            if (mResults != null)
            {
                StartCoroutine(mResults.OnClose());
                Destroy(mResults.gameObject);
            }
            // An AlbItinerarySearch must exist in the scene; its parent receives the new results
            // panel.
            AlbItinerarySearch lSearch = FindObjectOfType<AlbItinerarySearch>();
            lSearch.OnResult();
            mResults = Instantiate(Resources.Load<GameObject>("AlbItineraryResults"), lSearch.transform.parent).GetComponent<AlbItineraryResults>();
            mResults.Init();
        }
    }
}
