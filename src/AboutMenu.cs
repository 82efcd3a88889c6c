/// <summary>
/// Unlocks the read_credits achievement on each enable and, while the menu is active, handles only
/// back input.
/// </summary>
public class AboutMenu : MenuBase
{
   protected override void OnEnable()
    {
        base.OnEnable();
        DKSteamUtils.unlockAchievement("read_credits");
    }
    void Update()
    {
        if (!menuActivated)
            return;

        BackInput();
    }
}
