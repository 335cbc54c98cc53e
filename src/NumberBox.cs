using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// A number picker between a minimum and a maximum: plus and minus step by one, an edited number is kept in
/// range; each change is reported through plusAction, minusAction or editAction.
/// </summary>
public class NumberBox : MonoBehaviour {

	public InputField inputField;

	public Action plusAction;
	public Action minusAction;
	public Action editAction;

	private int current;
	private int max;
	private int min;

	/// <summary>
	/// The start value is kept within min and max; when max is below min the box holds max.
	/// </summary>
	public void setInitial(int value, int max, int min){
		this.max = max;
		this.min = min;
		setCurrent(value);
	}

	public int getCurrent(){
		return current;
	}

	private void setCurrent(int value){
		current = max < min ? max : Mathf.Clamp(value, min, max);
		inputField.text = current.ToString();
	}

	public void plus(){
		setCurrent(current + 1);
		if (plusAction != null) {
			plusAction();
		}
	}

	public void minus(){
		setCurrent(current - 1);
		if (minusAction != null) {
			minusAction();
		}
	}

	/// <summary>
	/// End of editing: a text that is not a number keeps the last value.
	/// </summary>
	public void endEdit(){
		int value;
		setCurrent(int.TryParse(inputField.text, out value) ? value : current);
		if (editAction != null) {
			editAction();
		}
	}
}
