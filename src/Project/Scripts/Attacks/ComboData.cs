using System.Collections.Generic;
using UnityEngine;

public class ComboData : MonoBehaviour
{
    public int MaxComboCount = 3;               // the number of input to to get the damage percent
    public float TimeBetweenCombo = 1f;

    /// <summary>
    /// Plain data holder; the lists are filled in the inspector.
    /// </summary>
    public List<AAttack> ComboAttacks = new List<AAttack>();
    public List<AAttack> SpecialComboAttacks = new List<AAttack>();
    public List<AAttack> SpecialComboBuffAttacks = new List<AAttack>();
}
