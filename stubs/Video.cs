// Stand-in for Unity's VideoPlayer: nothing is decoded; a clip is ready when its file exists and ends on the frame after Play.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoRenderMode { RenderTexture }

    public class VideoPlayer : Behaviour
    {
        public string url;
        public VideoRenderMode renderMode;
        public RenderTexture targetTexture;
        public event Action<VideoPlayer> prepareCompleted;
        public event Action<VideoPlayer, string> errorReceived;
        private int mPrepareFrame = -1;
        private int mPlayFrame = -1;

        public bool isPlaying => mPlayFrame >= 0;

        public void Prepare() => mPrepareFrame = StandIn.sFrameCount;

        public void Play() => mPlayFrame = StandIn.sFrameCount;

        private void Update()
        {
            if (mPlayFrame >= 0 && StandIn.sFrameCount > mPlayFrame)
                mPlayFrame = -1;
            if (mPrepareFrame < 0 || StandIn.sFrameCount == mPrepareFrame)
                return;
            mPrepareFrame = -1;
            string lPath = url.StartsWith("file://") ? url.Substring(7) : url;
            // Only the file's existence decides success; Unity would also report a file it cannot
            // decode as an error.
            if (File.Exists(lPath))
                prepareCompleted?.Invoke(this);
            else
                errorReceived?.Invoke(this, "no video at " + url);
        }
    }
}
