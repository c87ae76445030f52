using UnityEngine;

/// <summary>
/// Puts a sprite on a slot of the Spine skeleton it sits on (the drawing is Spine's; here it keeps whether the sprite is attached).
/// </summary>
public class SpriteAttacher : MonoBehaviour
{
	public Sprite sprite;

	public bool Attached { get; private set; }

	public void Attach()
	{
		Attached = sprite != null;
	}

	public void Clear()
	{
		sprite = null;
		Attached = false;
	}
}
