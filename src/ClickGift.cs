/*
 * Tells the parent GameGiftController which gift was clicked by handing it this object's name,
 * which is its list index.
 */
using UnityEngine;

public class ClickGift : MonoBehaviour {

    private GameGiftController ggc;
    // Use this for initialization
    void Start()
    {
        ggc = transform.parent.GetComponent<GameGiftController>();
    }

    public void ClickGiftBtn()
    {
        ggc.SelectId = gameObject.name;
    }
}
