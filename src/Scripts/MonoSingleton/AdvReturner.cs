/*
 * Keeps a return point taken from a menu stack. SetMenuStack looks at the entry just below the
 * top, and when that entry is a QuestStageMenu it copies the quest type and id and sets IsFromAdv.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvReturner : MonoSingleton<AdvReturner>
{
	private int fromId = 0;
	private QuestContainer.QuestTypes questType = QuestContainer.QuestTypes.NONE;	

	private bool isFromAdv = false;

	public int FromId
	{
		get { return fromId; }
		set { fromId = value; }
	}

	public QuestContainer.QuestTypes QuestType
	{
		get { return questType; }
		set { questType = value; }
	}

	public bool IsFromAdv
	{
		get { return isFromAdv; }
		set { isFromAdv = value; }
	}


	protected override void Awake ()
	{
		base.Awake ();
	}

	public void SetMenuStack(List<AMenu> menuStack)
	{
		// Needs at least two entries. With fewer, or when the second-from-top entry is another
		// menu type, all three values keep what they held before.
		if (menuStack.Count >= 2 &&
		    menuStack[menuStack.Count - 2] is QuestStageMenu) 
		{
			//from stage select
			QuestStageMenu stageMenu = menuStack[menuStack.Count - 2] as QuestStageMenu;
			
			this.questType = stageMenu.FromQuest;
			this.fromId = (int)stageMenu.FromId;
			
			IsFromAdv = true;
		} 
	}
	
}
