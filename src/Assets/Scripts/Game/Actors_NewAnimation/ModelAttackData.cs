/*
 * Holds a model's combo data and skill FX data references.
 */
using UnityEngine;

public class ModelAttackData : MonoBehaviour {

    public ComboData ComboHolder;
    public SkillFXData SkillFXData;

}
