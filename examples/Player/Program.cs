// The host: loads GameTopScene, runs frames on the engine stand-in's clock and reads commands on
// standard input, one a line: wait SECONDS | call Type.Method [args] | gesture KIND | action SMType [name=value ...] |
// press LABEL | focus | texts | scene
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.RegisterAll();
		Engine.LoadSceneNow("GameTopScene");
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { Console.WriteLine(Run(line)); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		return 0;
	}

	/// <summary>The store's purchase-complete handlers: no button reaches them, only a completed (paid) purchase.</summary>
	static readonly string[] PurchaseCompletions = { "ShopController.BuyThreeTimes", "GamplingController.BuyThreeTimes", "ShopPanelController.BoutghtPoints" };

	public static string Run(string line)
	{
		// Words split on spaces; a quoted part ("...") keeps its spaces, as an object's name may hold them.
		var parts = System.Text.RegularExpressions.Regex.Matches(line, "(?:\"[^\"]*\"|\\S)+").Select(m => m.Value.Replace("\"", "")).ToArray();
		switch (parts[0])
		{
			case "wait":
				Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
				return "time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture);
			case "call":
				if (PurchaseCompletions.Contains(System.Text.RegularExpressions.Regex.Replace(parts[1], "#[^.]*", ""))) return "refused: a purchase completes only when the store pays, and the billing stand-in never does";
				return Call(parts[1], parts.Skip(2).ToArray());
			case "gesture":
				var easyTouch = Engine.FindType("EasyTouch");
				easyTouch.GetMethod("RaiseByName").Invoke(null, new object[] { string.Join(" ", parts.Skip(1)) });
				return "gesture " + parts[1];
			case "action":
				return Act(parts[1], parts.Skip(2).ToArray());
			case "press":
				return Press(string.Join(" ", parts.Skip(1)));
			case "focus":
				Engine.RaiseFocus(false);
				Engine.RaiseFocus(true);
				return "focus";
			case "texts":
				return Texts();
			case "scene":
				return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		}
		return "unknown command";
	}

	/// <summary>
	/// What a button wired in the scene does: a public method of the first active component of that type, or of the
	/// one on the object of that name with Type#objectName.Method.
	/// </summary>
	public static string Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		var typeName = target.Substring(0, dot).Split('#');
		var type = Engine.FindType(typeName[0]) ?? throw new Exception("no type " + typeName[0]);
		var name = target.Substring(dot + 1);
		var comp = Engine.ActiveComponents<Component>().FirstOrDefault(c => type.IsInstanceOfType(c) && (typeName.Length == 1 || c.name == typeName[1]))
			?? throw new Exception("no active " + target.Substring(0, dot));
		// A button that is not interactable takes no press.
		if (comp.GetComponents<UnityEngine.UI.Selectable>().Any(s => !s.interactable)) return "refused: " + target.Substring(0, dot) + " is not interactable";
		MethodInfo m = null;
		for (var t = comp.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
		if (m == null) throw new Exception("no public method " + target + " with " + args.Length + " arguments");
		var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		var result = m.Invoke(comp, values);
		if (result is System.Collections.IEnumerator e && comp is MonoBehaviour mb) mb.StartCoroutine(e);
		return "called " + target;
	}

	/// <summary>
	/// PlayMaker's part: creates the action, sets its Fsm variables from name=value pairs, enters it, and gives what it
	/// stored in storeResult when it has that variable.
	/// </summary>
	public static string Act(string typeName, string[] args)
	{
		var type = Engine.FindType(typeName);
		if (type == null || !typeof(FsmStateAction).IsAssignableFrom(type)) throw new Exception("no action " + typeName);
		var action = (FsmStateAction)Activator.CreateInstance(type);
		foreach (var pair in args.Select(a => a.Split('=', 2)))
		{
			var f = type.GetField(pair[0]) ?? throw new Exception("no variable " + pair[0]);
			f.SetValue(action, f.FieldType == typeof(FsmBool) ? new FsmBool { Value = bool.Parse(pair[1]) } : (object)new FsmString { Value = pair[1] });
		}
		Enter(action);
		return typeName + " finished" + (type.GetField("storeResult") == null ? "" : ": storeResult " + (Result(action) ?? "null"));
	}

	/// <summary>
	/// Enters the action as PlayMaker enters its state: the variables left unset are empty (as a saved FSM holds them),
	/// OnEnter, then a frame and OnUpdate by turns until it calls Finish, and the frame after.
	/// </summary>
	public static T Enter<T>(T action) where T : FsmStateAction
	{
		foreach (var f in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.GetValue(action) == null) f.SetValue(action, Activator.CreateInstance(f.FieldType));
		action.OnEnter();
		Engine.Frame();
		while (!action.Finished)
		{
			action.OnUpdate();
			Engine.Frame();
		}
		return action;
	}

	/// <summary>The value in the action's storeResult variable.</summary>
	public static string Result(FsmStateAction action)
	{
		var store = action.GetType().GetField("storeResult").GetValue(action);
		return store is FsmBool b ? b.Value.ToString() : ((FsmString)store).Value;
	}

	/// <summary>A click on the IMGUI button of that label: GUI.Button answers true for it in the next frame's OnGUI.</summary>
	static string Press(string label)
	{
		GUI.Pressed = label;
		Engine.Frame();
		bool missed = GUI.Pressed != null;
		GUI.Pressed = null;
		return missed ? "no button " + label : "pressed " + label;
	}

	static object Convert(string s, Type t)
	{
		if (t.IsEnum) return Enum.Parse(t, s);
		if (typeof(Component).IsAssignableFrom(t))
			return Engine.ActiveComponents<Component>().FirstOrDefault(c => t.IsInstanceOfType(c) && (c.name == s || s == "first"));
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>Every active Text with its object's path.</summary>
	public static string Texts()
	{
		var textType = Engine.FindType("UnityEngine.UI.Text");
		var prop = textType.GetProperty("text");
		var lines = Engine.ActiveComponents<Component>().Where(c => textType.IsInstanceOfType(c))
			.Select(c => Engine.PathOf(c.gameObject) + ": " + prop.GetValue(c))
			.Where(l => !l.EndsWith(": "));
		return string.Join("\n", lines);
	}
}
