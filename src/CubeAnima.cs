/*
 * Moves one tile of a grid into place and then spins it, sharing two counters with the
 * ImageController two levels up. Start reads the tile's row and column from its GameObject name
 * and picks a position formula by the row's parity and sign. It eases the tile there, snaps it,
 * and raises count. Update turns the tile once count reaches 25, then stops it past a rotation
 * threshold and raises finishCount once, which ImageController watches.
 */
using UnityEngine;
using System;
using System.Collections;

public class CubeAnima : MonoBehaviour {
	public Transform center;
	public ImageController imageController;
	/// <summary>
	/// Degrees turned per frame, not scaled by frame time, so the spin rate follows the frame rate.
	/// </summary>
	private float angle = 3f;
	private float rotateangle = 1.5f;
	/// <summary>
	/// Multiplies elapsed seconds in the Lerp factor, so a move takes about 1/3 second.
	/// </summary>
	private float speed = 3f;
	private float gap =5f;
	/// <summary>
	/// The move loop ends within this many units of the target, and the tile is then snapped
	/// exactly.
	/// </summary>
	private float distance=1f;
	private bool transFinished = true;
	private bool plused;
	// Use this for initialization
	IEnumerator Start () {
		// Needs a grandparent carrying ImageController, or the counter updates below fail.
		imageController = transform.parent.parent.GetComponent<ImageController>();		//获取父对象的脚本ImageController

		string path = gameObject.name;
		// The name must be "row,column" integers such as "-3,2"; int.Parse throws on anything
		// else.
		string[] str = path.Split(new char[1]{','},2);
		int h = int.Parse(str[0]);
		int w = int.Parse(str[1]);
		float cubeWidth = transform.GetComponent<RectTransform>().rect.width;
		
		// Even rows, including 0, sit on whole steps. Odd rows sit half a step off centre. A step
		// is (cubeWidth + gap)·√2, e.g. (100 + 5)·1.414 ≈ 148.5.
		if(Math.Abs(h)==0 || Math.Abs(h)%2==0){
			if(h==0 && w==0){
				
				Vector3 destation = new Vector3 (0, 0, 0);					//计算cube下一个位置
				
				float startTime = Time.time;
				Vector3 startPostion = transform.GetComponent<RectTransform>().anchoredPosition3D;
				// The Lerp factor grows with elapsed time and Lerp clamps it at 1, so the tile
				// reaches the target and the loop ends.
				while(Vector3.Distance(transform.GetComponent<RectTransform>().anchoredPosition3D,destation)>distance){	
					
					Vector3 lerpPostion = Vector3.Lerp(startPostion,destation,(Time.time - startTime)*speed);
					transform.GetComponent<RectTransform>().anchoredPosition3D = lerpPostion;
					yield return 1;
				}
				transform.GetComponent<RectTransform>().anchoredPosition3D = destation;
				imageController.count++;
			}else if(h==0 && w!=0){
				Vector3 destation = new Vector3 (
					(cubeWidth)*(float)Math.Sqrt(2)*w+gap*(float)Math.Sqrt(2)*w,				//计算cube下一个位置
					0
					);
				
				float startTime = Time.time;
				Vector3 startPostion = transform.GetComponent<RectTransform>().anchoredPosition3D;
				while(Vector3.Distance(transform.GetComponent<RectTransform>().anchoredPosition3D,destation)>distance){
					
					Vector3 lerpPostion = Vector3.Lerp(startPostion,destation,(Time.time - startTime)*speed);
					transform.GetComponent<RectTransform>().anchoredPosition3D = lerpPostion;
					yield return 1;
				}
				transform.GetComponent<RectTransform>().anchoredPosition3D = destation;
				imageController.count++;
			}else if(h!=0 && w==0){
				// h/2 is integer division: row 4 gives 2 steps, row -2 gives -1.
				Vector3 destation = new Vector3 (
					0, 
					(cubeWidth)*(float)Math.Sqrt(2)*(h/2)+gap*(float)Math.Sqrt(2)*(h/2)
					);

				float startTime = Time.time;
				Vector3 startPostion = transform.GetComponent<RectTransform>().anchoredPosition3D;
				while(Vector3.Distance(transform.GetComponent<RectTransform>().anchoredPosition3D,destation)>distance){
					
					Vector3 lerpPostion = Vector3.Lerp(startPostion,destation,(Time.time - startTime)*speed);
					transform.GetComponent<RectTransform>().anchoredPosition3D = lerpPostion;
					yield return 1;
				}
				transform.GetComponent<RectTransform>().anchoredPosition3D = destation;
				imageController.count++;
			}else{
				// Uses h minus its sign: row 2 gives 1 step, row -4 gives -3.
				Vector3	 destation = new Vector3 (
					(cubeWidth)*(float)Math.Sqrt(2)*w+gap*(float)Math.Sqrt(2)*w, 
					(cubeWidth)*(float)Math.Sqrt(2)*(h+(-(h/Math.Abs(h))))+gap*(float)Math.Sqrt(2)*(h+(-(h/Math.Abs(h)))));

				float startTime = Time.time;
				Vector3 startPostion = transform.GetComponent<RectTransform>().anchoredPosition3D;
				while(Vector3.Distance(transform.GetComponent<RectTransform>().anchoredPosition3D,destation)>distance){


					Vector3 lerpPostion = Vector3.Lerp(startPostion,destation,(Time.time - startTime)*speed);
					transform.GetComponent<RectTransform>().anchoredPosition3D = lerpPostion;
					yield return 1;
				}
				transform.GetComponent<RectTransform>().anchoredPosition3D = destation;
				imageController.count++;
			}
		}else{
			if(w==0){
				// With s the sign of h, y = s·step/2 + (|h|−1)·s·step: row 1 gives half a step,
				// row -3 gives −2.5.
				Vector3 destation = new Vector3(
					0, 
					(h/Math.Abs(h))*(cubeWidth)*(float)Math.Sqrt(2)/2
					+(Math.Abs(h)-1)*((h/Math.Abs(h))*(cubeWidth)*(float)Math.Sqrt(2))

					+(h/Math.Abs(h))*gap*(float)Math.Sqrt(2)/2
					+(Math.Abs(h)-1)*((h/Math.Abs(h))*gap*(float)Math.Sqrt(2)));

				float startTime = Time.time;
				Vector3 startPostion = transform.GetComponent<RectTransform>().anchoredPosition3D;
				while(Vector3.Distance(transform.GetComponent<RectTransform>().anchoredPosition3D,destation)>distance){


					Vector3 lerpPostion = Vector3.Lerp(startPostion,destation,(Time.time - startTime)*speed);
					transform.GetComponent<RectTransform>().anchoredPosition3D = lerpPostion;
					yield return 1;
				}
				transform.GetComponent<RectTransform>().anchoredPosition3D = destation;
				imageController.count++;
			}else{
				// x follows the same half-step rule on w. In y, (|h|−1)/2 is integer division, so
				// row 3 sits 1.5 steps up and row 5 sits 2.5.
				Vector3 destation = new Vector3(
					(w/Math.Abs(w))*(cubeWidth)*(float)Math.Sqrt(2)/2+(Math.Abs(w)-1)*((w/Math.Abs(w))*(cubeWidth)*(float)Math.Sqrt(2))+(w/Math.Abs(w))*gap*(float)Math.Sqrt(2)/2+(Math.Abs(w)-1)*((w/Math.Abs(w))*gap*(float)Math.Sqrt(2)), 
					(h/Math.Abs(h))*(cubeWidth)*(float)Math.Sqrt(2)/2+(Math.Abs(h)-1)/2*((h/Math.Abs(h))*(cubeWidth)*(float)Math.Sqrt(2))+(h/Math.Abs(h))*gap*(float)Math.Sqrt(2)/2+(Math.Abs(h)-1)/2*((h/Math.Abs(h))*gap*(float)Math.Sqrt(2)));

				float startTime = Time.time;
				Vector3 startPostion = transform.GetComponent<RectTransform>().anchoredPosition3D;
				while(Vector3.Distance(transform.GetComponent<RectTransform>().anchoredPosition3D,destation)>distance){
					
					
					Vector3 lerpPostion = Vector3.Lerp(startPostion,destation,(Time.time - startTime)*speed);
					transform.GetComponent<RectTransform>().anchoredPosition3D = lerpPostion;
					yield return 1;
				}
				transform.GetComponent<RectTransform>().anchoredPosition3D = destation;
				imageController.count++;
			}	
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Each tile reads the shared count, so all of them begin turning within a frame of the
		// 25th arrival.
		if(imageController.count ==25 && transFinished== true ){		//当所有cube恢复到正确的位置时旋转
			transform.Rotate(-Vector3.forward,angle);
			transform.RotateAround(center.position,-Vector3.forward,rotateangle);
		}
		// rotation.z is a quaternion component, not an angle. Once it passes the threshold, plused
		// makes this tile count only once and transFinished stops the turning.
		if(transform.rotation.z <-0.7011059f && !plused){
			transFinished = false;
			imageController.finishCount++;					//当每个cube都完成旋转时，用来记数
			plused = true;
		}
	}


}
