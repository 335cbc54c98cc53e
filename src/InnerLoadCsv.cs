using UnityEngine;
using UnityEngine.UI;

public class InnerLoadCsv : MonoBehaviour {

    public Text pointCountText;

    public Text moneyText;

	// Use this for initialization
	void Start () {
        // The object name must parse as an int. Object "0" reads row 27, column 1.
        pointCountText.text = "X" + CSVController.Instance.GetDataByRowAndCol(27, int.Parse(gameObject.name) + 1, 2) + "個";
        moneyText.text = "￥" + CSVController.Instance.GetDataByRowAndCol(27, int.Parse(gameObject.name) + 1, 3);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
