/*
 * Holds the selected hero's data and the parsed rhythm data together for one play.
 */
using UnityEngine;

public class GamePlayDataModel  {

	public HeroDatas heroDataModel;
	public GameDatas gameDataModel;

	public GamePlayDataModel(HeroDatas heroData,GameDatas gameData) {
		this.heroDataModel = heroData;
		this.gameDataModel = gameData;
	}
	
}
