/// <summary>
/// Highlights item 0 on start, signals a camera change on each enable, and while active reads
/// vertical, choose and back input every frame.
/// </summary>
public class BodyAndWheelsChooseMenu : MenuBase
{
    public override void Start()
    {
        base.Start();
        activateItem(0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnCameraChangeEvent();
    }

    void Update()
    {
        if (!menuActivated)
            return;

        VerticalInput();
        ChooseInput();
        BackInput();
    }
}
