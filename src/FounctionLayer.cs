/*
 * Alternates the Animator between its Show and Hide triggers on each button press. The flag starts
 * false, so the first press shows the panel.
 */
using UnityEngine;

public class FounctionLayer : MonoBehaviour {

    bool panelOnDisplay;
	// Use this for initialization
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void FounctionButtonOnClickAction()
    {

        if (panelOnDisplay)
        {
            Debug.Log("Hide");
            GetComponent<Animator>().SetTrigger("Hide");
        }
        else
        {
            Debug.Log("Show");
            GetComponent<Animator>().SetTrigger("Show");
        }
        panelOnDisplay = !panelOnDisplay;
    }
}
