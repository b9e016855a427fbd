// The start: does Unity's part and no more. Argument: the Kelmis_Data folder; commands on standard input.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// With no argument the data folder is "Kelmis_Data" under the working directory, and GetFullPath
// makes a relative argument absolute in the same way.
Application.dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "Kelmis_Data");
new GameObject("DemoComApp").AddComponent<DemoComApp>();
StandIn.Frame();
string lLine;
while ((lLine = Console.ReadLine()) != null)
{
    // Splits into at most three words, so the text given to "type" keeps its spaces: "type Name
    // hello world" gives the target "Name" and the text "hello world".
    string[] lWords = lLine.Trim().Split(' ', 3);
    // The lookup runs for every command that has a second word; for "wait" that word is the number
    // of seconds, and the result is not used.
    GameObject lTarget = lWords.Length > 1 ? GameObject.Find(lWords[1]) : null;
    switch (lWords[0])
    {
        case "wait":
            // Seconds are parsed with the invariant culture, so "0.5" works and "0,5" does not; a
            // frame runs every 20 ms until Time.time reaches the end.
            for (float lEnd = Time.time + float.Parse(lWords[1], CultureInfo.InvariantCulture); Time.time < lEnd; Thread.Sleep(20))
                StandIn.Frame();
            break;
        // A target that is missing or has no Button falls through to default and is echoed as "? "
        // plus the line; "type" behaves the same way with InputField.
        case "click" when lTarget?.GetComponent<Button>() != null:
            lTarget.GetComponent<Button>().onClick.Invoke();
            break;
        case "type" when lTarget?.GetComponent<InputField>() != null:
            lTarget.GetComponent<InputField>().text = lWords.Length > 2 ? lWords[2] : "";
            break;
        case "dump":
            foreach (GameObject lRoot in StandIn.Roots.ToList())
                Dump(lRoot.transform, "");
            break;
        default:
            Console.WriteLine("? " + lLine);
            break;
    }
    // Every command, unknown ones included, is followed by one more frame.
    StandIn.Frame();
}

// The screen: active objects with their text and image; a hidden object is named, not opened.
static void Dump(Transform pTransform, string pIndent)
{
    GameObject lGO = pTransform.gameObject;
    string lText = lGO.GetComponent<Text>()?.text;
    string lSprite = lGO.GetComponent<Image>()?.sprite?.name;
    // Prints one line per object, indented two spaces per depth, for example Title "Hello" [logo];
    // the quotes appear only when there is a Text, and the brackets only when there is a sprite.
    Console.WriteLine(pIndent + lGO.name + (lGO.activeSelf ? "" : " (hidden)") + (lText != null ? " \"" + lText + "\"" : "") + (lSprite != null ? " [" + lSprite + "]" : ""));
    // Testing activeSelf stops the walk at a hidden object, so none of its children are printed.
    for (int i = 0; lGO.activeSelf && i < pTransform.childCount; i++)
        Dump(pTransform.GetChild(i), pIndent + "  ");
}
