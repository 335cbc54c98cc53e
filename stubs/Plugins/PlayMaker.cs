// Stand-in for PlayMaker (HutongGames.PlayMaker): the state-action base class, the FSM variables and
// the editor attributes that the game's SM*.cs actions use. There is no state machine here: a caller
// (a test, or the host) sets an action's variables and calls OnEnter as PlayMaker would on entering
// the state, then OnUpdate each frame until the action calls Finish.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		/// <summary>True once the action called Finish.</summary>
		public bool Finished { get; private set; }

		public virtual void Reset()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public void Finish()
		{
			Finished = true;
		}

		public void LogError(string text)
		{
			Debug.LogError(GetType().Name + ": " + text);
		}
	}

	public class FsmString
	{
		public string Value;
	}

	public class FsmBool
	{
		public bool Value;
	}

	public enum UIHint
	{
		None,
		Variable
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TitleAttribute : Attribute
	{
		public readonly string Text;
		public TitleAttribute(string text) { Text = text; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public readonly string Category;
		public ActionCategoryAttribute(string category) { Category = category; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string Text;
		public TooltipAttribute(string text) { Text = text; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public readonly UIHint Hint;
		public UIHintAttribute(UIHint hint) { Hint = hint; }
	}
}
