// Stand-in for SimpleJSON (no package is served): the nodes, indexers and conversions that DemoCom calls.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly string mValue;
        private readonly bool mIsString;

        protected JSONNode(string pValue, bool pIsString)
        {
            mValue = pValue;
            mIsString = pIsString;
        }

        // A missing key or index reads as null.
        public virtual JSONNode this[string pKey] { get => null; set { } }

        public virtual JSONNode this[int pIndex] => null;

        public virtual int Count => 0;

        public string Value => mValue;

        public virtual void Add(JSONNode pNode)
        {
        }

        public override string ToString() => mIsString ? JsonSerializer.Serialize(mValue) : mValue;

        public static JSONNode Parse(string pJson) => From(JsonDocument.Parse(pJson).RootElement);

        private static JSONNode From(JsonElement pElement)
        {
            switch (pElement.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject lObject = new JSONObject();
                    foreach (JsonProperty lProperty in pElement.EnumerateObject())
                        lObject[lProperty.Name] = From(lProperty.Value);
                    return lObject;
                case JsonValueKind.Array:
                    JSONArray lArray = new JSONArray();
                    foreach (JsonElement lItem in pElement.EnumerateArray())
                        lArray.Add(From(lItem));
                    return lArray;
                case JsonValueKind.String:
                    return pElement.GetString();
                case JsonValueKind.Null:
                    return null;
                default:
                    return new JSONNode(pElement.GetRawText(), false);
            }
        }

        public static implicit operator JSONNode(string pValue) => pValue == null ? null : new JSONNode(pValue, true);

        public static implicit operator JSONNode(int pValue) => new JSONNode(pValue.ToString(CultureInfo.InvariantCulture), false);

        public static implicit operator string(JSONNode pNode) => pNode?.Value;

        /// <summary>
        /// Text that is not a number throws here, whereas SimpleJSON's float conversion gives 0.
        /// </summary>
        public static implicit operator float(JSONNode pNode) => pNode?.Value == null ? 0 : float.Parse(pNode.Value, CultureInfo.InvariantCulture);

        // Equal when both are null or when their values are the same string.
        public static bool operator ==(JSONNode pNode, object pOther)
        {
            string lOther = pOther is JSONNode lNode ? lNode?.Value : pOther as string;
            return ReferenceEquals(pNode, pOther) || (pNode is not null && pNode.Value != null && pNode.Value == lOther);
        }

        public static bool operator !=(JSONNode pNode, object pOther) => !(pNode == pOther);
    }

    public class JSONObject : JSONNode
    {
        private readonly Dictionary<string, JSONNode> mItems = new Dictionary<string, JSONNode>();

        public JSONObject() : base(null, false)
        {
        }

        /// <summary>
        /// A missing key gives C# null here, while SimpleJSON returns a lazy-creator node that
        /// compares equal to null.
        /// </summary>
        public override JSONNode this[string pKey] { get => mItems.GetValueOrDefault(pKey); set => mItems[pKey] = value; }

        public override int Count => mItems.Count;

        public IEnumerable<string> Keys => mItems.Keys;

        public override string ToString() => "{" + string.Join(",", mItems.Select(pItem => JsonSerializer.Serialize(pItem.Key) + ":" + (pItem.Value?.ToString() ?? "null"))) + "}";
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> mItems = new List<JSONNode>();

        public JSONArray() : base(null, false)
        {
        }

        /// <summary>
        /// An index past the end gives null and a negative one throws, while SimpleJSON returns a
        /// lazy-creator node for both.
        /// </summary>
        public override JSONNode this[int pIndex] => pIndex < mItems.Count ? mItems[pIndex] : null;

        public override int Count => mItems.Count;

        public override void Add(JSONNode pNode) => mItems.Add(pNode);

        public override string ToString() => "[" + string.Join(",", mItems.Select(pItem => pItem?.ToString() ?? "null")) + "]";
    }
}
