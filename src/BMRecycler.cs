using UnityEngine;

/// <summary>
/// Base of every pooled component. BMPool calls Reset each time it hands the item out, so a
/// subclass puts its object back into its starting state there.
/// </summary>
public class BMRecycler : MonoBehaviour
{
    public virtual void Reset()
    {
    }
}
