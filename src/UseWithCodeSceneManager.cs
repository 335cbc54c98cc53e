/*
 * Opens a URL in a UniWebView on a GameObject named "WebView", showing a loading popup and a
 * cancel image while the page loads. OpenButtonClicked reuses or creates that object, replaces any
 * earlier web view component, wires the load and inset callbacks, then loads. OnLoadComplete
 * either shows the view or puts the popup into an error state with a retry handler that reopens
 * the last URL. StopWebview closes the popup and destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;


using DTIPlugin;
using System;
using UnityEngine.Networking;

// 使用示例    
public class UseWithCodeSceneManager : MonoBehaviour
{
    public PopUpController popUpController;
	public GameObject webViewCancelImage;

    private UniWebView webView;
    private GameObject webViewGameObject;
    private string lastUrl = string.Empty;

    public void OpenButtonClicked( string url)
    {
        // Saved so Retry can reopen the same page after a failed load.
        lastUrl = url;
        popUpController.SetLoadingStatus();
        webViewCancelImage.SetActive(true);
        webViewGameObject = GameObject.Find("WebView") ;
        if ( webViewGameObject == null )
        {
            webViewGameObject = new GameObject("WebView");
        }

        // Removes the component made by an earlier open before a new one is added.
        if (webView != null)
            Destroy(webView);
        webView = webViewGameObject.AddComponent<UniWebView>();
        webView.OnLoadComplete += OnLoadComplete;
        webView.InsetsForScreenOreitation += this.InsetsForScreenOreitation;
        webView.toolBarShow = true;
        webView.url = url;
        webView.Load();
    }


    public void StopWebview()
    {
        popUpController.CloseStatus();
        webView.Stop();
        Destroy(webViewGameObject);
        webViewCancelImage.SetActive(false);
    }

    void Start()
    {


    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
		webViewCancelImage.SetActive(false);
        if (success)
        {
            popUpController.CloseStatus();
            webView.Show();
        }
        else
        {
            popUpController.SetErrorStatus(DTIGameConfig.webviewNotFound);
            // Retry unsubscribes itself when called, so each failure adds one handler that fires
            // once.
            popUpController.retry += Retry;
            Debug.Log("Something wrong in webview loading: " + errorMessage);
        }
    }

    void Retry(object sender, EventArgs e)
    {
        popUpController.retry -= Retry;
        OpenButtonClicked(lastUrl);
    }


    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // Both orientations return zero on every edge, so the view fills the screen.
        if (orientation == UniWebViewOrientation.Portrait)
        {
            return new UniWebViewEdgeInsets(0, 0, 0, 0);
        }
        else
        {
            return new UniWebViewEdgeInsets(0, 0, 0, 0);
        }
    }
}
