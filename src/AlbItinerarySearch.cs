/*
 * Drives the itinerary search form: departure and destination address fields, each paired with a
 * draggable map pin, a date button that opens a calendar, hour and minute scroll wheels, and a
 * departure/arrival toggle. Init wires these together; choosing an address moves its pin onto the
 * terrain, and dropping a pin fills its field, with coordinates converted between world space,
 * Lambert 93 and WGS84. CalculateItinerary locks the form and hands the inputs to the mobility
 * module. OnResult then hides the pins and rewrites the fields from the module's last research,
 * and Reset shows the pins again.
 */
using MobilityModule;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class AlbItinerarySearch : MonoBehaviour, IMenu
{
	public GameObject Tuto;

	public AutoCompleteAdress Departure;

	public AutoCompleteAdress Destination;

	public AlbDragAndDropPin DeparturePin;

	public AlbDragAndDropPin DestinationPin;

	public Button Calculate;

	public Button Date;

	public Button DepartureTime;

	public Button ArrivalTime;

	public VerticalScrollSnap Hour;

	public VerticalScrollSnap Minutes;

	public GameObject LoadingSearch;

	public Button[] hourAdnMinutesButton;

	public Image[] imageToColor;

	private Style currentStyle;

	private bool tutoIsActivated;

	private Calendar currentCalendar;

	/// <summary>
	/// True when the chosen time is an arrival time; it is passed to the mobility search and starts
	/// as arrival.
	/// </summary>
	private bool isArrivalTime = true;

	/// <summary>
	/// Date shown on the Date button and passed to the search; the hour and minute are sent
	/// separately from the wheels.
	/// </summary>
	private DateTime currentDate = DateTime.Now;

	public RectTransform RectTr { get; set; }

	public DataNode CurrentData { get; set; }

	public bool IsSelected { get; set; }

	public bool IsPopup => false;

	public void Init(DataNode pDesc, Transform pParent, Style pStyle, bool activateTuto = false)
	{
		RectTr = GetComponent<RectTransform>();
		CurrentData = pDesc;
		currentStyle = pStyle;
		Tuto.gameObject.SetActive(activateTuto);
		tutoIsActivated = activateTuto;
		InitDepartureAndDestination();
		InitDateAndHour();
		Calculate.onClick.AddListener(CalculateItinerary);
		LoadingSearch.SetActive(value: false);
		DepartureTime.onClick.AddListener(delegate
		{
			DepartureOrArrivalClicked(setToArrival: false);
		});
		ArrivalTime.onClick.AddListener(delegate
		{
			DepartureOrArrivalClicked(setToArrival: true);
		});
		SetStyle();
		// With the tutorial shown, both address result lists are moved 80 units down.
		if (tutoIsActivated)
		{
			RectTransform departureList = Departure.ListResult as RectTransform;
			Vector2 departurePosition = departureList.anchoredPosition;
			departurePosition.y -= 80f;
			departureList.anchoredPosition = departurePosition;
			RectTransform destinationList = Destination.ListResult as RectTransform;
			Vector2 destinationPosition = destinationList.anchoredPosition;
			destinationPosition.y -= 80f;
			destinationList.anchoredPosition = destinationPosition;
		}
	}

	private void InitDepartureAndDestination()
	{
		Departure.Init();
		Destination.Init();
		Departure.InfoSelected = DepartureSetFromResearch;
		Destination.InfoSelected = DestinationSetFromResearch;
		// Fields and pins update each other: a picked address moves its pin, and a dropped pin
		// fills its field.
		DeparturePin.OnPositionSet = DepartureSetFromPin;
		DestinationPin.OnPositionSet = DestinationSetFromPin;
	}

	public void SetDepartureFromTable()
	{
		// Config.Other.TabCoord is converted from Lambert 93 to WGS84 for the field, while the pin
		// goes to the YouAreHerePOI world position only when that module exists.
		Departure.SetGPSInfo(Conversion.Lambert93ToWGS84(Config.Other.TabCoord));
		if (BaseApplication.GetModule<YouAreHerePOI>(out var poi))
		{
			DeparturePin.SetWorldPosition(poi.WorldCoordinates);
		}
	}

	public void SetDestinationFromNode(DataNode pNode)
	{
		Vector3 worldPos = Vector3.zero;
		// Nodes without a map object, or whose map object is neither a Point nor a Track, leave
		// the destination unchanged; a Track uses its first point.
		if (pNode.MapObject == null)
		{
			return;
		}
		if (pNode.MapObject is Point point)
		{
			worldPos = point.WorldCoordinates;
		}
		else
		{
			if (!(pNode.MapObject is Track track))
			{
				return;
			}
			worldPos = track.Points[0];
		}
		// The world position goes to the coordinate system's GPS value, which is then converted
		// from Lambert 93 to WGS84 for the field.
		Destination.SetGPSInfo(Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(worldPos)));
		DestinationPin.SetWorldPosition(worldPos);
	}

	private void DepartureSetFromResearch(SearchAdressInfo info)
	{
		// GpsCoord's y is passed first and x second; the Lambert 93 result is placed in world
		// space and its height snapped to the terrain under it, so the pin sits on the ground.
		GPSCoords gpsCoords = Conversion.WGS84ToLambert93(new GPSCoords(info.GpsCoord.y, info.GpsCoord.x));
		Vector3 worldPos = BaseApplication.GetInstance().CoordSystem.GPSToWorld(gpsCoords);
		worldPos.y = BaseApplication.GetInstance().WorldMng.GetTerrainAltitudeUnder(worldPos);
		DeparturePin.SetWorldPosition(worldPos);
	}

	private void DestinationSetFromResearch(SearchAdressInfo info)
	{
		GPSCoords gpsCoords = Conversion.WGS84ToLambert93(new GPSCoords(info.GpsCoord.y, info.GpsCoord.x));
		Vector3 worldPos = BaseApplication.GetInstance().CoordSystem.GPSToWorld(gpsCoords);
		worldPos.y = BaseApplication.GetInstance().WorldMng.GetTerrainAltitudeUnder(worldPos);
		DestinationPin.SetWorldPosition(worldPos);
	}

	private void DepartureSetFromPin(Vector3 worldPos)
	{
		GPSCoords gpsCoords = BaseApplication.GetInstance().CoordSystem.WorldToGPS(worldPos);
		Departure.SetGPSInfo(Conversion.Lambert93ToWGS84(gpsCoords));
	}

	private void DestinationSetFromPin(Vector3 worldPos)
	{
		GPSCoords gpsCoords = BaseApplication.GetInstance().CoordSystem.WorldToGPS(worldPos);
		Destination.SetGPSInfo(Conversion.Lambert93ToWGS84(gpsCoords));
	}

	private void InitDateAndHour()
	{
		Transform hourContent = Hour.GetComponentInChildren<VerticalLayoutGroup>().transform;
		// Each wheel clones its first child as a template, adding 23 hour entries labelled 01 to
		// 23 and 59 minute entries labelled 01 to 59.
		InitDateContent(hourContent, hourContent.GetChild(0).gameObject, 24);
		Transform minuteContent = Minutes.GetComponentInChildren<VerticalLayoutGroup>().transform;
		InitDateContent(minuteContent, minuteContent.GetChild(0).gameObject, 60);
		Date.onClick.AddListener(DateClicked);
		Date.GetComponentInChildren<Text>().text = Utils.UpperFirstLetter(currentDate.ToString("dddd dd MMMM"));
		SetTimeToNow();
	}

	public void SetTimeToNow()
	{
		// Wheel pages run in reverse, page = 23 - hour and 59 - minute, using the time five
		// minutes from now; at 14:57 that is 15:02, giving hour page 8 and minute page 57, which
		// CalculateItinerary reads back as 23 - 8 = 15 and 59 - 57 = 2.
		Hour.CurrentPage = 24 - DateTime.Now.AddMinutes(5).Hour - 1;
		Minutes.CurrentPage = 60 - DateTime.Now.AddMinutes(5).Minute - 1;
		// Hack repeats the same positioning one frame later through GoToScreen without animation.
		CoroutineObject.GetInstance().StartCoroutine(Hack());
	}

	private IEnumerator Hack()
	{
		yield return null;
		Hour.GoToScreen(24 - DateTime.Now.AddMinutes(5).Hour - 1, smooth: false);
		Minutes.GoToScreen(60 - DateTime.Now.AddMinutes(5).Minute - 1, smooth: false);
	}

	private void InitDateContent(Transform parent, GameObject baseObj, int max)
	{
		for (int i = 1; i < max; i++)
		{
			GameObject obj = UnityEngine.Object.Instantiate(baseObj, parent);
			obj.GetComponent<Text>().text = i.ToString("00");
		}
	}

	private void DateClicked()
	{
		// Only one calendar is open at a time; clicks while it is open are ignored.
		if (currentCalendar == null)
		{
			currentCalendar = Calendar.Create(currentDate);
			currentCalendar.Validated = CalendarValidated;
			currentCalendar.Canceled = CalendarCanceled;
			currentCalendar.transform.SetParent(transform);
			(currentCalendar.transform as RectTransform).anchoredPosition3D = new Vector3(68f, -285f, 0f);
		}
	}

	private void DepartureOrArrivalClicked(bool setToArrival)
	{
		// The chosen option takes the menu style's mobility colour with white text; the other gets
		// light grey with dark grey text.
		Color selectedColor = Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor);
		Color unselectedColor = new Color(0.9254902f, 0.9254902f, 0.9254902f);
		Color selectedTextColor = Color.white;
		Color unselectedTextColor = new Color(0.23529412f, 0.23529412f, 0.23529412f);
		if (setToArrival)
		{
			DepartureTime.image.color = unselectedColor;
			DepartureTime.GetComponentInChildren<Text>().color = unselectedTextColor;
			ArrivalTime.image.color = selectedColor;
			ArrivalTime.GetComponentInChildren<Text>().color = selectedTextColor;
		}
		else
		{
			DepartureTime.image.color = selectedColor;
			DepartureTime.GetComponentInChildren<Text>().color = selectedTextColor;
			ArrivalTime.image.color = unselectedColor;
			ArrivalTime.GetComponentInChildren<Text>().color = unselectedTextColor;
		}
		isArrivalTime = setToArrival;
	}

	private void CalendarValidated(DateTime pTime)
	{
		currentDate = pTime;
		Date.GetComponentInChildren<Text>().text = Utils.UpperFirstLetter(currentDate.ToString("dddd dd MMMM"));
		// Validation destroys the calendar here; a cancel only drops the reference, so a later
		// click creates a new one.
		UnityEngine.Object.Destroy(currentCalendar.gameObject);
		currentCalendar = null;
	}

	private void CalendarCanceled()
	{
		currentCalendar = null;
	}

	public void CalculateItinerary()
	{
		// The search needs the mobility module and both endpoints; a missing endpoint only logs a
		// message.
		if (!BaseApplication.GetModule<MobilityModule.MobilityModule>(out var mobility))
		{
			return;
		}
		Debug.Log("calculate itinerary");
		if (Departure.CurrentInfo == null)
		{
			Debug.Log("le départ oh !");
			return;
		}
		if (Destination.CurrentInfo == null)
		{
			Debug.Log("la destination oh !");
			return;
		}
		// The form stays locked and the loading indicator shown until OnResult runs.
		FakeKeyboard.Instance.Hide();
		SetEditable(edit: false);
		Calculate.gameObject.SetActive(value: false);
		LoadingSearch.gameObject.SetActive(value: true);
		Tuto.SetActive(value: false);
		// Wheel pages are turned back into an hour and minute, e.g. hour page 8 gives 15.
		mobility.CalculateItinerary(Departure.CurrentInfo, Destination.CurrentInfo, currentDate, 23 - Hour.CurrentPage, 59 - Minutes.CurrentPage, isArrivalTime);
	}

	public void SetEditable(bool edit)
	{
		Calculate.gameObject.SetActive(edit);
		Hour.GetComponent<ScrollRect>().enabled = edit;
		Minutes.GetComponent<ScrollRect>().enabled = edit;
		Departure.GetComponent<CanvasGroup>().interactable = edit;
		Destination.GetComponent<CanvasGroup>().interactable = edit;
		Date.interactable = edit;
		DeparturePin.Activate = edit;
		DestinationPin.Activate = edit;
		for (int i = 0; i < hourAdnMinutesButton.Length; i++)
		{
			hourAdnMinutesButton[i].interactable = edit;
		}
		// The tutorial reappears only when editing is re-enabled and it was activated in Init.
		Tuto.SetActive(edit && tutoIsActivated);
	}

	public void OnResult()
	{
		LoadingSearch.SetActive(value: false);
		DeparturePin.SetVisibilityOnMap(pVisibility: false);
		DestinationPin.SetVisibilityOnMap(pVisibility: false);
		// The fields are refilled with the From and To of the module's last research, when it has
		// one.
		if (BaseApplication.GetModule<MobilityModule.MobilityModule>(out var mobility) && mobility.LastResearchInfo != null)
		{
			Departure.SetInfoFromResult(mobility.LastResearchInfo.From);
			Destination.SetInfoFromResult(mobility.LastResearchInfo.To);
		}
	}

	private void SetStyle()
	{
		Color color = Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor);
		for (int i = 0; i < imageToColor.Length; i++)
		{
			imageToColor[i].color = color;
		}
	}

	public void Reset()
	{
		// Reverses the pin hiding done by OnResult.
		DeparturePin.SetVisibilityOnMap(pVisibility: true);
		DestinationPin.SetVisibilityOnMap(pVisibility: true);
	}

	public IEnumerator OnOpen()
	{
		yield break;
	}

	public IEnumerator OnClose()
	{
		// Destroys the whole menu object; any exception thrown by Destroy is ignored.
		try
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		catch
		{
		}
		yield break;
	}
}
