/*
 * A menu that Init sets up and whose OnOpen and OnClose MenuManager runs and waits on as
 * coroutines.
 */
using System.Collections;
using UnityEngine;

public interface IMenu
{
    void Init(DataNode pDesc, Transform pParent, Style pStyle, bool activateTuto = false);

    IEnumerator OnOpen();

    IEnumerator OnClose();
}
