/*
 * Counts a label down once per second, then shows the web view.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour
{
    public GameObject webview;
    public Text countDownText;
    
    private int countDown = 10;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("Show", 1.0f, 1.0f);
    }

    void Show() 
    {
        countDown--;
        countDownText.text = "Show web view in " + countDown + "s";

        // Ten calls take countDown from 10 to 0, so the view appears about ten seconds after
        // Start.
        if (countDown == 0)
        {
            webview.SetActive(true);
            CancelInvoke();
        }
    }
}
