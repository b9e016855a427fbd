/*
 * Runs a full-screen slideshow of the images and videos listed in a data node, with an animated
 * touch icon on top and a transparent button that hides the canvas. Setup builds the canvas,
 * applies the paddings and icon sprites from the style, and turns each listed id into a MediaInfo.
 * It then activates the canvas and shows the first item. After that, Update calls UpdateModule
 * each frame while the canvas is active, looping through the list and cycling the icon sprites.
 * Images are shown through an Image, and videos through a RawImage fed by a VideoPlayer render
 * texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Video;
using SimpleJSON;
using System.IO;
using AlsaRa;

public class DynamicScreenModule : MonoBehaviour, IModule 
{
    /// <summary>
    /// Index into mediasToShow of the item on screen; it is only meaningful once the list is
    /// non-empty.
    /// </summary>
    int currentMedia ;
    /// <summary>
    /// Set at the very end of Setup, so Update does nothing while Setup is still yielding.
    /// </summary>
    bool isInit = false;

    GameObject CanvasDynamic;
    Image displayImage;
    Image iconImg;
    List<MediaInfo> mediasToShow = new List<MediaInfo>();
    RawImage displayVideo ;
    VideoPlayer player;

    Sprite[] mIconSprites;
    /// <summary>
    /// Seconds between icon sprite changes; Setup replaces it with the style value.
    /// </summary>
    float mSpriteDuration = .2f;
    int currentIcon;
    /// <summary>
    /// Time.time of the last icon change, compared against mSpriteDuration.
    /// </summary>
    float lastChangeTime;
    /// <summary>
    /// Time.time when the current media was shown, compared against its TimeToShow.
    /// </summary>
    float lastSwitch;

    public enum MediaType
    { Image, Video }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // Create the structure of the module
        DataNode lDataNode = DataManager.GetInstance().GetNode("dynamicScreenData");
        // Falls back to a second node name. With neither node present, Setup ends before any
        // canvas is built, isInit stays false and Update never runs the module.
        if (lDataNode == null) lDataNode = DataManager.GetInstance().GetNode("dynamic_screen");
        if (lDataNode == null) yield break;


        CanvasDynamic = Instantiate(Resources.Load<GameObject>("DynamicScreenCanvas"));
        // Clicking the full-screen transparent button hides the canvas, and Update stops advancing
        // media until Activate is called again.
        CanvasDynamic.transform.Find("Background/TransparentButton").GetComponent<Button>().onClick.AddListener(() => { 
            Deactivate();
        });

        displayImage = CanvasDynamic.transform.Find("Background/DisplayImage").GetComponent<Image>();
        displayVideo = CanvasDynamic.transform.Find("Background/DisplayVideo").GetComponent<RawImage>();
        iconImg = CanvasDynamic.transform.Find("Background/Touch").GetComponent<Image>();

        // Set display image offset according to style
        Vector4 lValue = pStyle.GetVec4(DynamicScreenModuleStyle.ViewPadding);
        // Padding is read as left, top, right, bottom in x, y, z, w. offsetMin takes left and
        // bottom, and offsetMax takes the negated right and top, so positive values shrink the
        // rect inward. For padding (10, 20, 30, 40), offsetMin is (10, 40) and offsetMax is (-30,
        // -20).
        Vector2 lVec2;
        // define offset for image view
        lVec2 = new Vector2(lValue.x, lValue.w);
        displayImage.rectTransform.offsetMin = lVec2;
        displayVideo.rectTransform.offsetMin = lVec2;
        lVec2 = new Vector2(-lValue.z, -lValue.y);
        displayImage.rectTransform.offsetMax = lVec2;
        displayVideo.rectTransform.offsetMax = lVec2;
        
        lValue = pStyle.GetVec4(DynamicScreenModuleStyle.IconPadding);
        iconImg.rectTransform.offsetMin = new Vector2(lValue.x, lValue.w);
        iconImg.rectTransform.offsetMax = new Vector2(-lValue.z, -lValue.y);

        mSpriteDuration = pStyle.GetFloat(DynamicScreenModuleStyle.IconsTime);
        mIconSprites = pStyle.GetSpriteArray(DynamicScreenModuleStyle.Icons);
        // With no icon sprites, the Touch image keeps whatever sprite the prefab has.
        if (mIconSprites != null && mIconSprites.Length != 0)
        {
            currentIcon = 0;
            iconImg.sprite = mIconSprites[currentIcon];
        }

        player = displayVideo.GetComponent<VideoPlayer>();
        // Subscribed once here; every later Prepare in SetVideo ends in Player_prepareCompleted,
        // which starts playback.
        player.prepareCompleted += Player_prepareCompleted;
        // Builds one MediaInfo per entry of the images array. The times array is optional and
        // matched by index, so uncovered entries default to 10 seconds. With 3 images and times
        // [4, 6], the times are 4, 6 and 10, though videos get their own time in MediaInfo.
        for (int i = 0; i < lDataNode.ContentNode[DynamicScreenModuleData.Images.Value].Count; i++)
        {
            float lTime = 10;
            if (lDataNode.ContentNode[DynamicScreenModuleData.Times.Value] != null && i < lDataNode.ContentNode[DynamicScreenModuleData.Times.Value].Count)
                lTime = lDataNode.ContentNode[DynamicScreenModuleData.Times.Value][i];

            mediasToShow.Add(new MediaInfo(lDataNode.ContentNode[DynamicScreenModuleData.Images.Value][i], lTime));
        }

        // Don't have to be executed in same cycle
        yield return null;
        // At the end, activate by default. We can consider as preview
        Activate();

        // lastChangeTime starts the icon timer here too, so the first icon change comes
        // mSpriteDuration seconds after the first media.
        if (mediasToShow.Count > 0)
        {
            currentMedia = 0;
            lastChangeTime = Time.time;
            SetMedia(mediasToShow[currentMedia]);
        }

        isInit = true;
    }


    public void Activate()
    {
        if (CanvasDynamic != null)
        {
            CanvasDynamic.SetActive(true);
        }
    }

    public void Deactivate()
    {
        if (CanvasDynamic != null)
        {
            CanvasDynamic.SetActive(false);
        }
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    public void UpdateLanguage()
    {
        
    }

    private void Update()
    {
        // activeSelf is checked rather than activeInHierarchy, so only deactivating the canvas
        // itself pauses the slideshow.
        if (isInit && CanvasDynamic != null && CanvasDynamic.activeSelf)
        {
            if (mediasToShow.Count != 0)
                UpdateModule();
        }
    }

    public void UpdateModule()
    {
        // Switch once the display time is over and no video is still playing
        if (Time.time - lastSwitch > mediasToShow[currentMedia].TimeToShow && !player.isPlaying)
        {
            // With times [10, 3], item 0 stays 10 s and item 1 stays 3 s, then the index wraps
            // back to 0. A time of 0 or -1 from MediaInfo lets the item pass on the next frame
            // where no video is playing.
            currentMedia++;
            if (currentMedia >= mediasToShow.Count) currentMedia = 0;
            SetMedia(mediasToShow[currentMedia]);
        }

        // The icon animation runs only with at least two sprites, and the index wraps to 0 after
        // the last one.
        if (mIconSprites != null && mIconSprites.Length > 1)
        {
            if (Time.time - lastChangeTime > mSpriteDuration)
            {
                currentIcon++;
                if (currentIcon >= mIconSprites.Length) currentIcon = 0;
                lastChangeTime = Time.time;
                iconImg.sprite = mIconSprites[currentIcon];
            }
        }
    }

    void SetMedia(MediaInfo pInfo)
    {
        switch (pInfo.TypeMedia)
        {
            case MediaType.Image:
                SetImage(pInfo.Image);
                break;
            case MediaType.Video:
                SetVideo(pInfo.Video);
                break;
        }

        
        // Reset after every switch, including the first from Setup, so display time counts from
        // when the item was set.
        lastSwitch = Time.time;

    }

    void SetVideo(string pVideo)
    {
        // The RawImage is shown at once, while the previous image stays visible until
        // Player_prepareCompleted hides it.
        displayVideo.gameObject.SetActive(true);

        // render video
        if (player.targetTexture != null)
            player.targetTexture.Release();
        // Each time a video is shown, a new render texture replaces the released previous one. It
        // is sized to the video rect, truncated to whole pixels, with a 24-bit depth buffer.
        RenderTexture renderTexture = new RenderTexture((int)displayVideo.rectTransform.rect.width, (int)displayVideo.rectTransform.rect.height, 24);
        player.targetTexture = renderTexture;
        player.renderMode = VideoRenderMode.RenderTexture;
        // The path from MediaManager is turned into a file URL, so videos are read from local
        // disk.
        player.url = "file://" + pVideo;
        player.Prepare();
        player.errorReceived += Player_errorReceived;
        displayVideo.texture = renderTexture;
    }
    /// <summary>
    /// Si erreur lors de la lecture d'une vidéo
    /// </summary>
    /// <param name="source"></param>
    /// <param name="message"></param>
    void Player_errorReceived(VideoPlayer source, string message)
    {
        Debug.LogError("Error on video player : " + message);
        
    }
    /// <summary>
    /// Lecture de la vidéo
    /// </summary>
    /// <param name="source"></param>
    void Player_prepareCompleted(VideoPlayer source)
    {
        // The still image is hidden only once the video can play, so there is no blank frame
        // between image and video.
        displayImage.gameObject.SetActive(false);
        player.Play();
    }
   
    void SetImage(Sprite pSprite)
    {
        displayImage.sprite = pSprite;
        displayImage.gameObject.SetActive(true);
        // Hiding the RawImage also hides the last video frame; the VideoPlayer component sits on
        // that same object.
        displayVideo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resolved once in Setup: each id becomes either a sprite or a video path, plus the seconds it
    /// stays on screen.
    /// </summary>
    class MediaInfo
    {
        public Sprite Image;
        public string Video;
        public MediaType TypeMedia;
        public float TimeToShow;

        public MediaInfo(string id, float time)
        {
            TimeToShow = time;
            if (MediaManager.GetInstance().IsVideo(id))
            {
                TypeMedia = MediaType.Video;
                Video = MediaManager.GetInstance().GetVideo(id);

                // For videos, the configured time is replaced. It becomes 5 seconds when the file
                // exists, and the switch still waits for playback to stop. It becomes -1 when the
                // file is missing, so that entry is left on the next frame.
                if (File.Exists(Video)) TimeToShow = 5;
                else TimeToShow = -1;
                
            }
            else
            {
                TypeMedia = MediaType.Image;
                Image = MediaManager.GetInstance().GetSprite(id, FilterMode.Trilinear, TextureWrapMode.Clamp);
                if (Image == null)
                {
                    // A sprite that cannot be loaded gets 0 seconds, so the empty image is passed
                    // over on the next frame.
                    TimeToShow = 0;
                }
            }
        }
    }

}
