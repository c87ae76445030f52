/*
 * Player-side characteristics controller that adds nothing to its base class.
 */
using UnityEngine;
using Models;

public class MasterPlayerCharacteristicsController : MasterCharacteristicsController
{}
