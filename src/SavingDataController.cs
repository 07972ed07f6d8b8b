/// <summary>
/// Adds saving and a modified-check to DataController, plus the spinner whose selection it reads.
/// </summary>
public abstract class SavingDataController : DataController
{
    public OptionCircler ownOptionCircler;
    public abstract void SaveData();
    public abstract bool SettingsAreModified();
}
