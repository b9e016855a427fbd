/// <summary>
/// A style info of the "AlbatreMenu" class: MobiliteColor, keyed "AlbatreMenu_mobiliteColor", is an
/// "(r,g,b)" string for Style.GetColor, and it falls back to "(0,140,200)" where no style sets it.
/// </summary>
public class AlbatreMenuStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbatreMenu";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.TemplateRoot;
    }

    public static AlbatreMenuStyle MobiliteColor = new AlbatreMenuStyle("AlbatreMenu_mobiliteColor", InfosType.Color, "Couleur des menus de mobilité (r,g,b)", "(0,140,200)");

    public AlbatreMenuStyle(string name, InfosType type, string desc, object defaultValue)
        : base(name, type, desc, Template.All, defaultValue)
    {
    }
}
