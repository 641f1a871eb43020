using UnityEngine;

/// <summary>
/// While active, puts the hand on Target after the animation.
/// </summary>
public class IKArmSolver : MonoBehaviour
{
    public bool IsActive;
    public Transform Target;
    public Transform hand;

    void LateUpdate()
    {
        if (IsActive && Target && hand)
        {
            hand.position = Target.position;
            hand.rotation = Target.rotation;
        }
    }
}
