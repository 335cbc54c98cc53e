/*
 * On Start, builds a fixed JSON object with LitJson's streaming writer and logs it: a name
 * property and an array of two objects, each with a name.
 */
using UnityEngine;
using System.Text;
using LitJson;

//辅助类
public class MergerJson : MonoBehaviour {

	// Use this for initialization
	void Start () {

		MergerJSONFile();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/**
		Json生成
	*/
	public void MergerJSONFile()
	{
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);
		// Each Start call must be closed by its matching End call, innermost first.
		writer.WriteObjectStart();
		writer.WritePropertyName("name");
		writer.Write("alex");

		writer.WritePropertyName("Girl");

		//Json数组
		writer.WriteArrayStart();

			writer.WriteObjectStart();
			writer.WritePropertyName("name");
			writer.Write("lily");
			writer.WriteObjectEnd();

			writer.WriteObjectStart();
			writer.WritePropertyName("name");
			writer.Write("nina");
			writer.WriteObjectEnd();

		writer.WriteArrayEnd();	

		writer.WriteObjectEnd();

		Debug.Log (sb.ToString());
	}
}
