/*
 * Pairs a trigger tag constant with the avatar that owns the trigger.
 */
using UnityEngine;

public class DeathFadeTrigger : MonoBehaviour
{
    public const string IdentifierTag = "FadeToDeathTrigger";

    public PlayerAvatarScript owner;
}
