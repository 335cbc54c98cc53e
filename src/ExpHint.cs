using UnityEngine;

/// <summary>
/// Stop lets already emitted hearts fade out; Play resumes emission.
/// </summary>
public class ExpHint : MonoBehaviour
{
	public ParticleSystem particles;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void StopHeartParticles(){
		particles.Stop();
	}
	public void StartHeartParticles(){
		particles.Play();
	}
}
