/*
 * Builds a vertical list of three gift entries and expands one when it is selected. Start creates
 * GiftItem copies named by their index, and ClickGift passes that name back through SelectId. The
 * setter moves the chosen entry aside to x 1000, puts a single GiftFullItem in its row, pushes
 * later entries down by 160, and returns earlier entries to their base rows.
 */
using UnityEngine;

public class GameGiftController : MonoBehaviour {

    public GameObject GiftItem,GiftFullItem;
    private RectTransform[] Gifts;
    private string selectId;
    private GameObject newItem;
    public string SelectId
    {
        get { return selectId; }
        set { 
            selectId = value;
            for (int i = 0; i < Gifts.Length; i++)
            {
				// The id is parsed as an integer, so it must be one of the index names set in
				// Start. For example, selecting 1 puts the full item at y -360 and moves entry 2
				// from -460 to -620.
				if (i == int.Parse(value))
                {
                    // The previous expanded item is removed so that only one exists at a time.
                    Destroy(newItem);
                    Gifts[i].anchoredPosition = new Vector2(1000, -100 - i * 180);
                    newItem = Instantiate(GiftFullItem);
                    newItem.transform.parent = transform;
                    newItem.transform.localScale= new Vector3(1, 1, 1);
                    newItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100 - i * 180 - 80);
                }
                else if (i > int.Parse(value))
                {
                    Gifts[i].anchoredPosition = new Vector2(0, -100 - i * 180 - 160);
                }
                else if (i < int.Parse(value))
                {
                    Gifts[i].anchoredPosition = new Vector2(0, -100 - i * 180);
                }
            }
        }
    }
	// Use this for initialization
	void Start () {
        int count = 3;
		// The container's height allows 200 units for each entry.
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, 200 * count);
        Gifts = new RectTransform[count];
        for (int i = 0; i < count;i++ )
        {
            GameObject giftObj = Instantiate(GiftItem);
            giftObj.name = i.ToString();
            giftObj.transform.parent = transform;
            RectTransform giftRect = giftObj.GetComponent<RectTransform>();
            Gifts[i] = giftRect;
            giftRect.anchoredPosition = new Vector2(0, -100 - i * 180);
            giftRect.localScale = new Vector3(1, 1, 1);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void BackToHomeBtn()
    {
        GameEnvironment.Instance.SceneManager.LoadScreen(SceneName.SceneNameWithType(SceneType.SceneType_Home));
    }
}
