/*
 * Parses an embedded JSON literal with LitJson and logs its top-level name and each Thumbnail
 * element's url; Start is empty, so ResolveJsonFile must be called elsewhere.
 */
using UnityEngine;
using LitJson;

/*
解析Json数据
*/

public class ResolveJson : MonoBehaviour {


	void Start () 
	{
	
	}

	void Update () 
	{
	
	}



	public void ResolveJsonFile()
	{
		string jsonstring =@"
			{
				""name""    :""alex"",
				""age""		:26,
				""Brithday"": ""1993-12-24"",
				""Thumbnail"":[
				{
					""url""  :""http://baidu.com"",
					""Height"":256,
					""Width"" :""200""
				},
				{
					""url""  :""http://qq.com"",
					""Height"":1024,
					""Width"" :""500""
				}

				]
			}
		

		";//jsonstring=@"" --->"""" 自己写头部空格 

		JsonData data =JsonMapper.ToObject(jsonstring);//转为Json对象
		Debug.Log ("name="+(string)data ["name"]);//成功返回类型，失败“”
	
		// Indexing by key gives nested JsonData, so the array is walked by Count and integer
		// index.
		JsonData items = data ["Thumbnail"];//这是一个数组，所以拆成一个一个

		for (int i = 0; i <items.Count; i++) {


			Debug.Log("url="+items[i]["url"]);//类型是LitJson.JsonData


		}
	}
}
