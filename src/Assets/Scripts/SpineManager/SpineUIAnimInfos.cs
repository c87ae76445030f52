/*
 * Holds the sprite attachers and level-up animator of a Spine prefab so controllers can reach them
 * after cloning it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpineUIAnimInfos : MonoBehaviour
{
	public SpriteAttacher ResultAttacher;
	public List<SpriteAttacher> MaterialAttacher = new List<SpriteAttacher>();
	public List<SpriteAttacher> MaterialFrameAttacher = new List<SpriteAttacher>();
	public List<SpriteAttacher> MaterialBGAttacher = new List<SpriteAttacher>();
	public Animator LevelUpAnim;
}
