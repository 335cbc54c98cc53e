// Stand-in for Unity's UI (UnityEngine.UI and UIBehaviour/EventSystem of UnityEngine.EventSystems): the widgets
// keep their values (texts, sprites, fill, slider value clamped to its range, dropdown options); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	// Base of every UI component; the core gives a GameObject carrying one a RectTransform.
	public partial class UIBehaviour : MonoBehaviour { }

	public partial class EventSystem : UIBehaviour
	{
		public int pixelDragThreshold { get; set; } = 10;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public partial class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public virtual Material material { get; set; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public partial class MaskableGraphic : Graphic { }

	public partial class Text : MaskableGraphic
	{
		string _text = "";
		public Text() { color = new Color(50f / 255, 50f / 255, 50f / 255, 1f); }
		public virtual string text { get => _text; set => _text = value ?? ""; }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;

		// Height of the text laid out in the width of its rect: lines (wrapped where the rect has a width)
		// times the line height. A character is half the font size wide, a wide (CJK) one the full size.
		public float preferredHeight
		{
			get
			{
				if (_text.Length == 0) return 0f;
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = 0;
				foreach (var line in _text.Split('\n'))
				{
					lines++;
					if (width <= 0) continue;
					float x = 0;
					foreach (char c in line)
					{
						float w = c < 0x2E80 ? fontSize / 2f : fontSize;
						if (x + w > width && x > 0) { lines++; x = 0; }
						x += w;
					}
				}
				return lines * fontSize * lineSpacing;
			}
		}
	}

	public partial class Image : MaskableGraphic
	{
		float _fillAmount = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
		public float preferredHeight => sprite == null ? 0f : sprite.rect.height;
		public float preferredWidth => sprite == null ? 0f : sprite.rect.width;

		// Sizes the rect to the sprite's pixel size.
		public void SetNativeSize()
		{
			if (sprite == null || rectTransform == null) return;
			rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
		}
	}

	public partial class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		// The Image this control shows itself with (its target graphic): the Image on its own object.
		public Image image => GetComponent<Image>();
	}

	public partial class Button : Selectable { }

	public partial class Slider : Selectable
	{
		float _max = 1f, _value;
		public float maxValue { get => _max; set { _max = value; this.value = _value; } }
		public float value { get => _value; set => _value = Mathf.Clamp(value, Math.Min(0f, _max), Math.Max(0f, _max)); }
	}

	public partial class InputField : Selectable
	{
		string _text = "";
		public Text textComponent;
		// As typing does: the text shows in the field's Text (textComponent, else the first Text in its children).
		public string text
		{
			get => _text;
			set
			{
				_text = value ?? "";
				Text[] inside = GetComponentsInChildren<Text>();
				Text shown = textComponent != null ? textComponent : inside.Length > 0 ? inside[0] : null;
				if (shown != null) shown.text = _text;
			}
		}
	}

	public partial class Dropdown : Selectable
	{
		public partial class OptionData
		{
			public string text { get; set; }
			public OptionData(string text) { this.text = text; }
		}

		int _value;
		RectTransform _template;
		public List<OptionData> options { get; } = new List<OptionData>();
		public int value { get => _value; set => _value = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1); }
		public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); }

		// The hidden list the dropdown opens: a child "Template" that grows the parts asked of it.
		public RectTransform template
		{
			get
			{
				if (_template == null)
				{
					Transform t = null;
					foreach (Transform c in transform) if (c.name == "Template" && c is RectTransform) t = c;
					if (t == null)
					{
						var go = new GameObject("Template", typeof(RectTransform));
						go.IsBlank = true;
						go.transform.SetParent(transform, false);
						t = go.transform;
					}
					_template = t as RectTransform;
				}
				return _template;
			}
			set => _template = value;
		}

		// The open list: a copy of the template with one copy of its item (the Toggle in it) per option, named
		// "Item <index>: <text>" as Unity names them.
		GameObject _list;
		public void Show()
		{
			if (_list != null) return;
			_list = (GameObject)Instantiate(template.gameObject, transform, false);
			_list.name = "Dropdown List";
			_list.SetActive(true);
			var items = _list.GetComponentsInChildren<Toggle>(true);
			if (items.Length == 0) return;
			var item = items[0];
			for (int i = 0; i < options.Count; i++)
			{
				var copy = (GameObject)Instantiate(item.gameObject, item.transform.parent, false);
				copy.name = "Item " + i + ": " + options[i].text;
				copy.GetComponent<Toggle>().isOn = i == value;
				copy.SetActive(true);
			}
			item.gameObject.SetActive(false);
		}
	}

	public partial class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public partial class BaseMeshEffect : UIBehaviour { }

	public partial class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public partial class Outline : Shadow { }

	public partial class CanvasScaler : UIBehaviour
	{
		public float matchWidthOrHeight { get; set; }
	}
}
