/// <summary>
/// One row of an episode's script: who speaks, the text, the three portraits, the background, the
/// voice, sound effect, effect codes and BGM of that page.
/// </summary>
public class StoryModel {
	private int id;
	private int type;
	private string speaker;
	private string text;
	private string actorRight;
	private string actorMid;
	private string actorLeft;
	private string background;
	private string sound;
	private string se;
	private string effect;
	private string bgm;

	public StoryModel(int id, int type, string speaker, string text, string actorRight, string actorMid,
		string actorLeft, string background, string sound, string se, string effect, string bgm) {
		this.id = id;
		this.type = type;
		this.speaker = speaker;
		this.text = text;
		this.actorRight = actorRight;
		this.actorMid = actorMid;
		this.actorLeft = actorLeft;
		this.background = background;
		this.sound = sound;
		this.se = se;
		this.effect = effect;
		this.bgm = bgm;
	}

	public string GetSpeaker() {
		return speaker;
	}

	public string GetText() {
		return text;
	}

	public string GetActorRight() {
		return actorRight;
	}

	public string GetActorMid() {
		return actorMid;
	}

	public string GetActorLeft() {
		return actorLeft;
	}

	public string GetBackground() {
		return background;
	}

	public string GetSound() {
		return sound;
	}

	public string GetSe() {
		return se;
	}

	public string GetEffect() {
		return effect;
	}

	public string GetBgm() {
		return bgm;
	}
}
