using System.Collections.Generic;

/// <summary>
/// The beats of the song from its tempo marks. Each call hands out the beats due within the next
/// few seconds that were not handed out before; every fourth beat of a tempo mark starts a bar.
/// </summary>
public class BPMModel
{
	private List<BPMEntity> bpms;
	private float lastBeatTime = -1;
	private readonly float leading = 8f;

	public BPMModel(List<BPMEntity> bpms)
	{
		this.bpms = bpms;
	}

	public List<BeatEntity> GetNewBeats(float audioTime)
	{
		List<BeatEntity> beats = new List<BeatEntity>();
		float until = audioTime + leading;
		for (int i = 0; i < bpms.Count; i++) {
			float end = i + 1 < bpms.Count ? bpms[i + 1].time : until;
			float step = 60f / bpms[i].bpm;
			int n = 0;
			for (float t = bpms[i].time; t < end && t <= until; t = bpms[i].time + (++n) * step) {
				if (t > lastBeatTime) {
					beats.Add(new BeatEntity(t, n % 4 != 0));
				}
			}
		}
		if (beats.Count > 0) {
			lastBeatTime = beats[beats.Count - 1].time;
		}
		return beats;
	}
}
