/*
 * Keeps a running count per drop type, keyed by the enum's int value, and raises
 * OnDropCountChanged after every AddDrop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DropManager : SimpleSingleton<DropManager> {
	public enum DropTypes{
		None = -1,
		Coin = 0,
		Chara_Common = 1,
		Chara_Rare = 2,
		Chara_Legendary = 3,
		Health_Small =4,
		Health_Medium = 5,
		Health_Large = 6,
		SkillTimer_Small = 7,
		SkillTimer_Medium = 8,
		SkillTimer_Large = 9
	}
	
	private Dictionary<int,int> Drops = new Dictionary<int, int>();
	public event Action OnDropCountChanged;
	
	public void AddDrop(DropTypes dropType, int valueToAdd){
		// The first add for a type inserts it and later adds accumulate. Zero or negative values
		// are added as given, and the event still fires.
		if(!Drops.ContainsKey((int)dropType)){
			Drops.Add((int)dropType,valueToAdd);
		}else{
			Drops[(int)dropType] += valueToAdd;
		}
		
		if(OnDropCountChanged!=null){
			OnDropCountChanged();
		}
	}
	
	public int GetDropCount(DropTypes dropType){
		if(Drops.ContainsKey((int)dropType)){
			return Drops[(int)dropType];
		}
		// A type that was never added reads as 0.
		return 0;
	}
}
