/*
 * A shared component created lazily: the first GetInstance call adds a "CoroutineObject"
 * GameObject, and later calls return that same one.
 */
using UnityEngine;

public class CoroutineObject : MonoBehaviour
{
    private static CoroutineObject sInstance;

    public static CoroutineObject GetInstance()
    {
        if (sInstance == null)
            sInstance = new GameObject("CoroutineObject").AddComponent<CoroutineObject>();
        return sInstance;
    }
}
