/*
 * Maps a setting type name to the CustomFieldType that handles it; both the builder and the output
 * mapping depend on it.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

internal static class CustomFieldTypeFactory
{
    public static CustomFieldType? Construct(string type)
    {
        // String matching is exact and case-sensitive; a null or unknown name returns null, and
        // each call makes a new instance.
        switch (type)
        {
            case "input":
            case "textArea":
            case "list":
                return new TextType();
            case "number":
                return new NumberType();
            case "boolean":
                return new BooleanType();
            case "dateHours":
                return new DateHoursType();
            case "date":
                return new DateType();
            default:
                return null;
        }
    }
}
