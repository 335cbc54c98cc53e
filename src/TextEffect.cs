/*
 * Shows a label inside its own rectangle and, when the text is too wide for it, scrolls two copies
 * leftward in an endless loop. Nothing happens until SetText measures the padded text with the
 * bound font, sizes the boxes, and either starts TransText or shows one still copy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TextEffect : MonoBehaviour {

	//游戏滚动字幕
	public Text effectText1;
	public Text effectText2;
	public Font font;//由于需要获取字符长度,必须绑定文本所使用的font
	public FontStyle fontStyle;
	public int fontsize = 30;//字体大小
	public float transSpeed = 0.1f;
	public float fontHeight = 42f;
	private string trueText;//传进来的身份字符
	private string text; //判断身份之后用于显示的字符
	private float width;//记录文字总长度
	private RectTransform rect1;
	private RectTransform rect2;
	private RectTransform parentRect;
	private Vector3 lastPostion;

	// Use this for initialization
	void Start () {
		if (SceneManager.GetActiveScene().name == "GameChooseMusicScene"){
			transSpeed = 0.2f;
		}
	}
	
	//身份显示
	public void SetText(string str){
		//存储原字符串
		trueText = str;
		
		//左右加空格，防止过于靠近父对象边缘
		text = " "+trueText+" ";
		
		//准备需要用到的字符，写进贴图，使用贴图显示该字符
		font.RequestCharactersInTexture(text,fontsize, fontStyle);
		
		//首先获取构成字符串所有字符的长度
		for (int i = 0; i < text.Length; i++) {
			CharacterInfo ch;
			font.GetCharacterInfo(text [i],out ch,fontsize);
			// Width is the sum of glyph advances at fontsize, so it matches only if font and style
			// match the Text components.
			width+=ch.advance;
		}
		
		//两个文字组件
		rect1 = effectText1.rectTransform;
		rect2 = effectText2.rectTransform;
		parentRect = GetComponent<RectTransform>();//父对象矩形尺寸
		
		//设置文字初始尺寸
		effectText1.fontSize = fontsize;
		effectText2.fontSize = fontsize;
		
		//如果父对象无法容纳总文字长度，则滚动效果
		if (width >= parentRect.sizeDelta.x) {
			//设置文本框矩形宽度为文本总长度，高度为fontHeight
			rect1.sizeDelta = new Vector2(width,fontHeight);
			rect2.sizeDelta = new Vector2(width,fontHeight);
			
			//文字赋值
			effectText1.text = text;
			effectText2.text = text;
			
			//计算坐标,首先让前一个文本框和父对象一模一样.后一个文本框在其右边
			lastPostion = new Vector3 (width/2-parentRect.sizeDelta.x/2+rect1.sizeDelta.x, 0,0);
			
			rect1.anchoredPosition3D = new Vector3(width/2-parentRect.sizeDelta.x/2,0,0);
			rect2.anchoredPosition3D = lastPostion;
			
			//启动协程滚动
			StartCoroutine(TransText());
			// StartCoroutine has already run TransText to its first yield, so only the first step
			// uses the earlier speed.
			if (SceneManager.GetActiveScene().name == "GameChooseMusicScene"){
				transSpeed = 2f;
			}
		}else{	
			//如果父对象框足以容纳文字，则不需要滚动效果，只使用第一个文本框
			rect1.sizeDelta = new Vector2(width,fontHeight);
			rect2.gameObject.SetActive(false);
			
			//文本框上字
			effectText1.text = text;
			
			
			//计算坐标
			rect1.anchoredPosition3D = new Vector3(width/2-parentRect.sizeDelta.x/2,0,0);
		}
	}
	
	
	IEnumerator TransText(){
		while(rect1.anchoredPosition.x>-((width/2)+(parentRect.sizeDelta.x/2))||rect2.anchoredPosition.x>-((width/2)+(parentRect.sizeDelta.x/2))){
			
			//首先一直向左滚动
			rect1.Translate(new Vector3(-transSpeed,0,0));
			rect2.Translate(new Vector3(-transSpeed,0,0));
			
			yield return 1;
			//当触碰循环判定线时,使对应文本回到轨迹起始点
			if(rect1.anchoredPosition.x<-((width/2)+(parentRect.sizeDelta.x/2))){
				rect1.anchoredPosition3D = lastPostion;
			}else if(rect2.anchoredPosition.x<-((width/2)+(parentRect.sizeDelta.x/2))){
				rect2.anchoredPosition3D = lastPostion;
			}
		}
	}
	
	private void Update()
	{

	}

}
