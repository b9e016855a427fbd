// Stand-in for Unity's Resources: a prefab is built from the JSON layout Resources/<name>.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string pName) where T : Object
        {
            string lPath = Path.Combine(AppContext.BaseDirectory, "Resources", pName + ".json");
            if (!sPrefabs.ContainsKey(pName) && File.Exists(lPath))
            {
                List<(Component, FieldInfo, JsonElement)> lFields = new List<(Component, FieldInfo, JsonElement)>();
                StandIn.sLoading = true;
                GameObject lPrefab = Build(JsonDocument.Parse(File.ReadAllText(lPath)).RootElement, lFields);
                foreach ((Component lComponent, FieldInfo lField, JsonElement lValue) in lFields)
                    lField.SetValue(lComponent, Value(lField.FieldType, lValue, lPrefab));
                StandIn.sLoading = false;
                sPrefabs[pName] = lPrefab;
            }
            // Only GameObject prefabs are built in this stub, so asking for another asset type,
            // such as a Texture2D, gives null, whereas Unity loads an asset of that type.
            return sPrefabs.GetValueOrDefault(pName) as T;
        }

        private static GameObject Build(JsonElement pLayout, List<(Component, FieldInfo, JsonElement)> pFields)
        {
            GameObject lGO = new GameObject(pLayout.GetProperty("name").GetString());
            lGO.AddComponent<RectTransform>();
            if (pLayout.TryGetProperty("active", out JsonElement lActive))
                lGO.SetActive(lActive.GetBoolean());
            if (pLayout.TryGetProperty("components", out JsonElement lComponents))
            {
                foreach (JsonElement lDesc in lComponents.EnumerateArray())
                {
                    Component lComponent = lGO.AddComponent(FindType(lDesc.GetProperty("type").GetString()));
                    foreach (JsonProperty lField in lDesc.EnumerateObject().Where(pField => pField.Name != "type"))
                        pFields.Add((lComponent, lComponent.GetType().GetField(lField.Name), lField.Value));
                }
            }
            if (pLayout.TryGetProperty("children", out JsonElement lChildren))
            {
                foreach (JsonElement lChild in lChildren.EnumerateArray())
                    Build(lChild, pFields).transform.SetParent(lGO.transform);
            }
            return lGO;
        }

        private static Type FindType(string pName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(pAssembly => !pAssembly.IsDynamic).SelectMany(pAssembly => pAssembly.GetExportedTypes())
                .First(pType => pType.Name == pName && pType.IsSubclassOf(typeof(Component)));
        }

        // A GameObject or Component field takes a path inside the prefab ("" is the root); other fields take the JSON value.
        private static object Value(Type pType, JsonElement pValue, GameObject pPrefab)
        {
            if (pType.IsArray)
            {
                Array lArray = Array.CreateInstance(pType.GetElementType(), pValue.GetArrayLength());
                for (int i = 0; i < lArray.Length; i++)
                    lArray.SetValue(Value(pType.GetElementType(), pValue[i], pPrefab), i);
                return lArray;
            }
            if (!typeof(Object).IsAssignableFrom(pType))
                return pValue.Deserialize(pType);
            string lPath = pValue.GetString();
            GameObject lGO = lPath == "" ? pPrefab : pPrefab.transform.Find(lPath).gameObject;
            return pType == typeof(GameObject) ? lGO : lGO.GetComponent(pType);
        }
    }
}
