/*
 * Shows or hides this button's highlight to mark it selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoButtonController : MonoBehaviour
{
	public GameObject highlight;
    void Start ()
	{

	}
	
	void Update ()
	{
	
	}

    public void Select(bool select)
	{
		highlight.SetActive (select);
	}
}
