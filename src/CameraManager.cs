/*
 * Keeps a reduced and a full view rect, and SetRectView puts the full one on the main camera at
 * once.
 */
using UnityEngine;

public class CameraManager
{
    private Rect mReducedView;

    private Rect mFullView;

    public void SetRectView(Rect pReducedView, Rect pFullView)
    {
        mReducedView = pReducedView;
        mFullView = pFullView;
        Camera.main.rect = mFullView;
    }
}
