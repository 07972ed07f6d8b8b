using I2.Loc;

/// <summary>
/// Shows index 1 when MainMenuController reports that the camera should be rotated and 0 otherwise;
/// selections are not acted on here.
/// </summary>
public class ScreenRotationDataController : DataController
{
    public MainMenuController mainMenuController;

    public override void reactToSelection(Localize selection, int selectionIndex)
    {

    }
    public override int getInitialSelection()
    {
        if (MainMenuController.ShouldCameraBeRotated())
        {
            return 1;
        }
        return 0;
    }

    internal override void CustomStart()
    {
    }
}
