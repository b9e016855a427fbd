/*
 * Holds every DataNode in one flat list, filled from JSON trees whose children sit under "menu"
 * and "fiches". A node whose id is already loaded is reused, so a later file can attach children
 * under an existing node by repeating its id chain. GetNode returns the first node with the id.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

namespace AlsaRa
{
    public class DataManager
    {
        internal static DataManager sInstance = new DataManager();

        public List<DataNode> Nodes = new List<DataNode>();

        public static DataManager GetInstance()
        {
            return sInstance;
        }

        public DataNode GetNode(string pId)
        {
            return Nodes.Find(pNode => pNode.Id == pId);
        }

        // Merges the node tree of the file by id into the loaded nodes; the first file gives the root.
        public IEnumerator LoadFileFromModule(string pPath, string pLanguage)
        {
            Merge(JSONNode.Parse(File.ReadAllText(pPath)), null);
            // Everything happens on the first MoveNext, so nothing loads until the enumerator is
            // iterated, for example by StartCoroutine.
            yield break;
        }

        private void Merge(JSONNode pJson, DataNode pParent)
        {
            // A reused node keeps the JSON and parent from its first load; only the children of
            // the new JSON are merged under it.
            DataNode lNode = GetNode(pJson["id"]);
            if (lNode == null)
                Nodes.Add(lNode = new DataNode(pJson, pParent));
            foreach (string lChildren in new[] { "menu", "fiches" })
            {
                for (int i = 0; pJson[lChildren] != null && i < pJson[lChildren].Count; i++)
                    Merge(pJson[lChildren][i], lNode);
            }
        }
    }
}
