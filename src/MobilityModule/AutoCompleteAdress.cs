/*
 * Init must run first: it finds the InputField and hooks Search to its text changes. Setting an
 * address, from a result button or from coordinates, writes its label into the field, which runs
 * Search when the text changes. Because the text then equals CurrentInfo.Label, the list is only
 * cleared. Geocoder results come as (label, latitude, longitude) and are stored latitude first in
 * GpsCoord.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace MobilityModule
{
    // An address field: its text is searched and each address found is a button of ListResult.
    public class AutoCompleteAdress : MonoBehaviour
    {
        public Transform ListResult;

        public Action<SearchAdressInfo> InfoSelected;

        public SearchAdressInfo CurrentInfo;

        private InputField mInput;

        public void Init()
        {
            mInput = GetComponentInChildren<InputField>();
            mInput.onValueChanged.AddListener(Search);
        }

        public void SetGPSInfo(GPSCoords pWGS84)
        {
            // Five decimals, latitude first, invariant culture: latitude 48.8566 and longitude
            // 2.3522 give "48.85660, 2.35220"; the float cast keeps about seven significant
            // digits.
            string lLabel = string.Format(CultureInfo.InvariantCulture, "{0:0.00000}, {1:0.00000}", pWGS84.latitude, pWGS84.longitude);
            SetInfoFromResult(new SearchAdressInfo { Label = lLabel, GpsCoord = new Vector2((float)pWGS84.latitude, (float)pWGS84.longitude) });
        }

        public void SetInfoFromResult(SearchAdressInfo pInfo)
        {
            CurrentInfo = pInfo;
            mInput.text = pInfo.Label;
        }

        // The label of the current address lists nothing.
        private void Search(string pText)
        {
            // Old results are destroyed before the early return, so typing back the current label
            // still leaves the list empty.
            for (int i = ListResult.childCount - 1; i >= 0; i--)
                Destroy(ListResult.GetChild(i).gameObject);
            if (pText == CurrentInfo?.Label)
                return;
            foreach ((string lLabel, double lLatitude, double lLongitude) in Geocoder.Search(pText))
            {
                SearchAdressInfo lInfo = new SearchAdressInfo { Label = lLabel, GpsCoord = new Vector2((float)lLatitude, (float)lLongitude) };
                GameObject lItem = new GameObject(ListResult.childCount.ToString());
                lItem.transform.SetParent(ListResult);
                lItem.AddComponent<Text>().text = lLabel;
                lItem.AddComponent<Button>().onClick.AddListener(() =>
                {
                    SetInfoFromResult(lInfo);
                    // SetInfoFromResult runs first, so the field already shows the label;
                    // InfoSelected is invoked with no null check and must be set.
                    InfoSelected(lInfo);
                });
            }
        }
    }
}
