/// <summary>
/// The story state of one character: the episodes unlocked so far and whether one is unread.
/// </summary>
public class StoryLoackModel {
	private int chapterId;
	private int characterId;
	private bool haveNew;
	private storyDatas[] storyDatas;

	public StoryLoackModel(int chapterId, int characterId, storyDatas[] storyDatas) {
		this.chapterId = chapterId;
		this.characterId = characterId;
		this.storyDatas = storyDatas;
	}

	public int CharacterId {
		get { return characterId; }
	}

	public bool HaveNew {
		get { return haveNew; }
		set { haveNew = value; }
	}

	public storyDatas[] StoryDatas {
		get { return storyDatas; }
	}
}
