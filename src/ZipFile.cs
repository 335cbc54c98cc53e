/*
 * Draws two IMGUI buttons each frame that run compression or decompression through the assigned
 * testZip component.
 */
using UnityEngine;

public class ZipFile : MonoBehaviour {

    public testZip zipTool;
	void Start () {
	
	}
	
	void Update () {
	
	}

    void OnGUI()
    {
        if (GUI.Button(new Rect(50, 150, 250, 50), "start zip"))
        {
            zipTool.compressFunc();
        }
        if (GUI.Button(new Rect(200, 450, 250, 50), "start unzip"))
        {
            zipTool.decompressFunc();
        }
    }
}
