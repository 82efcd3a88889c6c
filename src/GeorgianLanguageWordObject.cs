/// <summary>
/// Holds a WordIDs value and its text. Both are set once in the constructor and can only be read
/// afterwards.
/// </summary>
public class GeorgianLanguageWordObject
{
    private WordIDs wordId;
    private string wordString;

    public WordIDs WordId => wordId;

    public string WordString => wordString;

    public GeorgianLanguageWordObject(WordIDs wordId, string wordString)
    {
        this.wordId = wordId;
        this.wordString = wordString;
    }
}
