/*
 * Dismisses a no-connection panel when the network is reachable again, and reopens it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterNetPanelControl : MonoBehaviour {
	private float time;
	public Image image;
	public Animator anima;
	private bool iserror;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	    // time restarts from zero each time it passes 5 seconds.
	    time += Time.deltaTime;
		if (time > 5)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable&&!iserror)
			{
			}
			  
			time = 0;
		}
	}

	/// <summary>
	/// Close is always triggered first, so an unreachable network plays close and then open again.
	/// </summary>
	public void BacktoLoading(){
		anima.SetTrigger ("close");
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			anima.SetTrigger ("open");
		} else {
			iserror = false;
			image.enabled = false;
		}

	}
}
