/*
 * Declares one style entry, Video, of video type; the overrides mark it as a Style enumeration
 * belonging to the DemoComMenu reference class, with TemplateRoot as its menu type.
 */
using Talvibex;

public class DemoComMenuStyle : InfosEnum
{
    public static DemoComMenuStyle Video = new DemoComMenuStyle("DemoComMenu_video", InfosEnum.InfosType.Video, "video sur la page d'accueil");
    public DemoComMenuStyle(string name, InfosEnum.InfosType type, string description) : base(name, type, description)
    {
    }

    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "DemoComMenu";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.TemplateRoot;
    }
}
