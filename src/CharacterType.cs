/// <summary>
/// The heroes; setHeroByType gives Chara_deng and unknown numbers Hero_Light.
/// </summary>
public enum CharacterType
{
	Chara_deng,
	Chara_zun,
	Chara_hairen,
	Chara_yunyin,
	Chara_guanggui,
	Chara_baosheng
}
