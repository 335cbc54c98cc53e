/*
 * Runs the selected hero's timed skill. Start subscribes to the skill strategy's launchSkill event
 * and loads every skill value from the CSV tables at the current skill level. OnLaunchSkill flags
 * gamePlayController and starts the skillTime coroutine, which calls EndSkill after the duration
 * while FixedUpdate drains skillSlider. stopHeroSkill and ReStartSkill pause and resume that
 * countdown, sharing skillLaunched, startTime and stopTime.
 */
using UnityEngine;
using System.Collections;
using System;

public class HeroSkillController : MonoBehaviour
{

		private GamePlayingStrategy strategyModel;
		private GamePlayController gamePlayController;
		public GameObject ActionOnPic;
		public UnityEngine.UI.Slider skillSlider;
		public float skillLaunched;

		private int deng;
		private int dengTime;
		private int zun;
		private int hairen;
		private int yunyin;
		private int guanggui;
		private int baosheng;

		// 计算技能显示的slider
		private float startTime;
		private float stopTime;
		private bool stopSkill;
	
		private void Start ()
		{
				gamePlayController = this.gameObject.GetComponent<GamePlayController> ();
				strategyModel = gamePlayController.getStrageModel ();
				strategyModel.getHeroSkillStrategy ().launchSkill += new System.EventHandler (OnPreLaunchSkill);

				// The skill level plus 2 is the column index for every lookup below: table 20
				// holds deng's target level, and table 19 holds the durations, with column 2 for
				// deng and columns 3–7 for the other heroes.
				int skillLevel = gamePlayController.getStrageModel ().getHeroLevelStrategy ().getSkillLevel () + 2;
				deng = int.Parse (CSVController.Instance.GetDataByRowAndCol (20, 2, skillLevel));

				dengTime = int.Parse (CSVController.Instance.GetDataByRowAndCol (19, 2, skillLevel));

				zun = int.Parse (CSVController.Instance.GetDataByRowAndCol (19, 3, skillLevel));

				hairen = int.Parse (CSVController.Instance.GetDataByRowAndCol (19, 4, skillLevel));

				yunyin = int.Parse (CSVController.Instance.GetDataByRowAndCol (19, 5, skillLevel));

				guanggui = int.Parse (CSVController.Instance.GetDataByRowAndCol (19, 6, skillLevel));

				baosheng = int.Parse (CSVController.Instance.GetDataByRowAndCol (19, 7, skillLevel));
		}

		private void FixedUpdate ()
		{
				if (skillLaunched != 0 && !stopSkill) {
						// skillLaunched is a float, so 2000 / skillLaunched is a float rate; for a
						// 10-second skill the slider drops by 200 per second.
						skillSlider.value = skillSlider.value - Time.fixedDeltaTime * (2000 / skillLaunched);

				}
	
		}

		private void OnPreLaunchSkill (object sender, System.EventArgs e)
		{

				// Only shows ActionOnPic; the skill itself starts when OnLaunchSkill is called.
				ActionOnPic.SetActive (true);
		}

		public void OnLaunchSkill ()
		{

				Debug.Log (HeroSelectorController.Instance.getHeroType () + "!!!!!!!!!!!!!!!!!!!!!!!!!!!!");

				// A hero type without a case here launches nothing, though both log lines still
				// print.
				switch (HeroSelectorController.Instance.getHeroType ()) {
				case CharacterType.Chara_deng:
						Charadeng ();
						break;

				case CharacterType.Chara_baosheng:

						CharaBaosheng ();
						break;

				case CharacterType.Chara_guanggui:
						CharaGuanggui ();
						break;

				case CharacterType.Chara_hairen:
						CharaHairen ();
						break;

				case CharacterType.Chara_yunyin:
						CharaYunyin ();
						break;

				case CharacterType.Chara_zun:

						CharaZun ();
						break;
				
				}

				Debug.Log ("success");
		}

		private void Charadeng ()
		{
				gamePlayController.skillLaunched = true;
				gamePlayController.characterType = CharacterType.Chara_deng;
				gamePlayController.targetLevel = deng;
				// Only this skill also overrides targetLevel; EndSkill sets it back to the hero's
				// judging level.
				skillLaunched = dengTime;
				StartCoroutine (skillTime (dengTime));
		}

		private void CharaBaosheng ()
		{
				gamePlayController.skillLaunched = true;
				gamePlayController.characterType = CharacterType.Chara_baosheng;

				skillLaunched = baosheng;

				StartCoroutine (skillTime (baosheng));
		}

		private void CharaGuanggui ()
		{
				gamePlayController.skillLaunched = true;
				gamePlayController.characterType = CharacterType.Chara_guanggui;

				skillLaunched = guanggui;

				StartCoroutine (skillTime (guanggui));
		}

		private void CharaYunyin ()
		{
				gamePlayController.skillLaunched = true;
				gamePlayController.characterType = CharacterType.Chara_yunyin;
				skillLaunched = yunyin;

				StartCoroutine (skillTime (yunyin));
		}

		private void CharaZun ()
		{
				gamePlayController.skillLaunched = true;
				gamePlayController.characterType = CharacterType.Chara_zun;

				skillLaunched = zun;

				StartCoroutine (skillTime (zun));
		}

		private void CharaHairen ()
		{
				gamePlayController.skillLaunched = true;
				gamePlayController.characterType = CharacterType.Chara_hairen;

				skillLaunched = hairen;

				StartCoroutine (skillTime (hairen));
		}

		private void EndSkill ()
		{
				gamePlayController.skillLaunched = false;

				gamePlayController.skillTextAnimator.SetTrigger ("close");
				// The target level goes back to the hero's performance value, which undoes deng's
				// override.
				gamePlayController.targetLevel = (float)gamePlayController.getHeroPerformance ();
				strategyModel.getHeroSkillStrategy ().SkillLaunched = false;
		}

		private IEnumerator skillTime (float time)
		{
				// Recorded, less what already ran before a pause, so a pause can work out how much
				// of the whole duration has elapsed.
				startTime = Time.time - (skillLaunched - time);

				yield return new WaitForSeconds (time);
				EndSkill ();
				// Clearing the duration stops the slider drain and makes later stop or restart
				// calls do nothing.
				skillLaunched = 0;
		}

		public void stopHeroSkill ()
		{
				if (skillLaunched != 0) {
						stopSkill = true;
						// Stopping the coroutine keeps EndSkill from firing while paused.
						StopAllCoroutines ();
						stopTime = Time.time;
				}

		}

		public void ReStartSkill ()
		{
				if (skillLaunched != 0) {
						// Resumes with only the time that is left; a 10-second skill started at 5
						// and paused at 8 resumes with 7 seconds. skillTime then sets startTime 3
						// seconds back, so a second pause still counts those 3 seconds.
						StartCoroutine (skillTime (skillLaunched - (stopTime - startTime)));
						stopSkill = false;
				}
		}

	
}
