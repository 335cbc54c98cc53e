/// <summary>
/// Maps each SceneType to the name string of its scene. Names do not always follow the enum member:
/// SceneType_NiuDan maps to "GameDuBoScene", and SceneType_Option maps to "GameOptions" without the
/// Scene suffix. Any type not listed falls to the default case and gives string.Empty, never null,
/// so callers can test for an empty result. The method is static and keeps no state, and the
/// constructor does nothing.
/// </summary>
public class SceneName
{
	public SceneName ()
	{
	}
	public static string SceneNameWithType(SceneType type){
		string sceneName = null;
		switch (type) {
		case SceneType.SceneType_Top:
			sceneName = "GameTopScene";
			break;
		case SceneType.SceneType_Home:
			sceneName = "GameHomeScene";
			break;
		case SceneType.SceneType_ChooseMusic:
			sceneName = "GameChooseMusicScene";
			break;
		case SceneType.SceneType_ChoosePlayer:
			sceneName = "GameChoosePlayerScene";
			break;
		case SceneType.SceneType_ChooseStory:
			sceneName = "GameChooseStoryScene";
			break;
		case SceneType.SceneType_Detail:
			sceneName = "GameDetailScene";
			break;
		case SceneType.SceneType_Result:
			sceneName = "GameResultScene";
			break;
		case SceneType.SceneType_Setting:
			sceneName = "GameSettingScene";
			break;
		case SceneType.SceneType_Shop:
			sceneName = "GameShopScene";
			break;
		case SceneType.SceneType_Story:
			sceneName = "GameStoryScene";
			break;
		case SceneType.SceneType_YuCheng:
			sceneName = "GameYuChengScene";
			break;
        case SceneType.SceneType_Play:
            sceneName = "GamePlayScene";
            break;
        case SceneType.SceneType_Rank:
            sceneName = "GameRankScene";
            break;
        case SceneType.SceneType_YinJiMa:
            sceneName = "GameYinJiMaScene";
            break;
        case SceneType.SceneType_TopInfo:
            sceneName = "GameTopInfoScene";
            break;
        case SceneType.SceneType_Login:
            sceneName = "GameLoginScene";
            break;
        case SceneType.SceneType_Loading:
            sceneName = "GameLoadingScene";
            break;
        case SceneType.SceneType_StoryMainScene:
            sceneName = "GameStoryMainScene";
            break;
        case SceneType.SceneType_Option:
            sceneName ="GameOptions";
            break;
        case SceneType.SceneType_Info:
            sceneName = "GameInfoScene";
            break;
        case SceneType.SceneType_NiuDan:
            sceneName = "GameDuBoScene";
            break;
        case SceneType.SceneType_ItemScene:
            sceneName = "GameItemScene";
            break;
        case SceneType.SceneType_DownLoadScene:
            sceneName = "GameDownloadScene";
            break;
        default:
			sceneName = string.Empty;
			break;			
			
		}
		return sceneName;
	}
}
