/// <summary>
/// Holds public string constants whose names and values mark them as keys for track, player, car
/// part, color, decal and suspension settings; because each is const, its literal is compiled into
/// any code that reads it.
/// </summary>
public class NetworkConstants
{
    public const string trackNameKey = "trackName"; 
    /// <summary>
    /// Code that matches this key compares the literal "trackIndex", not the constant's name.
    /// </summary>
    public const string trackLoadIndexKLey = "trackIndex"; 

    public const string playerCountKey = "playerCount";

    public const string playerIndexKey = "playerIndexKey";
    public const string playerNameKey = "playerNameKey";
    public const string carIndexKey = "carIndexKey";
    public const string carNameKey = "carNameKey";
    /// <summary>
    /// Unlike most keys here, this value has no Key suffix and equals the constant's name.
    /// </summary>
    public const string rimsIndex = "rimsIndex";
    public const string engineIndex = "engineIndex";

    // colors
    public const string bodyColorStringKey = "bodyColorStringKey"; 
    public const string rimsColorStringKey = "rimsColorStringKey"; 
    public const string outerRimsColorStringKey = "outerRimsColorStringKey"; 
    public const string breaksColorStringKey = "breaksColorStringKey"; 
    public const string windowColorStringKey = "windowColorStringKey"; 
    public const string smokeColorStringKey = "smokeColorStringKey";
    public const string decalJsonStringKey = "decalJsonStringKey";
    public const string currentDecalIndexKey = "currentDecalIndexKey";

    // suspension and steering
    public const string onlineFrontOffsetKey = "onlineFrontOffsetKey";
    public const string onlineRareOffsetKey = "onlineRareOffsetKey";
    /// <summary>
    /// The literal does not follow the constant's name, so code should reference the constant
    /// rather than retype the string.
    /// </summary>
    public const string onlineFrontSuspensionKey = "onlineFrontSuspensionDistancesetKey";
    public const string onlineRareSuspensionKey = "onlineRareSuspensionDistanceKey";

}
