using UnityEngine;

/// <summary>
/// Counts tile arrivals (count) and finished rotations (finishCount) for the 25 tiles.
/// </summary>
public class ImageController : MonoBehaviour {
	
	public int count =0;
	public int finishCount;
	public GameObject images;
	public GameObject finishImage;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(this.finishCount == 25){
			this.finishImage.SetActive(true);				//让一个Image出现
			this.GetComponent<Animator> ().enabled = true;
			Destroy(images);
			Resources.UnloadUnusedAssets();					//删除一段动画中所使用的资源
			// Resetting to 0 makes this block run only once.
			this.finishCount = 0;
		}
	}
	
	public void DestroySelf(){
		Destroy (this.gameObject);
	}
}
