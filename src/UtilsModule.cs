using SimpleJSON;

namespace AlsaRa
{
    public static class UtilsModule
    {
        // The chain of ids from the root down to pNode; loading it merges pContent's menu and fiches under pNode.
        public static JSONNode CreateParentStructure(DataNode pNode, out JSONNode pContent)
        {
            pContent = null;
            JSONNode lChild = null;
            for (DataNode lNode = pNode; lNode != null; lNode = lNode.Parent)
            {
                JSONNode lJson = new JSONObject();
                lJson["id"] = lNode.Id;
                lJson["menu"] = new JSONArray();
                if (lChild == null)
                    pContent = lJson;
                else
                    lJson["menu"].Add(lChild);
                lChild = lJson;
            }
            return lChild;
        }
    }
}
