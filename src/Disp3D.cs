/*
 * Shows or hides the GameObject of every loaded node that has a map object at once; nodes without
 * geometry have none and are skipped.
 */
using AlsaRa;

public static class Disp3D
{
    public static void ShowAll()
    {
        SetAllActive(true);
    }

    public static void HideAll()
    {
        SetAllActive(false);
    }

    private static void SetAllActive(bool pActive)
    {
        foreach (DataNode lNode in DataManager.GetInstance().Nodes)
        {
            if (lNode.MapObject != null)
                lNode.MapObject.gameObject.SetActive(pActive);
        }
    }
}
