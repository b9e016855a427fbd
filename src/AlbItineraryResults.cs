using Talvibex;
using MobilityModule;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbItineraryResults : MonoBehaviour
{
	private Itinerary.Mode selectedMode = Itinerary.Mode.BUS;

	private Dictionary<Itinerary.Mode, Button> buttonsByModes = new Dictionary<Itinerary.Mode, Button>();

	private Dictionary<Itinerary.Mode, Text> textByModes = new Dictionary<Itinerary.Mode, Text>();

	private Dictionary<Itinerary, RectTransform> itemsByItineraries = new Dictionary<Itinerary, RectTransform>();

	private List<Itinerary> mItineraries = new List<Itinerary>();

	private RectTransform menu;

	public void Init()
	{
		menu = base.GetComponent<RectTransform>();
		InitModesButtons();
		CoroutineObject.GetInstance().StartCoroutine(CreateItineraryButtonAndTrack());
	}

	private void InitModesButtons()
	{
		Transform transform = menu.Find("ModesLine");
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).name.Contains("BUS"))
			{
				textByModes.Add(Itinerary.Mode.BUS, transform.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.BUS, transform.GetChild(i).GetComponent<Button>());
			}
			else if (transform.GetChild(i).name.Contains("WALK"))
			{
				textByModes.Add(Itinerary.Mode.WALK, transform.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.WALK, transform.GetChild(i).GetComponent<Button>());
			}
			else if (transform.GetChild(i).name.Contains("BIKE"))
			{
				textByModes.Add(Itinerary.Mode.BIKE, transform.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.BIKE, transform.GetChild(i).GetComponent<Button>());
			}
			else if (transform.GetChild(i).name.Contains("PRIVATETAXI"))
			{
				textByModes.Add(Itinerary.Mode.PRIVATETAXI, transform.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.PRIVATETAXI, transform.GetChild(i).GetComponent<Button>());
			}
			else if (transform.GetChild(i).name.Contains("RIDESHARING"))
			{
				textByModes.Add(Itinerary.Mode.RIDESHARING, transform.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.RIDESHARING, transform.GetChild(i).GetComponent<Button>());
			}
		}
		using Dictionary<Itinerary.Mode, Button>.KeyCollection.Enumerator enumerator = buttonsByModes.Keys.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Itinerary.Mode lmod = enumerator.Current;
			buttonsByModes[lmod].onClick.AddListener(delegate
			{
				SelectMode(lmod);
			});
		}
	}

	private void SelectMode(Itinerary.Mode pMode, bool init = false)
	{
		if (pMode == selectedMode && !init)
		{
			return;
		}
		selectedMode = pMode;
		foreach (Itinerary.Mode key in textByModes.Keys)
		{
			Color color = ((pMode == key) ? Color.white : new Color(0f, 0f, 0f, 0.3f));
			textByModes[key].color = color;
			textByModes[key].transform.parent.Find("Image").GetComponent<Image>().color = color;
		}
		bool flag = false;
		for (int i = 0; i < mItineraries.Count; i++)
		{
			bool flag2 = mItineraries[i].Modes.Contains(selectedMode);
			itemsByItineraries[mItineraries[i]].gameObject.SetActive(flag2);
			if (!flag && flag2)
			{
				mItineraries[i].Show();
				itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Select();
				flag = true;
			}
			else
			{
				itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Unselect();
				mItineraries[i].Hide();
			}
		}
	}

	private IEnumerator CreateItineraryButtonAndTrack()
	{
		if (BaseApplication.GetModule<MobilityModule.MobilityModule>(out var m))
		{
			mItineraries = m.LastResearch;
			Transform lParent = menu.Find("Scroll/Viewport/Content");
			Dictionary<Itinerary.Mode, float> timeByMode = new Dictionary<Itinerary.Mode, float>();
			for (int i = 0; i < mItineraries.Count; i++)
			{
				GameObject gameObject = Object.Instantiate(Resources.Load<GameObject>("ItineraryMenuItem"));
				gameObject.transform.SetParent(lParent);
				Itinerary lIt = mItineraries[i];
				gameObject.GetComponent<ItineraryMenuItem>().Init(lIt);
				lIt.CreateTracks();
				gameObject.GetComponent<Button>().onClick.AddListener(delegate
				{
					ItineraryClicked(lIt);
				});
				itemsByItineraries.Add(mItineraries[i], gameObject.GetComponent<RectTransform>());
				gameObject.SetActive(mItineraries[i].Modes.Contains(selectedMode));
				if (mItineraries[i].Modes.Count > 0)
				{
					if (!timeByMode.ContainsKey(mItineraries[i].Modes[0]))
					{
						timeByMode.Add(mItineraries[i].Modes[0], float.MaxValue);
					}
					if (mItineraries[i].TotalTime.TotalSeconds < (double)timeByMode[mItineraries[i].Modes[0]])
					{
						timeByMode[mItineraries[i].Modes[0]] = (float)mItineraries[i].TotalTime.TotalSeconds;
					}
				}
				else
				{
					Debug.LogError(mItineraries[i].ArrivalTime);
				}
				yield return null;
			}
			foreach (Itinerary.Mode key in timeByMode.Keys)
			{
				if (textByModes.ContainsKey(key))
				{
					textByModes[key].text = Utils.SecondsToDisplayMinutes((int)timeByMode[key]);
				}
			}
			foreach (Itinerary.Mode key2 in buttonsByModes.Keys)
			{
				if (!timeByMode.ContainsKey(key2))
				{
					buttonsByModes[key2].gameObject.SetActive(value: false);
				}
			}
			Itinerary.Mode mode = Itinerary.Mode.BUS;
			if (!timeByMode.ContainsKey(mode))
			{
				mode = Itinerary.Mode.BIKE;
				if (!timeByMode.ContainsKey(mode))
				{
					mode = Itinerary.Mode.WALK;
				}
			}
			SelectMode(mode, init: true);
		}
	}

	private void ItineraryClicked(Itinerary pIt)
	{
		for (int i = 0; i < mItineraries.Count; i++)
		{
			if (mItineraries[i] == pIt)
			{
				mItineraries[i].Show();
				itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Select();
			}
			else
			{
				mItineraries[i].Hide();
				itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Unselect();
			}
		}
	}

	public void ClearResultsAndReset()
	{
		for (int i = 0; i < mItineraries.Count; i++)
		{
			mItineraries[i].Destroy();
		}
		selectedMode = Itinerary.Mode.BUS;
		buttonsByModes.Clear();
		textByModes.Clear();
		itemsByItineraries.Clear();
	}

	public IEnumerator OnClose()
	{
		ClearResultsAndReset();
		yield break;
	}
}
