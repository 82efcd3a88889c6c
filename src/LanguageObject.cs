/// <summary>
/// Pairs a SupportedLanguages value with a string for it. Both are fixed by the constructor and
/// exposed through read-only getters, so they cannot change once the object is built.
/// </summary>
public class LanguageObject
{
    private SupportedLanguages languageEnumId;
    private string languageEnumStringValue;

    public LanguageObject(SupportedLanguages languageEnumId, string languageEnumStringValue)
    {
        this.languageEnumId = languageEnumId;
        this.languageEnumStringValue = languageEnumStringValue;
    }

    public SupportedLanguages LanguageEnumId
    {
        get { return languageEnumId; }
    }

    public string LanguageEnumStringValue
    {
        get { return languageEnumStringValue; }
    }
}
