/*
 * Checks the state after start (summer season, camera viewport, keyboard, welcome video, hidden
 * map objects), then that navigating to "/mobilite" replaces the root menu with the itinerary
 * search.
 */
using System.Linq;
using AlsaRa;
using Talvibex;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartOpensTheRootMenuAndNavigates()
    {
        Kelmis.Start();
        Assert.Equal(SeasonEnum.SUMMER, Season.selectedSeason);
        Assert.Equal(new Rect(0.26f, 0, 0.74f, 1), Camera.main.rect);
        Assert.NotNull(FakeKeyboard.Instance);
        Assert.EndsWith("/StreamingAssets/Medias/accueil.mp4", Kelmis.Find<VideoPlayer>(Kelmis.Menus + "DemoComMenu(Clone)").url);
        // Map objects of every node start hidden.
        Assert.All(DataManager.GetInstance().Nodes.Where(pNode => pNode.MapObject != null), pNode => Assert.False(pNode.MapObject.gameObject.activeSelf));

        BaseApplication.GetInstance().MenuMgr.NavigateTo("/mobilite");
        Assert.Null(GameObject.Find(Kelmis.Menus + "DemoComMenu(Clone)"));
        Assert.NotNull(GameObject.Find(Kelmis.Menus + "AlbItinerarySearch(Clone)"));
    }
}
