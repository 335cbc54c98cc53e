// Stands in for the MirzaBeig particle-effects asset's ParticleSystems component (a group of
// particle systems played together). Nothing is drawn: it records the state the calls leave.
using UnityEngine;

namespace MirzaBeig.ParticleSystems
{
	public class ParticleSystems : MonoBehaviour
	{
		public bool isPlaying { get; private set; }

		public void play()
		{
			isPlaying = true;
		}

		public void stop()
		{
			isPlaying = false;
		}

		// No particles are made, so there are none to clear.
		public void clear()
		{
		}
	}
}
