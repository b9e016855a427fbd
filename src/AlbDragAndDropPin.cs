using System;
using UnityEngine;

// A pin dragged onto the map; the Point below it marks where it stands.
public class AlbDragAndDropPin : MonoBehaviour
{
    public Action<Vector3> OnPositionSet;

    public bool Activate = true;

    public void SetWorldPosition(Vector3 pWorldPosition)
    {
        // Passing true finds the Point even after SetVisibilityOnMap(false) has hidden it.
        GetComponentInChildren<Point>(true).WorldCoordinates = pWorldPosition;
    }

    public void SetVisibilityOnMap(bool pVisibility)
    {
        GetComponentInChildren<Point>(true).gameObject.SetActive(pVisibility);
    }

    // Drop handler: pWorldPosition is where the drag and the terrain raycast land.
    public void OnDrop(Vector3 pWorldPosition)
    {
        // With Activate false a drop neither moves the pin nor calls OnPositionSet.
        if (!Activate)
            return;
        SetWorldPosition(pWorldPosition);
        OnPositionSet(pWorldPosition);
    }
}
