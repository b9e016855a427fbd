/*
 * Keeps named styles in a static registry filled from style files; each style maps every key of
 * its entries, "ref" and "chainRef" included, to the raw JSON value. All getters go through Get
 * and rely on SimpleJSON's conversions of a node to string or float. Vectors and colours are
 * parsed from parenthesised comma lists with the invariant culture. Files must load before
 * GetStyle is used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AlsaRa;
using SimpleJSON;
using UnityEngine;

public class Style
{
    internal static readonly Dictionary<string, Style> sStyles = new Dictionary<string, Style>();

    private readonly Dictionary<string, JSONNode> mInfos = new Dictionary<string, JSONNode>();

    public string Name { get; }

    private Style(string pName)
    {
        Name = pName;
    }

    // An unknown style is an empty one, never null.
    public static Style GetStyle(string pName)
    {
        // The empty style is not registered, so each call makes a new one, and a later load does
        // not reach it.
        return pName != null && sStyles.TryGetValue(pName, out Style lStyle) ? lStyle : new Style(pName);
    }

    // A JSON array of {"ref": name, "chainRef": parent style, "<info>": value}; a later ref adds to the same style.
    public static void LoadStyleFromModule(string pPath)
    {
        JSONNode lStyles = JSONNode.Parse(File.ReadAllText(pPath));
        for (int i = 0; i < lStyles.Count; i++)
        {
            JSONObject lDesc = (JSONObject)lStyles[i];
            if (!sStyles.TryGetValue(lDesc["ref"], out Style lStyle))
                sStyles[lDesc["ref"]] = lStyle = new Style(lDesc["ref"]);
            foreach (string lKey in lDesc.Keys)
                lStyle.mInfos[lKey] = lDesc[lKey];
        }
    }

    // Looked up in the style, then along chainRef, then the info's default value.
    private JSONNode Get(InfosEnum pInfo)
    {
        if (mInfos.TryGetValue(pInfo.Value, out JSONNode lValue))
            return lValue;
        // A chainRef that names the style itself is not followed.
        if (mInfos.TryGetValue("chainRef", out JSONNode lChainRef) && lChainRef != Name)
            return GetStyle(lChainRef).Get(pInfo);
        // A default is turned into text with the invariant culture, so 0.2f becomes "0.2" and
        // GetFloat reads 0.2 back.
        return pInfo.DefaultValue == null ? null : Convert.ToString(pInfo.DefaultValue, CultureInfo.InvariantCulture);
    }

    public bool InfoExistAndNotNullOrEmpty(InfosEnum pInfo)
    {
        return !string.IsNullOrEmpty(Get(pInfo));
    }

    public string GetString(InfosEnum pInfo)
    {
        return Get(pInfo);
    }

    public float GetFloat(InfosEnum pInfo)
    {
        return Get(pInfo);
    }

    // "(left,top,right,bottom)"
    public Vector4 GetVec4(InfosEnum pInfo)
    {
        float[] lValues = GetNumbers(pInfo);
        // "(10,0,10,0)" gives left 10, top 0, right 10, bottom 0.
        return new Vector4(lValues[0], lValues[1], lValues[2], lValues[3]);
    }

    // "(r,g,b)" from 0 to 255
    public Color GetColor(InfosEnum pInfo)
    {
        float[] lValues = GetNumbers(pInfo);
        // "(0,140,200)" gives about (0, 0.549, 0.784) with alpha 1.
        return new Color(lValues[0] / 255f, lValues[1] / 255f, lValues[2] / 255f);
    }

    public Sprite GetSprite(InfosEnum pInfo)
    {
        return MediaManager.GetInstance().GetSprite(GetString(pInfo), FilterMode.Trilinear, TextureWrapMode.Clamp);
    }

    public Sprite[] GetSpriteArray(InfosEnum pInfo)
    {
        JSONNode lIds = Get(pInfo);
        // Null when neither the style, its chain nor the info has a value; otherwise each entry of
        // the array is a sprite id.
        if (lIds == null)
            return null;
        Sprite[] lSprites = new Sprite[lIds.Count];
        for (int i = 0; i < lSprites.Length; i++)
            lSprites[i] = MediaManager.GetInstance().GetSprite(lIds[i], FilterMode.Trilinear, TextureWrapMode.Clamp);
        return lSprites;
    }

    private float[] GetNumbers(InfosEnum pInfo)
    {
        // Trim removes the outer parentheses, and float.Parse accepts spaces around each number,
        // so "( 1, 2 )" reads as 1 and 2.
        return GetString(pInfo).Trim('(', ')').Split(',').Select(pNumber => float.Parse(pNumber, CultureInfo.InvariantCulture)).ToArray();
    }
}
