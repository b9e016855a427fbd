/*
 * Maps media ids to files in StreamingAssets/Medias through one shared instance. Videos are
 * recognised by extension and returned as paths; images are read from disk into a texture and
 * wrapped whole in a centre-pivoted sprite named after the id.
 */
using System.IO;
using UnityEngine;

namespace AlsaRa
{
    public class MediaManager
    {
        private static readonly MediaManager sInstance = new MediaManager();

        private static readonly string[] sVideoExtensions = { ".mp4", ".webm", ".mov", ".avi" };

        public string MediaFolder => Path.Combine(Application.streamingAssetsPath, "Medias");

        public static MediaManager GetInstance()
        {
            return sInstance;
        }

        public bool IsVideo(string pId)
        {
            // Case is ignored, so "clip.MP4" counts as a video.
            return System.Array.IndexOf(sVideoExtensions, Path.GetExtension(pId).ToLowerInvariant()) >= 0;
        }

        public string GetVideo(string pId)
        {
            return Path.Combine(MediaFolder, pId);
        }

        // Null when the file is missing.
        public Sprite GetSprite(string pId, FilterMode pFilter, TextureWrapMode pWrap)
        {
            // A null id becomes empty, which gives the folder itself; File.Exists does not accept
            // a folder as a file, so the result is null.
            string lPath = Path.Combine(MediaFolder, pId ?? "");
            if (!File.Exists(lPath))
                return null;
            Texture2D lTexture = new Texture2D(2, 2) { filterMode = pFilter, wrapMode = pWrap };
            lTexture.LoadImage(File.ReadAllBytes(lPath));
            Sprite lSprite = Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
            lSprite.name = pId;
            return lSprite;
        }
    }
}
