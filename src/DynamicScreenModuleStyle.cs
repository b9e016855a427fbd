/// <summary>
/// Style infos of "DynamicScreenModule". The two paddings are "(left,top,right,bottom)" strings for
/// Style.GetVec4 and default to all zeros. IconsTime defaults to 0.2 seconds, which Style turns
/// into the string "0.2". Icons is an array of sprite ids with no default, so GetSpriteArray
/// returns null where no style sets it.
/// </summary>
public class DynamicScreenModuleStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "DynamicScreenModule";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public static DynamicScreenModuleStyle ViewPadding = new DynamicScreenModuleStyle("DynamicScreen_viewPadding", InfosType.Vector4, "Marges du média, left,top,right,bottom", "(0,0,0,0)");
    public static DynamicScreenModuleStyle IconPadding = new DynamicScreenModuleStyle("DynamicScreen_iconPadding", InfosType.Vector4, "Marges de l'icône, left,top,right,bottom", "(0,0,0,0)");
    public static DynamicScreenModuleStyle IconsTime = new DynamicScreenModuleStyle("DynamicScreen_iconsTime", InfosType.Float, "Durée de chaque image de l'icône (s)", 0.2f);
    public static DynamicScreenModuleStyle Icons = new DynamicScreenModuleStyle("DynamicScreen_icons", InfosType.ImageArray, "Images de l'icône", null);

    public DynamicScreenModuleStyle(string name, InfosType type, string desc, object defaultValue)
        : base(name, type, desc, Template.All, defaultValue)
    {
    }
}
