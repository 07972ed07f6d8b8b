/// <summary>
/// One button that one player plays with: a key, a pad button or axis, a mouse button, a touch area.
/// </summary>
public interface SingleButtonInput {
	float TimeOfCreation();
	bool GetAndResetWasPressedThisFrame();
	bool wasPressedForRestartCounter();
	bool seriouslyDudeIsSomeonePushingYouRightNow();
	string getDescription();
	bool equalInput(SingleButtonInput otherInput);
	bool CanBeUsedAtTheSameTimeOrIsTheSame(SingleButtonInput otherInput);
	bool ControllerIsCurrentlyConnectedForInGameVisualizationPurposes();
}
