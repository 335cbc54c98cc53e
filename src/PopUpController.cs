/*
 * Drives one popup panel that shows either a loading indicator or an error message with an icon.
 * SetLoadingStatus starts a delayed "WaitSecond" coroutine and raises isWait, and the panel opens
 * in loading mode only if that flag is still set when the delay ends. SetErrorStatus picks the
 * text and icon from network reachability and the given string. If a loading wait is pending it
 * shows the error view at once, and otherwise it shows it after waitTime. CloseStatus either
 * cancels a pending loading wait or hides the panel after the delay, and the retry event lets
 * callers hook behaviour onto Retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpController : MonoBehaviour {
    public GameObject popUppanel;

    public GameObject Loading;
    public GameObject ErrorMessage;
    public Text messageText;
    public Image iconImage;
    public Sprite wifiSprite, alertSprite;
    /// <summary>
    /// Set to zero in Start and not changed in this class, so every delayed show or hide below
    /// waits zero seconds.
    /// </summary>
    private float waitTime;
    /// <summary>
    /// True while a WaitSecond coroutine started by SetLoadingStatus is pending. SetErrorStatus and
    /// CloseStatus read it to decide whether to stop that coroutine.
    /// </summary>
    private bool isWait;

    public event EventHandler retry;
    // Use this for initialization

    private void Start()
    {
        waitTime = 0f;
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public void SetLoadingStatus()
    {

        // Started by string name so that the StopCoroutine("WaitSecond") calls can cancel it.
        StartCoroutine("WaitSecond", waitTime);
        isWait = true;
    }
    public void SetErrorStatus(string str)
    {
        // With no network at all, this branch wins whatever str contains.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            messageText.text = "通信エラーです。\n電波環境のいい場所で\n再度おためしください";
            iconImage.sprite = wifiSprite;
            iconImage.SetNativeSize();
        }
        else if (str.Contains("error"))
        {
            messageText.text = "通信エラーです。\n電波環境のいい場所で\n再度おためしください";
            iconImage.sprite = wifiSprite;
            iconImage.SetNativeSize();
        }
        else if (str.Contains("該当ユーザーアカウントは停止されました。"))
        {
            messageText.text = "該当ユーザーアカウントは停止されました。";
            iconImage.sprite = alertSprite;
            iconImage.SetNativeSize();
            // Pressing retry now quits the app, and each call taking this branch adds one more
            // subscription.
            retry += QuitApp;
        }
        else
        {
            iconImage.sprite = alertSprite;
            messageText.text = str;
            iconImage.SetNativeSize();
        }
        // A pending loading wait is stopped, and the panel switches straight to the error view in
        // the same call.
        if (isWait)
        {
            StopCoroutine("WaitSecond");
            isWait = false;
            popUppanel.SetActive(true);
            ErrorMessage.SetActive(true);
            Loading.SetActive(false);
            Debug.Log("123123");
        }
        else
        {
            StartCoroutine(WaitSecondAfterError(waitTime));
        }
    }

    private void QuitApp(object sender, EventArgs e)
    {
        // Unsubscribes itself before quitting.
        this.retry -= QuitApp;
        Application.Quit();
    }


    public void CloasePanel()
    {
        // Drops every retry handler, including a QuitApp subscription, so Retry does nothing until
        // something subscribes again.
        this.retry = null;
        this.Loading.SetActive(true);
        this.ErrorMessage.SetActive(false);
        this.popUppanel.SetActive(false);
    }

    public void openClickImage()
    {
        // Assumes the controller's second child is the click image.
        transform.GetChild(1).gameObject.SetActive(true);
    }

    public void closeClickImage()
    {
        transform.GetChild(1).gameObject.SetActive(false);
    }

    public void ClickImage()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        CloseStatus();
    }
    public void CloseStatus()
    {
        // If the loading view has not appeared yet, stopping the wait keeps it from ever
        // appearing; otherwise the panel is hidden after waitTime.
        if (isWait)
        {
            StopCoroutine("WaitSecond");
            isWait = false;
        }
        else
        {
            StartCoroutine(WaitSecondAfterLoading(waitTime));
        }
    }
    IEnumerator WaitSecondAfterError(float time)
    {
        isWait = false;
        yield return new WaitForSeconds(time);
        popUppanel.SetActive(true);
        ErrorMessage.SetActive(true);
        Loading.SetActive(false);
    }
    IEnumerator WaitSecondAfterLoading(float time)
    {
        isWait = false;
        yield return new WaitForSeconds(time);
        popUppanel.SetActive(false);
    }

    IEnumerator WaitSecond(float time)
    {
        yield return new WaitForSeconds(time);
        // Re-checked after the delay because SetErrorStatus or CloseStatus may have cleared the
        // flag meanwhile.
        if (isWait)
        {
            popUppanel.SetActive(true);
            ErrorMessage.SetActive(false);
            Loading.SetActive(true);
        }
        isWait = false;
        Debug.Log("12312323232");
    }

    public void Retry()
    {
        // The null check covers the case where no handler is subscribed, for example right after
        // CloasePanel.
        if (retry != null)
            retry(this, EventArgs.Empty);
    }
}
