using UnityEngine;
using UnityEngine.UI;

public class GiftButtonController : MonoBehaviour
{
	public GameObject highlight;
    // Use this for initialization
    void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Shows or hides this tab's highlight.
	/// </summary>
	public void Select(bool select)
	{
		highlight.SetActive (select);
	}
}
