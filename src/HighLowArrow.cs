using UnityEngine;

/// <summary>
/// Shows whether the selected part's stat is lower, the same or higher than the equipped part's.
/// </summary>
public class HighLowArrow : MonoBehaviour
{
    public HLArrowType hlArrowType;

    public GameObject lowArrow;
    public GameObject sameArrow;
    public GameObject highArrow;

    /// <summary>
    /// 0 lower, 1 the same, 2 higher.
    /// </summary>
    public void ChangeArrowState(int state)
    {
        lowArrow.SetActive(state == 0);
        sameArrow.SetActive(state == 1);
        highArrow.SetActive(state == 2);
    }
}
