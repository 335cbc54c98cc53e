// Stand-in for Unity's immediate-mode GUI (GUI): nothing is drawn; a button is pressed by its label (the host
// sets Pressed) and answers true once, in the next OnGUI pass.
namespace UnityEngine
{
	public static partial class GUI
	{
		/// <summary>The label of the button clicked for the next OnGUI pass; null once a button took the click.</summary>
		public static string Pressed;

		public static bool Button(Rect position, string text)
		{
			if (text != Pressed) return false;
			Pressed = null;
			return true;
		}
	}
}
