/*
 * Mirrors the play controller's max combo into this object's Text every frame, showing "~" above
 * 999 and leaving the text unchanged at 1 or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaxComboModel : MonoBehaviour {
    public GameObject GamePlayControllerObject;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        int maxcombo = GamePlayControllerObject.GetComponent<GamePlayController>().GetMaxCombo();

        if (maxcombo > 999)
        {
            GetComponent<Text>().text = "~";
        }
        else if (maxcombo > 1)
        {
            GetComponent<Text>().text = maxcombo.ToString();
        }

    }
}
