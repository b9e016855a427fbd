/// <summary>
/// Describes the keys of style and data files. Each subclass declares its infos as static instances
/// and says, through the abstract methods, whether they are style or data, which class they belong
/// to, and which menu type. Style looks an info up by Value and falls back to DefaultValue.
/// </summary>
public enum Template { All }

// An info of a style or data file: Value is its key there.
public abstract class InfosEnum
{
    public enum InfosType { String, Float, Color, Vector4, Image, ImageArray, Video, StringArray, FloatArray }

    public enum EnumerationType { Style, Data }

    public enum MenuType { TemplateRoot, Other }

    public string Value { get; }

    public object DefaultValue { get; }

    protected InfosEnum(string pName, InfosType pType, string pDescription, Template pTemplate = Template.All, object pDefaultValue = null)
    {
        Value = pName;
        DefaultValue = pDefaultValue;
    }

    public abstract EnumerationType GetEnumType();

    public abstract string GetRefClassName();

    public abstract MenuType GetMenuType();
}
