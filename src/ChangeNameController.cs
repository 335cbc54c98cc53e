using UnityEngine;


/// <summary>
/// Holds no behaviour; both Start and Update are empty.
/// </summary>
public class ChangeNameController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}


	// Update is called once per frame
	void Update () {
	
	}

}
