// Stand-in for Unity's events and UI (UnityEngine.Events, UnityEngine.UI) and for Unity UI Extensions' VerticalScrollSnap.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action mListeners;

        public void AddListener(Action pCall) => mListeners += pCall;

        public void Invoke() => mListeners?.Invoke();
    }

    public class UnityEvent<T>
    {
        private Action<T> mListeners;

        public void AddListener(Action<T> pCall) => mListeners += pCall;

        public void Invoke(T pValue) => mListeners?.Invoke(pValue);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>
        /// Looked up with GetComponent here; Unity casts the target graphic.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        private string mText;

        public string text
        {
            get => mText;
            set
            {
                // Fires even when the text is unchanged, unlike Unity's InputField, which then
                // skips the event.
                mText = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }
}

namespace UnityEngine.UI.Extensions
{
    public class VerticalScrollSnap : MonoBehaviour
    {
        public int CurrentPage;

        public void GoToScreen(int pScreenIndex, bool smooth) => CurrentPage = pScreenIndex;
    }
}
