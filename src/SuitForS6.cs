using UnityEngine;
using UnityEngine.EventSystems;

public class SuitForS6 : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
		// A touch must move 20 pixels before a drag starts, so a small finger movement during a
		// tap does not begin a drag.
		GetComponent<EventSystem>().pixelDragThreshold=20;
	}
	
}
