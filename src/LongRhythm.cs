/*
 * Drives one hold note on screen: a start circle, a stretched middle bar and an end circle, all
 * placed each frame from the audio time that gameController reports. SetRhythm must be called
 * first, because Update does nothing while rhythm is null. Update turns the gap between note time
 * and audio time into positions in UpdateTransform, which moves the root with LeftMove and the end
 * circle with EndLeftMove. Start judgments are polled here, while end judgments arrive through
 * UpdateEndEvaluate. UpdateTransform reads evaluateStart and tapLenth to decide whether a failed
 * note should be destroyed.
 */
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * 长节拍的实现
 * */
public class LongRhythm : AbstractRhythm
{

	/// <summary>
	/// Circle marking the press moment; it gets a sorting order and "gray" animator triggers.
	/// </summary>
	public GameObject start;

	/// <summary>
	/// Middle bar; UpdateTransform scales it on x so its sprite spans from the start circle to the
	/// end circle.
	/// </summary>
	public GameObject lenth;

	/// <summary>
	/// End circle; EndLeftMove drives its local x, which is measured inside this note's root.
	/// </summary>
	public GameObject end;

    /// <summary>
    /// UpdateTransform sets this to null just before destroying a failed note, and both hold
    /// methods check it first.
    /// </summary>
    public MirzaBeig.ParticleSystems.ParticleSystems holdDown;

	/// <summary>
	/// Last judgment applied to the start and to the end; they are compared so triggers fire only
	/// when a judgment changes.
	/// </summary>
	protected RhythmEvaluate evaluateStart;
	protected RhythmEvaluate evaluateEnd;

	/**
	 * 节奏在游戏中的位置
	 * */
	private float time;

    /// <summary>
    /// Remaining hold length in seconds: it equals rhythm.lenth until the note time passes, then
    /// shrinks by the overdue time.
    /// </summary>
    private float tapLenth;

	public GamePlayController gameController;

	/**
	 * 移动速度
	 * */
	private float speed = 4;

	/// <summary>
	/// 游戏时间
	/// </summary>
	/// <description>
	/// 此属性表示游戏时间（是一个时间轴）
	/// <br />
	/// <b>游戏时间</b>
	/// 
    /// 修正游戏时间来自于声音组件的播放时间
	/// </description>
	private float gameTime;

	/// <summary>
	/// 本地位置
	/// </summary>
	private Transform localPositionTrans;

    /// <summary>
    /// 探测时间
    /// </summary>
    private double detectTime;

    /// <summary>
    /// 是否正在平滑移动
    /// </summary>
    private bool istrans = false;

    /// <summary>
    /// 平滑移动花费的时间
    /// </summary>
    private float moveTime;

    /// <summary>
    /// 是否正在平滑移动
    /// </summary>
    private bool endIsTrans = false;

    /// <summary>
    /// 平滑移动花费的时间
    /// </summary>
    private float endMoveTime;

    /// <summary>
    /// 结束圆圈的终点位置
    /// </summary>
    private float endPosition;

    /// <summary>
    /// 起始圆圈的终点位置
    /// </summary>
    private float startPosition;

    void Start()
    {
        localPositionTrans = this.GetComponent<Transform>();
        // Read once from the hero's strategy; Update compares it with the seconds left before the
        // note.
        detectTime = HeroSelectorController.Instance.GetHero().heroStrategy.GetMissTime(gameController.getHeroPerformance());
    }
	
	public void SetRhythm (RhythmEntity rhythm) {
        // Sorting order is the time times 100, so later notes draw above earlier ones; with time
        // 12.34 and lenth 2, start gets 1234 and the end parts get 1434.
        start.GetComponent<SpriteRenderer>().sortingOrder = (int)(rhythm.time*100);
        foreach (SpriteRenderer sr in end.GetComponentsInChildren<SpriteRenderer>())
        {
            sr.sortingOrder = (int)((rhythm.time + rhythm.lenth) * 100);
        }
        foreach (Renderer r in holdDown.GetComponentsInChildren<Renderer>())
        {
            // One above the start circle, so the hold particles draw over this note's own start
            // circle.
            r.sortingOrder = (int)(rhythm.time * 100)+1;
        }
		time = rhythm.time;
        tapLenth = rhythm.lenth;
        this.rhythm = rhythm;
		// Hidden notes only lose their sprites; movement and judging still run.
		if (rhythm.hide) {
			SpriteRenderer[] spriteRenderers = gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach( SpriteRenderer spriteRenderer in spriteRenderers) {
				spriteRenderer.enabled = false;
			}
		}
	}

    public override void StartHoldDown()
    {
        if (holdDown)
        { 
            holdDown.play();
        }
    }

    public override void StopHoldDown()
    {
        if (holdDown)
        { 
            holdDown.stop();
            holdDown.clear();
        }
        
    }

    void Update()
    {
        if (rhythm != null && null != gameController)
        {             
            // Seconds until the note; with rhythm.time 10 and audio time 9.5 the deviation is 0.5,
            // and it goes negative once the note is due.
            float currenttime = gameController.GetAudioTime();
            /***
			 * 当前节奏时间点的位置
			 * */
            float timeDeviation = rhythm.time - currenttime;
            UpdateTransform( timeDeviation);
            // Inside the detection window the judgment is polled every frame; UpdateStartEvaluate
            // only acts when the value changes.
            if (timeDeviation <= detectTime)
            { 
                UpdateStartEvaluate(gameController.GetEvaluate(this.rhythm));
                
            }
		}
        
	}

    /// <summary>
    /// Eases the root toward startPosition with a 0.1 s smoothing time until x matches exactly. It
    /// reads the field each step, so a target that UpdateTransform changes later is still followed;
    /// istrans keeps a second coroutine from starting.
    /// </summary>
    IEnumerator LeftMove()
    {        
        Vector3 vel = Vector3.zero;
        while (this.transform.localPosition.x != startPosition)
        {
            moveTime += Time.deltaTime;
            GetComponent<Transform>().localPosition = Vector3.SmoothDamp(GetComponent<Transform>().localPosition, new Vector3(startPosition, 0, 0), ref vel, 0.1f);
            // Yields a non-null value, so the loop resumes on the next frame.
            yield return 1;
        }
        istrans = false;
    }

    /// <summary>
    /// Same easing for the end circle toward endPosition, guarded by endIsTrans.
    /// </summary>
    IEnumerator EndLeftMove()
    {
        Vector3 vel = Vector3.zero;
        while (end.transform.localPosition.x != endPosition)
        {
            endMoveTime += Time.deltaTime;
            end.GetComponent<Transform>().localPosition = Vector3.SmoothDamp(end.GetComponent<Transform>().localPosition, new Vector3(endPosition, 0, 0), ref vel, 0.1f);
            yield return 1;
        }
        endIsTrans = false;
    }

	/**
	 * 更新圆圈的位置
     * 此方法主要是起始点间距不定，中间间距固定，整体出现的时间不固定
	 * */
	private void UpdateTransform (float timeDeviation) {
        //时间已经过了，但是还在屏幕显示，此时长按条长度应该减少相同的长度，为时间偏移量的负值
        if (timeDeviation<0)
        {
            // Example: lenth 2 and deviation -0.5 leave tapLenth at 1.5.
            this.tapLenth = this.rhythm.lenth + timeDeviation;
        }
		if(tapLenth <= 0) {
            // Once the hold has run out, a note whose start was Bad or Miss is removed here; other
            // notes stay until UpdateEndEvaluate destroys them.
            if (this.evaluateStart == RhythmEvaluate.Bad ||
                this.evaluateStart == RhythmEvaluate.Miss)
            {
                holdDown = null;
                Destroy(gameObject);
                return;
            }
			
		}

        //此处处理起始圆的位移
        if (timeDeviation <= 0)
        {
            //移动到判定区域
            start.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1f);
            // Once due, the target is the fixed judging position; no coroutine starts here, but
            // one already running keeps chasing the new target.
            startPosition = Persistent.GameSetting.GetRhythmEvaluatingCirclePosition(-4.0f);
        }
        else
        {
            /// <summary>
            /// 当前圆圈圈出现的位置，就是根据节奏的移动速度和需要在时间上提前有适当的当前位置
            /// 也就是位置坐标
            /// </summary>
            float circlePosition = Persistent.GameSetting.GetRhythmEvaluatingCirclePosition(-4.0f);
            //应前要在多出的位置
            startPosition = circlePosition + Persistent.GameSetting.GetRhythmSpeed() * timeDeviation;
            // Example: with speed 5 and 0.5 s left, the target is 2.5 past the judging position.
            // Moves of 0.005 or less are ignored.
            if (Mathf.Abs(this.transform.localPosition.x - startPosition) > 0.005f && istrans == false)
            {
                istrans = true;
                moveTime = 0;
                StartCoroutine(LeftMove());
            }

            //透明度的实现
            float currentVisualM = 1-(Math.Abs(timeDeviation)* Persistent.GameSetting.GetRhythmSpeed()/10);
        }

        /// <summary>
        /// 处理长按中间部分和末端的位移
        /// </summary>        
        endPosition = Persistent.GameSetting.GetRhythmSpeed() * tapLenth;
        // The end sits speed × remaining seconds past the root, e.g. 5 × 1.5 = 7.5, and closes in
        // as tapLenth shrinks.
        if (Mathf.Abs(end.transform.localPosition.x - endPosition) > 0.005f && endIsTrans == false)
        {
            endIsTrans = true;
            endMoveTime = 0;
            StartCoroutine(EndLeftMove());
        }
        float curEndAlpha = 1 - (Math.Abs(timeDeviation + rhythm.lenth) * Persistent.GameSetting.GetRhythmSpeed() / 10);
        // Uses the current eased positions, not the targets; a 7.5 gap with a sprite 0.5 wide
        // gives an x scale of 15.
        lenth.GetComponent<Transform>().localScale = new Vector3(
            (end.transform.localPosition.x - start.transform.localPosition.x) /
            lenth.GetComponent<SpriteRenderer>().sprite.bounds.size.x, 1, 1);

	}
	
	/// <summary>
	/// Called every frame inside the detection window. For Long notes a change to Bad or Miss greys
	/// all three parts, while good judgments change nothing visible. evaluateStart is stored only
	/// on this branch, and UpdateTransform reads it to remove failed notes.
	/// </summary>
	public void UpdateStartEvaluate(RhythmEvaluate evaluation) {
        UserGestureType preType = this.rhythm.preType;

        switch (preType)
        {
            case UserGestureType.Long:
                //当前游戏时间
                if (evaluateStart != evaluation)
                {
                    Debug.Log("end evaluate" + evaluation);
                    switch (evaluation)
                    {
                        case RhythmEvaluate.Good:
                        case RhythmEvaluate.Cool:
                        case RhythmEvaluate.Excellent:
                            break;
                        case RhythmEvaluate.Bad:
                            //此处玩家时机点不对未点击按钮，导致圆圈变灰
                            start.GetComponent<Animator>().SetTrigger("gray");
                            lenth.GetComponent<Animator>().SetTrigger("gray");
                            end.GetComponent<Animator>().SetTrigger("gray");
                            break;
                        case RhythmEvaluate.Miss:                            
                            start.GetComponent<Animator>().SetTrigger("gray");
                            lenth.GetComponent<Animator>().SetTrigger("gray");
                            end.GetComponent<Animator>().SetTrigger("gray");
                            break;
                    }
                    evaluateStart = evaluation;
                }

                break;
            default:

                if (evaluateStart != evaluation)
                {
                    switch (evaluation)
                    {
                        /*暂时分为好 普通 坏 miss*/
                        case RhythmEvaluate.NoEvaluate:
                        case RhythmEvaluate.Pass:
                        case RhythmEvaluate.Miss:
                            break;
                    }
                }              
                break;

        }

	}

    /// <summary>
    /// A good end judgment plays a burst chosen by combo: 50 or more uses "boom50", 20 to 49 uses
    /// "boom20", and lower uses "boom"; a combo of 35 gives "boom20". Start and bar are hidden, and
    /// the object is destroyed 0.25 s later so the burst can play.
    /// </summary>
    public override void UpdateEndEvaluate(RhythmEvaluate evaluation)
    {
        UserGestureType preType = this.rhythm.preType;

        switch (preType)
        {
            case UserGestureType.Long:
                //当前游戏时间
                if (evaluateEnd != evaluation)
                {
                    Debug.Log("end evaluate" + evaluation);
                    switch (evaluation)
                    {
                        case RhythmEvaluate.Good:
                        case RhythmEvaluate.Cool:
                        case RhythmEvaluate.Excellent:
                            if(gameController.GetCombo()>=50)
                            {
                                end.GetComponent<Animator>().SetTrigger("boom50");                                
                            }
                            else
                            if (gameController.GetCombo() >= 20)
                            {
                                end.GetComponent<Animator>().SetTrigger("boom20");
                            }
                            else
                            {
                                end.GetComponent<Animator>().SetTrigger("boom");
                            }

                            start.SetActive(false);
                            lenth.SetActive(false);
                            // Invoke looks the method up by name, so renaming destroyRhythm would
                            // stop the destruction without a compile error.
                            Invoke("destroyRhythm",0.25f);
                            break;
                        case RhythmEvaluate.Bad:

                            break;
                        case RhythmEvaluate.Miss:
                            break;
                    }
                    evaluateEnd = evaluation;
                }

                break;
            default:

                if (evaluateEnd != evaluation)
                {
                    switch (evaluation)
                    {
                        /*暂时分为好 普通 坏 miss*/
                        case RhythmEvaluate.NoEvaluate:
                        case RhythmEvaluate.Pass:
                        case RhythmEvaluate.Miss:
                            break;
                    }
                }
                break;

        }

    }

    void destroyRhythm()
    {
        Destroy(gameObject);
    }
}
