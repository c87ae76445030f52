/*
 * Player-side HP gauge controller with no behaviour beyond its base.
 */
using UnityEngine;

public class MasterPlayerHPGaugeController : MasterHPGaugeController
{}
