/*
 * Player-side death controller that requires MasterPlayerController and adds nothing to its base.
 */
using UnityEngine;

[RequireComponent(typeof(MasterPlayerController))]
public class MasterPlayerDeathController : MasterDeathController
{}
