/*
 * Shows one menu at a time, navigating in a coroutine on this component. It first waits for the
 * current menu's OnClose, then instantiates the node's behaviour.main prefab under this transform.
 * It initializes that menu with the node's style and waits for OnOpen.
 */
using System.Collections;
using AlsaRa;
using UnityEngine;

namespace Talvibex
{
    public class MenuManager : MonoBehaviour
    {
        private IMenu mCurrentMenu;

        // "/" is the root node, "/a/b" the node of id b.
        public void NavigateTo(string pPath)
        {
            StartCoroutine(Navigate(pPath));
        }

        private IEnumerator Navigate(string pPath)
        {
            DataManager lData = DataManager.GetInstance();
            // Only the last path segment is used, so "/a/b" and "/b" give the same node; "/" takes
            // the first loaded node, and an unknown id gives null.
            DataNode lNode = pPath == "/" ? lData.Nodes[0] : lData.GetNode(pPath.Substring(pPath.LastIndexOf('/') + 1));
            if (mCurrentMenu != null)
                yield return mCurrentMenu.OnClose();
            mCurrentMenu = Instantiate(Resources.Load<GameObject>(lNode.Behaviour.Main), transform).GetComponent<IMenu>();
            mCurrentMenu.Init(lNode, transform, lNode.Behaviour.MainStyle);
            yield return mCurrentMenu.OnOpen();
        }
    }
}
