// Stand-in for Unity's Animator and ParticleSystem. No animation runs: the Animator records the state played
// and the parameters set, the ParticleSystem whether it plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Animator : Behaviour
	{
		// The last state played, and the parameters as the code set them (a set trigger is true until reset).
		public string currentState { get; private set; }
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void Play(string stateName) { currentState = stateName; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters[name] = false; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
	}

	public partial class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
