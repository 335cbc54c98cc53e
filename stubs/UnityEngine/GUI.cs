// Stand-in for Unity's immediate-mode GUI (GUI): nothing is drawn, so no button is ever pressed.
namespace UnityEngine
{
	public static partial class GUI
	{
		public static bool Button(Rect position, string text) => false;
	}
}
