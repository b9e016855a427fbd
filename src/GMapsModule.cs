/*
 * Turns KML map files referenced by data nodes into JSON data and style files that the app then
 * loads like its own data. For each node carrying a "kml" entry, Setup downloads the file into the
 * media folder. CreateJSonFile then walks its Folder and Placemark elements and writes a menu and
 * fiche structure to created_name_language.json. CreateJSonNode converts each placemark's point,
 * polygon or line from WGS84 to Lambert 93 and its HTML description to text and image links. It
 * also appends a style node to the shared stylesNodes list whenever a polygon or line refers to a
 * KML style. After all nodes are parsed, the collected styles are written and loaded first, then
 * each generated data file.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;
using System.IO;
using AlsaRa;
using System.Xml;
using System.Text;
using UnityEngine.Networking;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;

public class GMapsModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Filled through CreateStyle while placemarks are parsed and emptied at the start of each
    /// Setup, so styles from an earlier call are not written twice.
    /// </summary>
    List<JSONNode> stylesNodes = new List<JSONNode>();
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        stylesNodes.Clear();
        List<string> fileToLoad = new List<string>();

        // pNode is used directly, so Setup needs a list even though the parameter defaults to
        // null; nodes without a "kml" entry are skipped.
        for (int i = 0; i < pNode.Count; i++)
        {
            JSONNode KMLInfo = pNode[i].ModulesNode["kml"];
            if (KMLInfo != null)
            {
                string filename = Path.Combine(MediaManager.GetInstance().MediaFolder, pNode[i].Name + "_" + pLanguage + ".kml");
                // Download kml file in media folder
                yield return DownloadFile(KMLInfo["file_url"], filename);
                // Parse kml file and create data node in media folder
                string targetFilepath = Path.Combine(MediaManager.GetInstance().MediaFolder, "created_" + pNode[i].Name + "_" + pLanguage + ".json");
                // If the download failed, nothing was written, so the parse reads whatever file
                // already sits at that path, such as one saved by an earlier session.
                CreateJSonFile(pNode[i], filename, KMLInfo, pLanguage, targetFilepath, pNode[i]);
                fileToLoad.Add(targetFilepath);
            }
        }

        // Styles are registered before any generated data file is loaded, so fiches whose style
        // names point at these styles can find them.
        if (stylesNodes.Count > 0)
        {
            JSONNode stylesNode = new JSONArray();
            for (int i = 0; i < stylesNodes.Count; i++)
            {
                stylesNode.Add(stylesNodes[i]);
            }
            string stylePath = Path.Combine(MediaManager.GetInstance().MediaFolder, "createdStyles_" + pLanguage + ".json");
            // All styles from every KML of this language go into one file, overwritten on each
            // Setup.
            File.WriteAllText(stylePath, stylesNode.ToString(), UnicodeEncoding.UTF8);
            Style.LoadStyleFromModule(stylePath);
        }

        // Load data from file created by kml
        for (int i = 0; i < fileToLoad.Count; i++)
        {
            // Each load is yielded, so the files load one after another in node order.
            yield return DataManager.GetInstance().LoadFileFromModule(fileToLoad[i], pLanguage);
        }
    }

    void CreateJSonFile(DataNode pNode, string filenameKML, JSONNode kmlInfos, string language, string jsonFilepath, DataNode refNode)
    {
        // CreateParentStructure returns the root object that is saved at the end and, through the
        // out parameter, the object that receives the "menu" and "fiches" entries.
        JSONNode lParentStructure = UtilsModule.CreateParentStructure(pNode, out JSONNode folderContentArray);

        // Parse data from xml
        JSONNode foldersNode = kmlInfos["folders"];
        // "folders" lists KML folders that become menu entries, and "directChildrenFolder" lists
        // folders whose placemarks become fiches directly. "childrenFolderPrefix" names the
        // subfolders holding those fiches' children. The three behaviour entries go to each level.
        JSONNode directChildrenFolderNodes = kmlInfos["directChildrenFolder"];
        JSONNode foldersBhv = kmlInfos["foldersBhv"];
        JSONNode childBhv = kmlInfos["childBhv"];
        JSONNode subchildBhv = kmlInfos["subchildBhv"];
        JSONNode childrenFolderPrefix = kmlInfos["childrenFolderPrefix"];

        #region Load Parent folder from kml
        XmlDocument xml = new XmlDocument();
        // With no resolver, external DTDs or entities referenced by the file are not fetched while
        // loading.
        xml.XmlResolver = null;
        string lFileData = File.ReadAllText(filenameKML, Encoding.UTF8);
        xml.LoadXml(lFileData);
        XmlNamespaceManager nm = new XmlNamespaceManager(xml.NameTable);
        XmlNode root = xml.GetElementsByTagName("kml")[0];
        // KML uses a default namespace, so XPath names need a prefix; binding "kml" to the root's
        // xmlns lets "kml:Placemark" match. The root needs an xmlns attribute for this line to
        // work.
        nm.AddNamespace("kml", root.Attributes["xmlns"].InnerText);
        if (foldersNode != null)
        {
            XmlNodeList folders = xml.GetElementsByTagName("Folder");
            // The outer loop runs over the configured names, so menu entries follow the order in
            // "folders", not the KML order. A name matching several Folder elements adds one entry
            // per match, and a name matching none adds nothing.
            for (int i = 0; i < foldersNode.Count; i++)
            {
                foreach (XmlNode folderXml in folders)
                {
                    foreach (XmlNode node in folderXml.ChildNodes)
                    {
                        if (node.Name.ToLower() == "name" && (JSONNode)node.InnerText == foldersNode[i])
                        {
                            JSONNode folderJSon = CreateJSonFromXmlFolder(folderXml, node.InnerText, foldersBhv, childBhv, nm, root, refNode);
                            folderContentArray["menu"].Add(folderJSon);
                        }
                    }
                }
            }
        }
        #endregion
        #region Load Sheets from kml Node
        if (directChildrenFolderNodes != null)
        {
            XmlNodeList folders = xml.GetElementsByTagName("Folder");
            // Created only when absent, so fiches already in the parent structure are kept and new
            // ones are appended after them.
            if (folderContentArray["fiches"] == null) folderContentArray["fiches"] = new JSONArray();
            List<JSONNode> subfolderFiches = new List<JSONNode>();
            for (int i = 0; i < directChildrenFolderNodes.Count; i++)
            {

                foreach (XmlNode folderXml in folders)
                {
                    foreach (XmlNode node in folderXml.ChildNodes)
                    {
                        if (node.Name.ToLower() == "name" && (JSONNode)node.InnerText == directChildrenFolderNodes[i])
                        {
                            // The returned list holds the same node objects just added to
                            // "fiches", so setting their "fiches" below changes the saved
                            // structure.
                            subfolderFiches.AddRange(AddJSonChildren(folderXml, childBhv, folderContentArray["fiches"], nm, root, refNode));
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(childrenFolderPrefix))
            {
                for (int i = 0; i < subfolderFiches.Count; i++)
                {
                    // For prefix "sub_" and a fiche named "Lake", the Folder named "sub_Lake"
                    // supplies the children, and its placemarks use subchildBhv. The match is an
                    // exact string comparison against the trimmed fiche name.
                    string lSubFolderName = childrenFolderPrefix.Value + subfolderFiches[i]["name"].Value;

                    foreach (XmlNode folderXml in folders)
                    {
                        foreach (XmlNode node in folderXml.ChildNodes)
                        {
                            if (node.Name.ToLower() == "name" && node.InnerText == lSubFolderName)
                            {
                                // A fresh array replaces any earlier children, so if several
                                // folders share that name, only the last one's placemarks remain.
                                subfolderFiches[i]["fiches"] = new JSONArray();
                                AddJSonChildren(folderXml, subchildBhv, subfolderFiches[i]["fiches"], nm, root, refNode);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        // Write the created structure to provide data for next runtime session
        File.WriteAllText(jsonFilepath, lParentStructure.ToString(), UnicodeEncoding.UTF8);
    }

    /// <summary>
    /// Builds one menu entry: the folder name serves as id and name, bhv becomes its behaviour, and
    /// each placemark in the folder becomes a fiche with bhvChild. Unlike AddJSonChildren,
    /// placemark names are not trimmed here.
    /// </summary>
    JSONNode CreateJSonFromXmlFolder(XmlNode folder, string name, JSONNode bhv, JSONNode bhvChild, XmlNamespaceManager mngNamespace, XmlNode root,DataNode refNode)
    {
        JSONNode node = new JSONObject();
        node["id"] = name;
        node["name"] = name;
        node["behaviour"] = bhv;
        node["fiches"] = new JSONArray();

        // The XPath is relative, so only Placemark elements that are direct children of this
        // Folder are read; nested folders are not descended into.
        XmlNodeList placemarks = folder.SelectNodes("kml:Placemark", mngNamespace);
        foreach (XmlNode placemark in placemarks)
        {
            string sheetName = placemark["name"].InnerText;

            CreateJSonNode(sheetName, bhvChild, node["fiches"], placemark, root, mngNamespace,refNode);
        }

        return node;
    }

    /// <summary>
    /// Turns each placemark into a fiche added to array and returns the same nodes, so the caller
    /// can attach sub-fiches to them.
    /// </summary>
    List<JSONNode> AddJSonChildren(XmlNode folder, JSONNode bhvChild, JSONNode array, XmlNamespaceManager mngNamespace, XmlNode root,DataNode refNode)
    {
        List<JSONNode> res = new List<JSONNode>();
        XmlNodeList placemarks = folder.SelectNodes("kml:Placemark", mngNamespace);
        foreach (XmlNode placemark in placemarks)
        {
            string sheetName = placemark["name"].InnerText.Trim();
            res.Add(CreateJSonNode(sheetName, bhvChild, array, placemark, root, mngNamespace, refNode));
        }
        return res;
    }

    /// <summary>
    /// Builds one fiche for a placemark, appends it to array and returns it. Its style defaults to
    /// the reference node's main style and is replaced by the placemark's own style id when a
    /// polygon or line has a styleUrl. Geometry blocks run in the order Point, Polygon, LineString,
    /// so a later one overwrites the type and coordinates set by an earlier one.
    /// </summary>
    JSONNode CreateJSonNode(string name, JSONNode bhv, JSONNode array, XmlNode placemark, XmlNode root, XmlNamespaceManager mngNamespace,DataNode refNode)
    {
        JSONNode node = new JSONObject();
        node["id"] = name;
        node["name"] = name;
        node["behaviour"] = new JSONObject();
        node["behaviour"]["main"] = bhv["main"];
        node["behaviour"]["menu_item"] = bhv["menu_item"];
        node["behaviour"]["breadcrumb"] = bhv["breadcrumb"];
        node["behaviour"]["style"] = refNode.Behaviour.MainStyle.Name;

        // Get Geometry objects (aka World View or WV)
        JSONNode worldObj = new JSONObject();
        if (placemark["Point"] != null)
        {
            // KML tuples are longitude,latitude with an optional altitude; for "2.35,48.85,0" the
            // first two fields are used and the altitude is ignored.
            string[] values = placemark["Point"]["coordinates"].InnerText.Replace("\n", "").Trim().Split(',');
            try
            {
                // TryParse uses the current culture; when it fails, dots become commas and parsing
                // is retried, so "2.35" also parses where a comma is the decimal separator. A
                // second failure throws and is caught below.
                if (!float.TryParse(values[0], out float longitude)) longitude = float.Parse(values[0].Replace('.', ','));
                if (!float.TryParse(values[1], out float latitude)) latitude = float.Parse(values[1].Replace('.', ','));
                GPSCoords coords = new GPSCoords(longitude, latitude);
                worldObj["type"] = "Point";
                worldObj["coordinates"] = new JSONArray();
                GPSCoords point = Conversion.WGS84ToLambert93(coords);
                // Lambert 93 values are cast to int, dropping the fractional part.
                worldObj["coordinates"].Add((int)point.longitude);
                worldObj["coordinates"].Add((int)point.latitude);
            }
            catch (Exception e)
            {
                // On a parse error the raw fields are logged and the point is left out of the
                // geometry, but the fiche is still created.
                Debug.Log("values [0] : " + values[0]);
                Debug.Log("values [1] : " + values[1]);
                Debug.LogException(e);
            }
        }
        if (placemark["Polygon"] != null)
        {
            // Only LinearRing children of outerBoundaryIs are read, and rings where no point could
            // be parsed are dropped.
            XmlNodeList boundaries = placemark["Polygon"]["outerBoundaryIs"].ChildNodes;
            List<List<GPSCoords>> points = new List<List<GPSCoords>>();
            foreach (XmlNode child in boundaries)
            {
                if (child.Name == "LinearRing")
                {
                    List<GPSCoords> list = new List<GPSCoords>();
                    // Tuples are read one per line: each line gives at most one point, from its
                    // first two comma fields. Blank or indentation-only lines yield nothing.
                    string[] coordinatesXmlList = child["coordinates"].InnerText.Split('\n');
                    for (int i = 0; i < coordinatesXmlList.Length; i++)
                    {
                        GPSCoords? point = GetCoordinatesLambert93FromKMLString(coordinatesXmlList[i]);
                        if (point.HasValue)
                        {
                            list.Add(point.Value);
                        }
                    }

                    if (list.Count > 0)
                    {
                        points.Add(list);
                    }
                }
            }

            if (points.Count > 0)
            {
                // All rings are wrapped in a single polygon, so coordinates has the shape [[ring,
                // ring, ...]], with each ring a list of integer [x, y] pairs.
                worldObj["type"] = "MultiPolygon";
                worldObj["coordinates"] = new JSONArray();
                JSONArray lArray = new JSONArray();
                for (int i = 0; i < points.Count; i++)
                {
                    JSONArray pointList = new JSONArray();
                    for (int j = 0; j < points[i].Count; j++)
                    {
                        JSONArray point = new JSONArray();
                        point.Add((int)points[i][j].longitude);
                        point.Add((int)points[i][j].latitude);
                        pointList.Add(point);
                    }
                    lArray.Add(pointList);
                }
                worldObj["coordinates"].Add(lArray);
            }

            // Only polygons and lines get their own style. A leading "#" is stripped so the id
            // matches the style's ref. One style node is appended per such placemark, even when
            // several share the same styleUrl.
            if (placemark["styleUrl"] != null)
            {
                string styleUrl = placemark["styleUrl"].InnerText;
                if (styleUrl.StartsWith("#"))
                {
                    styleUrl = styleUrl.Substring(1);
                }
                stylesNodes.Add(CreateStyle(styleUrl, root, mngNamespace, "PolyStyle",refNode));
                node["behaviour"]["style"] = styleUrl;
            }
        }
        if (placemark["LineString"] != null)
        {
            List<GPSCoords> points = new List<GPSCoords>();
            string[] coordinatesXmlList = placemark["LineString"]["coordinates"].InnerText.Split('\n');
            for (int i = 0; i < coordinatesXmlList.Length; i++)
            {
                GPSCoords? point = GetCoordinatesLambert93FromKMLString(coordinatesXmlList[i]);
                if (point.HasValue)
                {
                    points.Add(point.Value);
                }
            }

            if (points.Count > 0)
            {
                // Unlike the polygon, a line's coordinates are a flat list of [x, y] pairs.
                worldObj["type"] = "LineString";
                JSONArray lArray = new JSONArray();
                for (int i = 0; i < points.Count; i++)
                {
                    JSONArray pointList = new JSONArray();
                    pointList.Add((int)points[i].longitude);
                    pointList.Add((int)points[i].latitude);
                    lArray.Add(pointList);
                }
                worldObj["coordinates"] = lArray;
            }

            if (placemark["styleUrl"] != null)
            {
                string styleUrl = placemark["styleUrl"].InnerText;
                if (styleUrl.StartsWith("#"))
                {
                    styleUrl = styleUrl.Substring(1);
                }
                stylesNodes.Add(CreateStyle(styleUrl, root, mngNamespace, "LineStyle", refNode));
                node["behaviour"]["style"] = styleUrl;
            }
        }

        // worldObj is created above, so world.geometry is written for every fiche, as an empty
        // object when no geometry was parsed.
        if (worldObj != null)
        {
            node["behaviour"]["world"] = new JSONObject();
            node["behaviour"]["world"]["geometry"] = worldObj;
        }


        // Get description & media
        if (placemark["description"] != null)
        {
            // CDATA markers and a "description:" label are removed and <br> turned into newlines
            // before deciding whether the text is HTML.
            string lDesc = placemark["description"].InnerText.Replace("<![CDATA[", "").Replace("]]>", "").Replace ("<br>", "\n").Replace("description:","");
            // Text containing both '<' and '>' is treated as HTML; otherwise the cleaned text is
            // stored as is, and an empty description adds no content.
            if (lDesc.Contains("<") && lDesc.Contains(">"))
            {
                HtmlDocument lHtml = new HtmlDocument();
                lHtml.LoadHtml(lDesc);

                if (lHtml.DocumentNode == null)
                {
                    Debug.LogError("fail to load html : "+ lDesc);
                }
                else
                {
                    node["content"] = new JSONObject();
                    // InnerText keeps only the text of the description, with every tag dropped.
                    node["content"]["description"] = lHtml.DocumentNode.InnerText;



                    List<string> listOfMediaName = new List<string>();
                    // The XPath "img" is relative to the document node, so it finds only img
                    // elements at the top level of the description, not ones nested inside other
                    // tags.
                    HtmlNodeCollection mediaNodes = lHtml.DocumentNode.SelectNodes("img");
                    if (mediaNodes != null)
                    {
                        foreach (HtmlNode mediaNode in mediaNodes)
                        {
                            listOfMediaName.Add(mediaNode.Attributes["src"].Value);
                        }
                    }

                    if (listOfMediaName.Count > 0)
                    {
                        node["content"]["medias"] = new JSONArray();
                    }
                    for (int i = 0; i < listOfMediaName.Count; i++)
                    {
                        JSONNode mediaJSon = new JSONObject();
                        mediaJSon["url"] = listOfMediaName[i];
                        // Each src value is stored as an image URL; nothing is downloaded here.
                        mediaJSon["type"] = "image";

                        node["content"]["medias"].Add(mediaJSon);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(lDesc))
            {
                node["content"] = new JSONObject();
                node["content"]["description"] = lDesc;
            }
        }
        
        // Appending and returning the same object lets callers keep a handle on the fiche after it
        // is placed in its array.
        array.Add(node);
        return node;
    }

    /// <summary>
    /// Builds a style node that chains to the reference node's main style and overrides its colour
    /// keys with the KML colour of styleToUse.
    /// </summary>
    private JSONNode CreateStyle(string styleUrl, XmlNode root, XmlNamespaceManager nm, string styleToUse, DataNode pRefNode)
    {
        JSONObject lStyleNode = new JSONObject();
        lStyleNode["ref"] = styleUrl;
        lStyleNode["chainRef"] = pRefNode.Behaviour.MainStyle.Name;

        // Looks for a Style element directly under Document whose id is the style url plus
        // "-normal"; when none is found, only ref and chainRef are returned.
        string searchStyle = "kml:Document/kml:Style[@id='" + styleUrl + "-normal']";
        XmlNode node = root.SelectSingleNode(searchStyle, nm);
        if (node != null)
        {
            string hexValue = node[styleToUse]["color"].InnerText;
            char[] hexValueList = hexValue.ToCharArray();
            string inverseHexValue = "";
            // KML stores colours as aabbggrr, so the byte pairs are reversed and alpha dropped:
            // "ff0000ff" (alpha ff, blue 00, green 00, red ff) becomes "ff0000", pure red.
            inverseHexValue += hexValueList[6];
            inverseHexValue += hexValueList[7];
            inverseHexValue += hexValueList[4];
            inverseHexValue += hexValueList[5];
            inverseHexValue += hexValueList[2];
            inverseHexValue += hexValueList[3];
            if (ColorUtility.TryParseHtmlString("#" + inverseHexValue, out Color color))
            {
                // Channels are scaled back to 0–255 integers, so red gives "(255,0,0)", and the
                // same value is written to each colour key below.
                string styleValue = "(" + ((int)(color.r * 255)).ToString();
                styleValue += "," + ((int)(color.g * 255)).ToString();
                styleValue += "," + ((int)(color.b * 255)).ToString() + ")";
                lStyleNode["AlbBreadcrumbStyle_color"] = styleValue;
                lStyleNode["AlbMenuItem_color"] = styleValue;
                lStyleNode["AlbFicheItem_mainColor"] = styleValue;
                lStyleNode["AlbFicheRando_color"] = styleValue;
                lStyleNode["AlbFicheService_color"] = styleValue;
                lStyleNode["Track_mainColor"] = styleValue;
                lStyleNode["Zone_mainColor"] = styleValue;
            }
            else
            {
                Debug.LogWarning("Fail to convert to color : " + hexValue);
            }
        }
        return lStyleNode;
    }

    IEnumerator DownloadFile(string url, string filename)
    {
        UnityWebRequest www = UnityWebRequest.Get(url); // load asynchronously
        // The request gives up after 10 seconds; a failed or timed-out download writes nothing and
        // only logs the error.
        www.timeout = 10;
        UnityWebRequestAsyncOperation waiter = www.SendWebRequest();
        while (!waiter.isDone)
        {
            // Progress is pushed to the loading screen every frame until the request finishes.
            LoadingManager.SetSecondCompletion(waiter.progress);
            yield return null;
        }
        if (www.result == UnityWebRequest.Result.Success)
        {
            // The text is written as UTF-8, replacing any earlier copy of the file.
            File.WriteAllText(filename, www.downloadHandler.text, UnicodeEncoding.UTF8);
        }
        else
        {
            Debug.LogError("erreur lors du chargement du fichier de données " + url + " : " + www.error);
        }

    }

    /// <summary>
    /// Returns the Lambert 93 point for one tuple line, or null for an empty line, fewer than two
    /// fields or a parse failure, so callers can simply skip nulls.
    /// </summary>
    GPSCoords? GetCoordinatesLambert93FromKMLString(string coordinatesXml)
    {
        if (string.IsNullOrEmpty(coordinatesXml))
            return null;

        try
        {
            string[] values = coordinatesXml.Split(',');
            if (values.Length < 2) return null;

            // float.TryParse allows surrounding whitespace, so indented tuples such as "
            // 2.35,48.85,0" still parse.
            if (!float.TryParse(values[0], out float longitude))
            {
                longitude = float.Parse(values[0].Replace('.', ','));
            }
            if (!float.TryParse(values[1], out float latitude))
            {
                latitude = float.Parse(values[1].Replace('.', ','));
            }

            GPSCoords coords = new GPSCoords(longitude, latitude);
            return Conversion.WGS84ToLambert93(coords);
        }
        catch (Exception e)
        {
            Debug.LogError("Error when parsing : " + coordinatesXml);
            Debug.LogException(e);
        }

        return null;
    }

    /// <summary>
    /// Has no UI or per-frame work; the module's job ends once Setup has loaded the generated
    /// files.
    /// </summary>
    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    public void UpdateLanguage()
    {
    }

    public void UpdateModule()
    {
    }

}
