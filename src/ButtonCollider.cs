/*
 * Forwards hover, click and press callbacks received on this object to its Owner button.
 */
using UnityEngine;



public class ButtonCollider : MonoBehaviour
{
    public ButtonNormal Owner;

    public void OnHover(bool isOver)
    {
        Owner.OnHover(isOver);
    }

    void OnClick()
    {
        Owner.OnClick();
    }

    void OnPress(bool isPressed)
    {
        Owner.OnPress(isPressed);
    }
}
