/// <summary>
/// Data infos of "DynamicScreenModule": "images" is an array of image and video ids and "times" an
/// array of durations in seconds, one per media. Both are built with a null DefaultValue, so a
/// missing key gives null.
/// </summary>
public class DynamicScreenModuleData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "DynamicScreenModule";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }

    public static DynamicScreenModuleData Images = new DynamicScreenModuleData("images", InfosType.ImageArray, "Images et vidéos à afficher");
    public static DynamicScreenModuleData Times = new DynamicScreenModuleData("times", InfosType.FloatArray, "Durée de chaque média (s), 10 par défaut");

    public DynamicScreenModuleData(string name, InfosType type, string desc)
        : base(name, type, desc, Template.All, null)
    {
    }
}
