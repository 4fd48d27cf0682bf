// Stand-in for the inspector's Separator attribute: a titled divider above a field.
[System.AttributeUsage(System.AttributeTargets.Field)]
public class SeparatorAttribute : System.Attribute
{
    public string title;

    public SeparatorAttribute(string title) => this.title = title;
}
