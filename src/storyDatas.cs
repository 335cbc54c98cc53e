/// <summary>
/// One episode of a hero as the story list reports it: its running id, the level that unlocked it
/// and whether it was read (1) or not (0).
/// </summary>
public class storyDatas {
	public int storyId;
	public int level;
	public int isRead;
}
