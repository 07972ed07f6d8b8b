/*
 * Widens its box collider to a given width plus 25, looking up the collider lazily, and on
 * press-down while enabled tells the focus guardian that the alternative choose-mode button was
 * pressed.
 */
using UnityEngine;

public class ChooseModeButton : MonoBehaviour {
    public FocusGuardianNormal focusGuardian;
    private BoxCollider buttonCollider;
    private const int addToWidthFromView = 25;
    public void setColliderWidth(float initialWidth)
    {
        if (buttonCollider == null)
        {
            buttonCollider = GetComponent<BoxCollider>();
        }
        buttonCollider.size = new Vector3(initialWidth + addToWidthFromView, buttonCollider.size.y, buttonCollider.size.z);
    }
    private void OnPress(bool isPressed)
    {
        if (this.enabled)
        {
            if (isPressed)
            {
                focusGuardian.AlternativeChooseModeButtonPressed();
            }
        }
    }
}
