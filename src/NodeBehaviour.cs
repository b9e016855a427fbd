/*
 * Reads a node's behaviour JSON on demand: the menu prefab name, its style looked up by name, and
 * the world object.
 */
using SimpleJSON;

public class NodeBehaviour
{
    private readonly JSONNode mJson;

    public NodeBehaviour(JSONNode pJson)
    {
        mJson = pJson;
    }

    public string Main => mJson["main"];

    public Style MainStyle => Style.GetStyle(mJson["style"]);

    public JSONNode World => mJson["world"];
}
