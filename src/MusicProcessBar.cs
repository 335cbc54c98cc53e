/*
 * Shows the remaining song time as a slider fraction and as mm:ss text. initBar sets both once
 * from the given times. updateBar starts or stops a coroutine that reads the times from
 * GamePlayController once a second, and the processing flag stops it from being started twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicProcessBar : MonoBehaviour
{
    public GamePlayController gameController;
    private bool processing;
    public RectTransform water;
    public Slider slider;
    public Text timeText;


  
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void initBar(float nowTime, float maxTime) {
      
            // The slider holds the fraction still to play: nowTime 30 of maxTime 120 gives 0.75.
            slider.value = 1.0f - nowTime / maxTime;

            // The water is moved only while the fraction is strictly between 0.4 and 0.5, and
            // nothing here moves it back.
            if (slider.value < 0.5f && slider.value >  0.4f)
            {
                water.anchoredPosition = new Vector2(-350, 329);
            }
            float timeValue = maxTime - nowTime;
            // The cast comes before the division: 95.7 seconds left becomes 95 and shows as
            // "01:35".
            timeText.text = string.Format("{0:D2}", (int)timeValue / 60) + ":" + string.Format("{0:D2}", (int)timeValue % 60);
    }
    public void updateBar( bool run) {
        if (run && !processing)
        {
            processing = true;

            // The coroutine is started by name so that StopCoroutine can stop it by the same name.
            StartCoroutine("updateTimeBar");
        }
        else if (!run && processing) {

            processing = false;
            StopCoroutine("updateTimeBar");

        }
    }

    IEnumerator updateTimeBar()
    {

       
        while (true) {
            float maxTime = gameController.MaxAudioTime();
            float nowTime = gameController.GetAudioTime();

            slider.value = 1.0f - nowTime / maxTime;
            if (slider.value < 0.5f && slider.value >  0.4f)
            {
                water.anchoredPosition = new Vector2(-350, 329);
            }
            float timeValue = maxTime - nowTime;
            timeText.text = string.Format("{0:D2}", (int)timeValue / 60) + ":" + string.Format("{0:D2}", (int)timeValue % 60);



            // Refreshes once per second of scaled game time, so the text can lag the audio by up
            // to a second.
            yield return new WaitForSeconds(1.0f);
        }

 

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
