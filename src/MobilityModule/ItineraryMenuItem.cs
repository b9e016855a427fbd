/*
 * A result row. Init writes duration, arrival time and modes into its child Text, so 4500 s
 * arriving at 09:05 by BUS then WALK shows "1 h 15 - 09:05 - BUS WALK". Select tints its Image
 * with AlbatreMenu's mobility colour, and Unselect sets it back to white.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MobilityModule
{
    public class ItineraryMenuItem : MonoBehaviour
    {
        public void Init(Itinerary pItinerary)
        {
            GetComponentInChildren<Text>().text = Utils.SecondsToDisplayMinutes((int)pItinerary.TotalTime.TotalSeconds) + " - " + pItinerary.ArrivalTime.ToString("HH:mm") + " - " + string.Join(" ", pItinerary.Modes);
        }

        public void Select()
        {
            GetComponent<Image>().color = Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor);
        }

        public void Unselect()
        {
            GetComponent<Image>().color = Color.white;
        }
    }
}
