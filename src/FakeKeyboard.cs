/*
 * Keeps the most recently awakened keyboard in Instance; Hide deactivates its object.
 */
using UnityEngine;

public class FakeKeyboard : MonoBehaviour
{
    public static FakeKeyboard Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
