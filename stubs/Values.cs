// Stand-in for the Unity engine's value types, log, clock, application paths and plain components.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public record struct Vector4(float x, float y, float z, float w);

    public record struct Rect(float x, float y, float width, float height);

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color white => new Color(1, 1, 1);
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string pHtml, out Color pColor)
        {
            pColor = Color.white;
            // Only #RRGGBB is accepted; Unity also takes #RGB, #RGBA, #RRGGBBAA and colour names.
            if (pHtml.Length != 7 || pHtml[0] != '#' || !int.TryParse(pHtml.Substring(1), NumberStyles.HexNumber, null, out int lRgb))
                return false;
            pColor = new Color((lRgb >> 16) / 255f, (lRgb >> 8 & 255) / 255f, (lRgb & 255) / 255f);
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object pMessage) => Console.WriteLine(pMessage);
        public static void LogWarning(object pMessage) => Console.WriteLine("Warning: " + pMessage);
        public static void LogError(object pMessage) => Console.WriteLine("Error: " + pMessage);
        /// <summary>
        /// Only the message is printed, without the type and stack trace that Unity shows.
        /// </summary>
        public static void LogException(Exception pException) => Console.WriteLine("Exception: " + pException.Message);
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Application
    {
        public static string dataPath { get; set; }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Includes inactive objects and disabled cameras, unlike Unity, which returns only an
        /// enabled one.
        /// </summary>
        public static Camera main => StandIn.All(false).FirstOrDefault(pGO => pGO.tag == "MainCamera")?.GetComponent<Camera>();
    }

    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain { get; } = new Terrain();

        // Flat ground.
        public float SampleHeight(Vector3 pWorldPosition) => 0;
    }

    public enum FilterMode { Trilinear }

    public enum TextureWrapMode { Clamp }

    public class Texture : Object
    {
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public byte[] bytes;

        public Texture2D(int pWidth, int pHeight)
        {
            width = pWidth;
            height = pHeight;
        }

        // Keeps the bytes; nothing is decoded.
        public bool LoadImage(byte[] pData)
        {
            bytes = pData;
            // Width and height stay as constructed, while Unity resizes the texture to the decoded
            // image.
            return pData.Length > 0;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int pWidth, int pHeight, int pDepth)
        {
        }

        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// Rect and pivot are ignored.
        /// </summary>
        public static Sprite Create(Texture2D pTexture, Rect pRect, Vector2 pPivot) => new Sprite { texture = pTexture };
    }
}
