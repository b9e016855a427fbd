/*
 * Builds the results panel for an itinerary search: one list row and one map track per itinerary
 * from the mobility module's last research, plus a row of mode buttons that filter the list. Init
 * must run first; it finds the mode buttons, then starts a coroutine that creates one row per
 * frame, records each mode's fastest time, hides buttons with no time and picks a starting mode.
 * Selecting a mode or clicking a row shows at most one itinerary's track and marks its row
 * selected, hiding the rest. ClearResultsAndReset destroys the itineraries and empties the
 * lookups.
 */
using Talvibex;
using MobilityModule;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbItineraryResults : MonoBehaviour
{
	/// <summary>
	/// Mode whose itineraries are listed; rows created before the first SelectMode call are
	/// filtered by it, so BUS is the starting filter.
	/// </summary>
	private Itinerary.Mode selectedMode = Itinerary.Mode.BUS;

	private Dictionary<Itinerary.Mode, Button> buttonsByModes = new Dictionary<Itinerary.Mode, Button>();

	private Dictionary<Itinerary.Mode, Text> textByModes = new Dictionary<Itinerary.Mode, Text>();

	/// <summary>
	/// Maps each itinerary to its list row so mode filtering and selection can reach the row's
	/// ItineraryMenuItem.
	/// </summary>
	private Dictionary<Itinerary, RectTransform> itemsByItineraries = new Dictionary<Itinerary, RectTransform>();

	private List<Itinerary> mItineraries = new List<Itinerary>();

	private RectTransform menu;

	public void Init()
	{
		menu = GetComponent<RectTransform>();
		InitModesButtons();
		// The coroutine runs on the shared CoroutineObject instance rather than on this component
		// and builds rows across frames, so the lists are incomplete until it finishes.
		CoroutineObject.GetInstance().StartCoroutine(CreateItineraryButtonAndTrack());
	}

	private void InitModesButtons()
	{
		// Button children are matched by a substring of their name, tested in the order BUS, WALK,
		// BIKE, PRIVATETAXI, RIDESHARING; a child matching none is ignored, and two children
		// matching the same mode make Dictionary.Add throw.
		Transform modesLine = menu.Find("ModesLine");
		for (int i = 0; i < modesLine.childCount; i++)
		{
			if (modesLine.GetChild(i).name.Contains("BUS"))
			{
				textByModes.Add(Itinerary.Mode.BUS, modesLine.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.BUS, modesLine.GetChild(i).GetComponent<Button>());
			}
			else if (modesLine.GetChild(i).name.Contains("WALK"))
			{
				textByModes.Add(Itinerary.Mode.WALK, modesLine.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.WALK, modesLine.GetChild(i).GetComponent<Button>());
			}
			else if (modesLine.GetChild(i).name.Contains("BIKE"))
			{
				textByModes.Add(Itinerary.Mode.BIKE, modesLine.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.BIKE, modesLine.GetChild(i).GetComponent<Button>());
			}
			else if (modesLine.GetChild(i).name.Contains("PRIVATETAXI"))
			{
				textByModes.Add(Itinerary.Mode.PRIVATETAXI, modesLine.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.PRIVATETAXI, modesLine.GetChild(i).GetComponent<Button>());
			}
			else if (modesLine.GetChild(i).name.Contains("RIDESHARING"))
			{
				textByModes.Add(Itinerary.Mode.RIDESHARING, modesLine.GetChild(i).Find("Text").GetComponentInChildren<Text>());
				buttonsByModes.Add(Itinerary.Mode.RIDESHARING, modesLine.GetChild(i).GetComponent<Button>());
			}
		}
		foreach (Itinerary.Mode lMode in buttonsByModes.Keys)
		{
			// Each iteration's lMode is captured separately, so each button selects its own mode.
			buttonsByModes[lMode].onClick.AddListener(delegate
			{
				SelectMode(lMode);
			});
		}
	}

	private void SelectMode(Itinerary.Mode pMode, bool init = false)
	{
		// A click on the already selected mode does nothing; init forces the colours and rows to
		// refresh on the first call.
		if (pMode == selectedMode && !init)
		{
			return;
		}
		selectedMode = pMode;
		foreach (Itinerary.Mode key in textByModes.Keys)
		{
			// The active mode gets white text and icon, every other mode black at 30% opacity.
			Color color = ((pMode == key) ? Color.white : new Color(0f, 0f, 0f, 0.3f));
			textByModes[key].color = color;
			textByModes[key].transform.parent.Find("Image").GetComponent<Image>().color = color;
		}
		bool lShown = false;
		for (int i = 0; i < mItineraries.Count; i++)
		{
			// Rows are filtered by whether the mode appears anywhere in the itinerary; the first
			// visible itinerary in list order becomes the shown and selected one, and every other
			// itinerary, visible or not, is hidden and unselected.
			bool lHasMode = mItineraries[i].Modes.Contains(selectedMode);
			itemsByItineraries[mItineraries[i]].gameObject.SetActive(lHasMode);
			if (!lShown && lHasMode)
			{
				mItineraries[i].Show();
				itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Select();
				lShown = true;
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
		if (BaseApplication.GetModule<MobilityModule.MobilityModule>(out var lModule))
		{
			mItineraries = lModule.LastResearch;
			Transform lParent = menu.Find("Scroll/Viewport/Content");
			// Fastest total time in seconds for each itinerary's first mode only, e.g. two
			// itineraries starting with BUS at 1200 s and 900 s leave BUS at 900.
			Dictionary<Itinerary.Mode, float> timeByMode = new Dictionary<Itinerary.Mode, float>();
			for (int i = 0; i < mItineraries.Count; i++)
			{
				GameObject lItem = Object.Instantiate(Resources.Load<GameObject>("ItineraryMenuItem"));
				lItem.transform.SetParent(lParent);
				Itinerary lIt = mItineraries[i];
				lItem.GetComponent<ItineraryMenuItem>().Init(lIt);
				lIt.CreateTracks();
				lItem.GetComponent<Button>().onClick.AddListener(delegate
				{
					ItineraryClicked(lIt);
				});
				itemsByItineraries.Add(mItineraries[i], lItem.GetComponent<RectTransform>());
				// Visibility here uses selectedMode as it is before SelectMode runs at the end.
				lItem.SetActive(mItineraries[i].Modes.Contains(selectedMode));
				if (mItineraries[i].Modes.Count > 0)
				{
					if (!timeByMode.ContainsKey(mItineraries[i].Modes[0]))
					{
						timeByMode.Add(mItineraries[i].Modes[0], float.MaxValue);
					}
					if (mItineraries[i].TotalTime.TotalSeconds < timeByMode[mItineraries[i].Modes[0]])
					{
						timeByMode[mItineraries[i].Modes[0]] = (float)mItineraries[i].TotalTime.TotalSeconds;
					}
				}
				else
				{
					// An itinerary with no modes still gets a row but feeds no time; its arrival
					// time is logged as an error.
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
			// A mode button stays visible only if some itinerary starts with that mode.
			foreach (Itinerary.Mode key in buttonsByModes.Keys)
			{
				if (!timeByMode.ContainsKey(key))
				{
					buttonsByModes[key].gameObject.SetActive(value: false);
				}
			}
			// The starting mode falls back from BUS to BIKE to WALK; WALK is used even if no
			// itinerary starts with it.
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
		// Only the clicked itinerary keeps its track shown and its row selected; row visibility
		// set by the mode filter is left as it is.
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
		// Emptying the lookups lets InitModesButtons and the coroutine add the same keys again
		// after a new Init without Dictionary.Add throwing.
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
