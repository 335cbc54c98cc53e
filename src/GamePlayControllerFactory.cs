/*
 * Builds the gameplay models on first request and caches them. Rhythm data comes from
 * rhythmInfoText, and hero data and strategy come from the hero currently chosen in
 * HeroSelectorController.
 */
using UnityEngine;
using System.Collections.Generic;


public class GamePlayControllerFactory : MonoBehaviour {

	public GameObject sceneModelGameObject;
	public string rhythmInfoText;

	private GamePlayDataModel dataModel;
	private GamePlayingStrategy strategyModel;
	public GamePlayAudioModel audioModel;
	private GamePlaySceneModel sceneModel;
	private BPMModel bpmModel;

	// Use this for initialization
	void Start () {
	
	}

	AbstractHero GetHero() {
		HeroSelectorController heroSelector = HeroSelectorController.Instance;
		return heroSelector.GetHero ();
	}

	//BPMEntity生成器
	public BPMModel GetBPMModel() {
		// Parsed once; later calls return the same BPMModel even if rhythmInfoText changes.
		if (null == bpmModel) {
			bpmModel = new BPMModel (BPMEntity.LoadBPMEntitys(this.rhythmInfoText.ToString()));
		}
		return bpmModel;
	}
		
	//获取游戏数据
	public GamePlayDataModel GetDataModel() {
		// Parses rhythmInfoText a second time, apart from GetBPMModel, and pairs the rhythms with
		// the selected hero's data.
		if (null == dataModel) {
			List<RhythmEntity> rhythms = RhythmEntity.LoadRhythmEntitys(this.rhythmInfoText.ToString());
			GameDatas gameData = new GameDatas (rhythms);
			dataModel = new GamePlayDataModel (GetHero().heroDatas, gameData);
		}
		return dataModel;
	}

	//获取游戏中各种策略的处理
	public GamePlayingStrategy GetStrategyModel() {
		if (null == strategyModel) {
			// The strategy of the hero selected at the first call is kept; a later hero change is
			// not picked up here.
			strategyModel = GetHero().heroStrategy;
		}
		return strategyModel;
	}
	
	public GamePlayAudioModel GetAudioModel() {
		return this.audioModel;
	}

	public GamePlaySceneModel GetSceneModel() {
		if (null == sceneModel) {
			sceneModel = sceneModelGameObject.GetComponent<GamePlaySceneModel>();
		}
		return sceneModel;
	}
}


public class GameDatas {
	public List<RhythmEntity> rhythms;

	public GameDatas(List<RhythmEntity> rhythms) {
		this.rhythms = rhythms;
	}
}
