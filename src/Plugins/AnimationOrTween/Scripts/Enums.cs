namespace AnimationOrTween
{
	/// <summary>
	/// Animation direction, used by AnimationEvent as well as by PlayTween.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, and Toggle is 0.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Condition in which to disable the game object the tween is attached to.
	/// Useful for building user interface -- you want it to vanish after the tween plays.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These values mirror Direction, with -1 for reverse and 1 for forward.
		/// </summary>
		DisableAfterReverse		= -1, // Disable the game object after the tween plays in reverse
		DoNotDisable			= 0,  // Do not disable the game object
		DisableAfterForward		= 1,  // Disable the game object after the tween plays in forward
	}

	/// <summary>
	/// Condition in which to enable the game object before starting the animation.
	/// Useful for toggling visibility of the object involved.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing is 0, which is the value of an unset field.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay			= 1,	// Enable the object, and then start the tween forward
		IgnoreDisabledState		= 2,	// Start playing the tween forward, ignoring the disabled state of the objects
	}
}
