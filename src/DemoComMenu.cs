/*
 * Init streams the style's video through MediaManager into a 1920x1080 render texture shown by the
 * RawImage, playing once preparation completes. It then adds one Text button per child node that
 * names a menu prefab. Each button navigates to "/" plus that child's id. OnClose destroys the
 * whole menu object.
 */
using System.Collections;
using System.Linq;
using AlsaRa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

// The root menu: plays the video of its style (DemoComMenuStyle.Video) and opens the menus of its node's children.
public class DemoComMenu : MonoBehaviour, IMenu
{
    public void Init(DataNode pDesc, Transform pParent, Style pStyle, bool activateTuto = false)
    {
        RawImage lImage = GetComponent<RawImage>();
        VideoPlayer lPlayer = GetComponent<VideoPlayer>();
        lPlayer.targetTexture = new RenderTexture(1920, 1080, 24);
        lPlayer.renderMode = VideoRenderMode.RenderTexture;
        lPlayer.url = "file://" + MediaManager.GetInstance().GetVideo(pStyle.GetString(DemoComMenuStyle.Video));
        lPlayer.prepareCompleted += pSource => pSource.Play();
        lPlayer.Prepare();
        lImage.texture = lPlayer.targetTexture;
        // Children are matched by Parent reference in the flat node list; a child without
        // behaviour.main is skipped, because MenuManager needs that prefab name.
        foreach (DataNode lNode in DataManager.GetInstance().Nodes.Where(pNode => pNode.Parent == pDesc && pNode.Behaviour.Main != null))
        {
            GameObject lButton = new GameObject(lNode.Id);
            lButton.transform.SetParent(transform);
            lButton.AddComponent<Text>().text = lNode.Name;
            // MenuManager keeps only the part after the last slash, so "/" plus the id is enough
            // to reach the node.
            lButton.AddComponent<Button>().onClick.AddListener(() => BaseApplication.GetInstance().MenuMgr.NavigateTo("/" + lNode.Id));
        }
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
        Destroy(gameObject);
        yield break;
    }
}
