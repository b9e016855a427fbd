/*
 * Adds a full-screen, padded image button to the main canvas and attaches a component loaded at
 * runtime from a DLL named in the "ExternalApp" style. ExternalAppStyle declares the three style
 * keys the module reads. Setup builds the button, loads the assembly from the Managed folder under
 * the data path and adds its "Launch" type to this GameObject. A click then sends "Execute" to the
 * components on that GameObject, which is how the loaded code is run.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class ExternalAppStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "ExternalApp";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    /// <summary>
    /// Each static instance registers one style key with its value type and description; Offset is
    /// ordered left, top, right, bottom.
    /// </summary>
    public static ExternalAppStyle Offset = new ExternalAppStyle("ExtApp_offset", InfosType.Vector4, "Offset du bouton (on part du principe que le bouton prend tout l'espace écran), offset left,top,right,bottom");
    public static ExternalAppStyle Image = new ExternalAppStyle("ExtApp_image", InfosType.Image, "Image du bouton à afficher");
    public static ExternalAppStyle DllName = new ExternalAppStyle("ExtApp_dll", InfosType.String, "Nom de la dll executant le code qui va bien qui sera copié dans Kelmis_Data/Managed");
    
    public ExternalAppStyle(string name, InfosType type, string desc)
        : base(name, type, desc, Template.All, null)
    {
    }
};
public class ExternalAppModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Created only in Setup, hence the null-conditional calls in Activate and Deactivate.
    /// </summary>
    GameObject mButton;

    #region Module base functions
    public void Activate()
    {
        this.gameObject.SetActive(true);
        mButton?.SetActive(true);
    }

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
        mButton?.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        //Pas d'archi, n'est pas conçu pour avoir des changements de mode
        return false;
    }

    #endregion
    #region private functions
    //execute external app
    private void ButtonClicked()
    {
        // SendMessage calls a method named Execute on each MonoBehaviour of this GameObject,
        // including the component added from the DLL in Setup.
        SendMessage("Execute");
    }
    
    #endregion
    public System.Collections.IEnumerator Setup(Style pStyle, System.Collections.Generic.List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // Reads the shared "ExternalApp" style rather than pStyle. Without a non-empty DLL name,
        // no button is created and nothing is loaded.
        Style lExtAppStyle = Style.GetStyle("ExternalApp");
        if (!lExtAppStyle.InfoExistAndNotNullOrEmpty(ExternalAppStyle.DllName))
            yield break;

        //Pas d'initialisation à faire car c'est un bloc externe déjà developpé 
        GameObject lGO = new GameObject("ExtAppButton");
        mButton = lGO;
        RectTransform lExtButtonRect = lGO.AddComponent<RectTransform>();
        lExtButtonRect.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        lExtButtonRect.localScale = Vector3.one;
        // Anchors stretch over the whole parent, so the offsets below act as margins from the
        // canvas edges; for offset (10, 20, 30, 40), offsetMin is (10, 40) and offsetMax is (-30,
        // -20).
        lExtButtonRect.anchorMin = Vector2.zero;
        lExtButtonRect.anchorMax = Vector2.one;

        Vector4 lOffset = lExtAppStyle.GetVec4(ExternalAppStyle.Offset);

        Image lImage = lGO.AddComponent<Image>();
        lImage.sprite = lExtAppStyle.GetSprite(ExternalAppStyle.Image);
        Button lButton = lGO.AddComponent<Button>();

        lExtButtonRect.offsetMin = new Vector2(lOffset.x, lOffset.w); // x : left value, w : bottom value
        lExtButtonRect.offsetMax = new Vector2(-lOffset.z, -lOffset.y);// z : right value, y : top value

        string dllPath = Path.Combine(Application.dataPath, "Managed", lExtAppStyle.GetString(ExternalAppStyle.DllName));
        Assembly lAssembly = Assembly.LoadFile(dllPath);
        // Looks up a type named Launch with no namespace; because it is passed to AddComponent, it
        // has to be a Component type.
        System.Type extClass = lAssembly.GetType("Launch");
        gameObject.AddComponent(extClass);


        // The listener is added after the loaded component is attached, so a click reaches it.
        lButton.onClick.AddListener(ButtonClicked);

    }
    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }

}
