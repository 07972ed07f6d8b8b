using UnityEngine;

/// <summary>
/// Prints the speed that a click or touch gives the first screen's circling avatar ("menu avatar:
/// speed N"). It sits beside CircleAvatar, so its OnPress comes after the avatar's own.
/// </summary>
public class MenuAvatarReport : MonoBehaviour
{
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			GameHost.Print("menu avatar: speed " + GetComponent<CircleAvatar>().GetCurrentSpeed().ToString("0"));
		}
	}
}
