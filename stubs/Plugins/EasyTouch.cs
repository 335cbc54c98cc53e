// Stands in for the EasyTouch touch-input asset (namespace HedgehogTeam.EasyTouch): EasyTouch
// with its singleton and longTapTime, Gesture, and the EvtType / SwipeDirection enums the scripts
// read. There is no touch screen, so the host (its `gesture KIND` command) or a test raises
// gestures here. A raised gesture goes where the scene's EasyTouch trigger sends it: to the method
// named by EasyTouch.receiverMethod (the gameplay scene wires every event to
// IOModel.OnGestrue(Gesture)) on every active component that has it.
//
// RaiseByName(kind) maps a KIND word to the gestures a finger would produce, in this order; a finger
// is down for at least a frame, so "|" runs one frame of the engine's loop:
//   touchstart           On_TouchStart
//   touchup              On_TouchUp
//   tap                  On_TouchStart | On_TouchUp, On_SimpleTap
//   doubletap            On_TouchStart | On_TouchUp, On_DoubleTap
//   swipeleft|swiperight|swipeup|swipedown
//                        On_TouchStart | On_Swipe, On_SwipeEnd, On_TouchUp
//                        (swipe = Left/Right/Up/Down)
//   longtap [SECONDS]    On_TouchStart now; On_LongTapStart once longTapTime has passed on the
//                        clock; On_LongTapEnd then On_TouchUp when the hold (default 0.5 s) ends.
// Any other word is refused with a message. For a hold of exact length the host may also send
// touchstart, wait, touchup. A KIND may end with "at X Y": the finger is there (Input.mousePosition).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		public EasyTouch.EvtType type;
		public EasyTouch.SwipeDirection swipe;
	}

	public class EasyTouch : MonoBehaviour
	{
		public enum EvtType
		{
			None,
			On_TouchStart,
			On_TouchUp,
			On_SimpleTap,
			On_DoubleTap,
			On_LongTapStart,
			On_LongTapEnd,
			On_Swipe,
			On_SwipeEnd
		}

		public enum SwipeDirection
		{
			None,
			Left,
			Right,
			Up,
			Down
		}

		/// <summary>The method a raised gesture is delivered to (the scene trigger's receiver).</summary>
		public static string receiverMethod = "OnGestrue";

		public float longTapTime = 1f;

		static EasyTouch _instance;

		public static EasyTouch instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<EasyTouch>();
					if (_instance == null)
						_instance = new GameObject("EasyTouch").AddComponent<EasyTouch>();
				}
				return _instance;
			}
		}

		/// <summary>Delivers one gesture to every active receiver.</summary>
		public static void Raise(Gesture gesture)
		{
			Debug.Log("EasyTouch: " + gesture.type + (gesture.swipe != SwipeDirection.None ? " " + gesture.swipe : ""));
			foreach (MonoBehaviour mb in new List<MonoBehaviour>(Engine.ActiveComponents<MonoBehaviour>()))
			{
				if (mb == null || !mb.isActiveAndEnabled)
					continue;
				MethodInfo m = mb.GetType().GetMethod(receiverMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(Gesture) }, null);
				if (m != null)
					m.Invoke(mb, new object[] { gesture });
			}
		}

		static void Raise(EvtType type, SwipeDirection swipe = SwipeDirection.None)
		{
			Raise(new Gesture { type = type, swipe = swipe });
		}

		/// <summary>Raises the gestures of a KIND word (see the table at the top of this file).</summary>
		public static void RaiseByName(string kind)
		{
			string[] words = (kind ?? "").Trim().ToLowerInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string word = words.Length > 0 ? words[0] : "";
			int at = Array.IndexOf(words, "at");
			if (at >= 0 && at + 2 < words.Length && float.TryParse(words[at + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
				&& float.TryParse(words[at + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				Input.mousePosition = new Vector3(x, y, 0);
			switch (word)
			{
			case "touchstart":
				Raise(EvtType.On_TouchStart);
				break;
			case "touchup":
				Raise(EvtType.On_TouchUp);
				break;
			case "tap":
			case "doubletap":
				Raise(EvtType.On_TouchStart);
				Engine.Frame();
				Raise(EvtType.On_TouchUp);
				Raise(word == "tap" ? EvtType.On_SimpleTap : EvtType.On_DoubleTap);
				break;
			case "swipeleft":
			case "swiperight":
			case "swipeup":
			case "swipedown":
				SwipeDirection dir = word == "swipeleft" ? SwipeDirection.Left : word == "swiperight" ? SwipeDirection.Right : word == "swipeup" ? SwipeDirection.Up : SwipeDirection.Down;
				Raise(EvtType.On_TouchStart);
				Engine.Frame();
				Raise(EvtType.On_Swipe, dir);
				Raise(EvtType.On_SwipeEnd, dir);
				Raise(EvtType.On_TouchUp);
				break;
			case "longtap":
				float hold = 0.5f;
				if (words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out hold))
					hold = 0.5f;
				float startAt = Time.time;
				float longAt = startAt + instance.longTapTime;
				float endAt = startAt + Math.Max(hold, instance.longTapTime);
				// After an engine reset the finger held in the old world is gone with it.
				if (ticks.Renew())
					pending.Clear();
				AddPending(longAt, EvtType.On_LongTapStart);
				AddPending(endAt, EvtType.On_LongTapEnd);
				AddPending(endAt, EvtType.On_TouchUp);
				Raise(EvtType.On_TouchStart);
				break;
			default:
				Debug.Log("EasyTouch: unknown gesture '" + kind + "' (touchstart, touchup, tap, doubletap, swipeleft, swiperight, swipeup, swipedown, longtap [SECONDS])");
				break;
			}
		}

		// Gestures of a long tap still to come, by the clock time they are due, in order.
		static readonly List<KeyValuePair<float, EvtType>> pending = new List<KeyValuePair<float, EvtType>>();
		static readonly EngineTicks ticks = new EngineTicks(RaisePending);

		static void AddPending(float at, EvtType type)
		{
			int i = pending.FindIndex(p => p.Key > at);
			pending.Insert(i < 0 ? pending.Count : i, new KeyValuePair<float, EvtType>(at, type));
		}

		static void RaisePending()
		{
			while (pending.Count > 0 && pending[0].Key <= Time.time)
			{
				EvtType type = pending[0].Value;
				pending.RemoveAt(0);
				Raise(type);
			}
		}
	}
}
