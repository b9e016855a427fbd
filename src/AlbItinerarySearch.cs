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

	private bool isArrivalTime = true;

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
		if (tutoIsActivated)
		{
			RectTransform rectTransform = Departure.ListResult as RectTransform;
			Vector2 anchoredPosition = (Departure.ListResult as RectTransform).anchoredPosition;
			anchoredPosition.y -= 80f;
			rectTransform.anchoredPosition = anchoredPosition;
			RectTransform rectTransform2 = Destination.ListResult as RectTransform;
			Vector2 anchoredPosition2 = (Destination.ListResult as RectTransform).anchoredPosition;
			anchoredPosition2.y -= 80f;
			rectTransform2.anchoredPosition = anchoredPosition2;
		}
	}

	private void InitDepartureAndDestination()
	{
		Departure.Init();
		Destination.Init();
		Departure.InfoSelected = DepartureSetFromResearch;
		Destination.InfoSelected = DestinationSetFromResearch;
		DeparturePin.OnPositionSet = DepartureSetFromPin;
		DestinationPin.OnPositionSet = DestinationSetFromPin;
	}

	public void SetDepartureFromTable()
	{
		Departure.SetGPSInfo(Conversion.Lambert93ToWGS84(Config.Other.TabCoord));
		if (BaseApplication.GetModule<YouAreHerePOI>(out var m))
		{
			DeparturePin.SetWorldPosition(m.WorldCoordinates);
		}
	}

	public void SetDestinationFromNode(DataNode pNode)
	{
		Vector3 zero = Vector3.zero;
		if (!(pNode.MapObject != null))
		{
			return;
		}
		if (pNode.MapObject is Point)
		{
			zero = (pNode.MapObject as Point).WorldCoordinates;
		}
		else
		{
			if (!(pNode.MapObject is Track))
			{
				return;
			}
			zero = (pNode.MapObject as Track).Points[0];
		}
		Destination.SetGPSInfo(Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(zero)));
		DestinationPin.SetWorldPosition(zero);
	}

	private void DepartureSetFromResearch(SearchAdressInfo info)
	{
		GPSCoords gPSCoords = Conversion.WGS84ToLambert93(new GPSCoords(info.GpsCoord.y, info.GpsCoord.x));
		Vector3 vector = BaseApplication.GetInstance().CoordSystem.GPSToWorld(gPSCoords);
		vector.y = BaseApplication.GetInstance().WorldMng.GetTerrainAltitudeUnder(vector);
		DeparturePin.SetWorldPosition(vector);
	}

	private void DestinationSetFromResearch(SearchAdressInfo info)
	{
		GPSCoords gPSCoords = Conversion.WGS84ToLambert93(new GPSCoords(info.GpsCoord.y, info.GpsCoord.x));
		Vector3 vector = BaseApplication.GetInstance().CoordSystem.GPSToWorld(gPSCoords);
		vector.y = BaseApplication.GetInstance().WorldMng.GetTerrainAltitudeUnder(vector);
		DestinationPin.SetWorldPosition(vector);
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
		Transform transform = Hour.GetComponentInChildren<VerticalLayoutGroup>().transform;
		InitDateContent(transform, transform.GetChild(0).gameObject, 24);
		Transform transform2 = Minutes.GetComponentInChildren<VerticalLayoutGroup>().transform;
		InitDateContent(transform2, transform2.GetChild(0).gameObject, 60);
		Date.onClick.AddListener(DateClicked);
		Date.GetComponentInChildren<Text>().text = Utils.UpperFirstLetter(currentDate.ToString("dddd dd MMMM"));
		SetTimeToNow();
	}

	public void SetTimeToNow()
	{
		int num = 24;
		int num2 = DateTime.Now.AddMinutes(5.0).Hour;
		int currentPage = num - num2 - 1;
		num = 60;
		num2 = DateTime.Now.AddMinutes(5.0).Minute;
		int currentPage2 = num - num2 - 1;
		Hour.CurrentPage = currentPage;
		Minutes.CurrentPage = currentPage2;
		CoroutineObject.GetInstance().StartCoroutine(Hack());
	}

	private IEnumerator Hack()
	{
		yield return null;
		int num = 24;
		int num2 = DateTime.Now.AddMinutes(5.0).Hour;
		int pScreenNumber = num - num2 - 1;
		num = 60;
		num2 = DateTime.Now.AddMinutes(5.0).Minute;
		int pScreenNumber2 = num - num2 - 1;
		Hour.GoToScreen(pScreenNumber, smooth: false);
		Minutes.GoToScreen(pScreenNumber2, smooth: false);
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
		if (!(currentCalendar != null))
		{
			currentCalendar = Calendar.Create(currentDate);
			currentCalendar.Validated = CalendarValidated;
			currentCalendar.Canceled = CalendarCanceled;
			currentCalendar.transform.SetParent(base.transform);
			(currentCalendar.transform as RectTransform).anchoredPosition3D = new Vector3(68f, -285f, 0f);
		}
	}

	private void DepartureOrArrivalClicked(bool setToArrival)
	{
		Color color = Style.GetStyle("AlbatreMenu").GetColor(AlbatreMenuStyle.MobiliteColor);
		Color color2 = new Color(0.9254902f, 0.9254902f, 0.9254902f);
		Color color3 = Color.white;
		Color color4 = new Color(0.23529412f, 0.23529412f, 0.23529412f);
		if (setToArrival)
		{
			DepartureTime.image.color = color2;
			DepartureTime.GetComponentInChildren<Text>().color = color4;
			ArrivalTime.image.color = color;
			ArrivalTime.GetComponentInChildren<Text>().color = color3;
		}
		else
		{
			DepartureTime.image.color = color;
			DepartureTime.GetComponentInChildren<Text>().color = color3;
			ArrivalTime.image.color = color2;
			ArrivalTime.GetComponentInChildren<Text>().color = color4;
		}
		isArrivalTime = setToArrival;
	}

	private void CalendarValidated(DateTime pTime)
	{
		currentDate = pTime;
		Date.GetComponentInChildren<Text>().text = Utils.UpperFirstLetter(currentDate.ToString("dddd dd MMMM"));
		UnityEngine.Object.Destroy(currentCalendar.gameObject);
		currentCalendar = null;
	}

	private void CalendarCanceled()
	{
		currentCalendar = null;
	}

	public void CalculateItinerary()
	{
		if (!BaseApplication.GetModule<MobilityModule.MobilityModule>(out var m))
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
		FakeKeyboard.Instance.Hide();
		SetEditable(edit: false);
		Calculate.gameObject.SetActive(value: false);
		LoadingSearch.gameObject.SetActive(value: true);
		Tuto.SetActive(value: false);
		m.CalculateItinerary(Departure.CurrentInfo, Destination.CurrentInfo, currentDate, 23 - Hour.CurrentPage, 59 - Minutes.CurrentPage, isArrivalTime);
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
		Tuto.SetActive(edit && tutoIsActivated);
	}

	public void OnResult()
	{
		LoadingSearch.SetActive(value: false);
		DeparturePin.SetVisibilityOnMap(pVisibility: false);
		DestinationPin.SetVisibilityOnMap(pVisibility: false);
		if (BaseApplication.GetModule<MobilityModule.MobilityModule>(out var m) && m.LastResearchInfo != null)
		{
			Departure.SetInfoFromResult(m.LastResearchInfo.From);
			Destination.SetInfoFromResult(m.LastResearchInfo.To);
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
		DeparturePin.SetVisibilityOnMap(pVisibility: true);
		DestinationPin.SetVisibilityOnMap(pVisibility: true);
	}

	public IEnumerator OnOpen()
	{
		yield break;
	}

	public IEnumerator OnClose()
	{
		try
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		catch
		{
		}
		yield break;
	}
}
