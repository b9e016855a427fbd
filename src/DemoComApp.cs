/*
 * Sets up the demo app with the summer season, a canvas loaded from Resources with its
 * MenuManager, and camera view rects; starting shows then hides every 3D display and navigates the
 * menu to the root.
 */
using System.Collections;
using Talvibex;
using UnityEngine;

public class DemoComApp : BaseApplication
{
	protected override void InitApp()
	{
		Season.selectedSeason = SeasonEnum.SUMMER;
		MainCanvas = Object.Instantiate(Resources.Load<GameObject>("DemoComCanvas")).GetComponent<Canvas>();
		MenuMgr = MainCanvas.GetComponentInChildren<MenuManager>();
		CameraMgr.SetRectView(new Rect(0.35f, 0.3f, 0.5f, 0.5f), new Rect(0.26f, 0f, 0.74f, 1.0f));
	}

	protected override IEnumerator StartApp()
	{
		Disp3D.ShowAll();
		Disp3D.HideAll();
		MenuMgr.NavigateTo("/");
		yield return null;
	}
}
