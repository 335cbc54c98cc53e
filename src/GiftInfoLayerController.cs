/*
 * Switches between the gift and info tabs by highlighting exactly one of the two buttons.
 */
using UnityEngine;

public class GiftInfoLayerController : MonoBehaviour
{
	public GiftButtonController giftButton;
	public InfoButtonController infoButton;
    void Start ()
	{

	}

	void Update ()
	{
	
	}

	public void Gift()
	{
		giftButton.Select(true);
		infoButton.Select (false);
	}

	public void Info()
	{
		giftButton.Select (false);
		infoButton.Select(true);
	}
}
