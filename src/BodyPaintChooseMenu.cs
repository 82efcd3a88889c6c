/*
 * Runs no Start logic at all, not even the base one. It signals a camera change on each enable
 * and, while active, polls vertical, choose and back input.
 */
using UnityEngine;

public class BodyPaintChooseMenu : MenuBase
{
    public override void Start()
    {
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
