using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Sets the scene manager to the active scene configuration.
/// </summary>
[Title("Initialize Scene Manager")]
[ActionCategory("Scene Manager")]
[Tooltip("Initializes Scene Manager")]
public class SMInitializeSceneManager : FsmStateAction
{
	/// <summary>
	/// The scene manager instance this FSM is using.
	/// </summary>
	public static SMSceneManager sceneManager;

	/// <summary>
	/// Folder below 'Resources' which holds your Scene Manager configurations.
	/// </summary>
	[RequiredField]
	[Tooltip("Folder below 'Resources' which holds your Scene Manager configurations.")]
	public FsmString configurationFolder;

	/// <summary>
	/// The name of the active scene configuration will be put into this variable.
	/// </summary>
	[Tooltip("The name of the active scene configuration will be put into this variable.")]
	[UIHint(UIHint.Variable)]
	public FsmString storeResult;

	/// <summary>
	/// Path to the prefab that holds the default transition.
	/// </summary>
	[Tooltip("Path to the prefab that holds the default transition.")]
	public FsmString defaultTransition;

	/// <summary>
	/// Optional ID under which the progress is saved. If not given the progress is saved under the name of the loaded scene configuration.
	/// </summary>
	[Tooltip("Optional ID under which the progress is saved. If not given the progress is saved under the name of the loaded scene configuration.")]
	public FsmString progressID;

	public override void Reset()
	{
		this.storeResult = null;
		this.configurationFolder = null;
		this.defaultTransition = null;
		this.progressID = null;
	}

	public override void OnEnter()
	{
		// The manager is built once and kept in a static, so later entries and other FSMs reuse
		// it, and changed inputs here are ignored after the first success.
		if (sceneManager == null)
		{
			var config = SMSceneConfigurationLoader.LoadActiveConfiguration(this.configurationFolder.Value);
			if (config == null)
			{
				if (this.storeResult != null)
					this.storeResult.Value = string.Empty;

				Debug.LogWarning("No active scene configuration found!");
				base.Finish();
				return;
			}

			sceneManager = new SMSceneManager(config);
			
			// An empty or null progress ID falls back to the configuration name, so two
			// configurations with no ID never share saved progress.
			var progressId = string.IsNullOrEmpty(this.progressID.Value) ? sceneManager.ConfigurationName : this.progressID.Value;
			sceneManager.LevelProgress = new SMLevelProgress(progressId);

			// An empty transition keeps whatever default the manager was built with.
			if (!string.IsNullOrEmpty(this.defaultTransition.Value))
			{
				sceneManager.TransitionPrefab = this.defaultTransition.Value;
			}
		}
		// Runs on every entry, including when the manager already existed.
		if (this.storeResult != null)
			this.storeResult.Value = sceneManager.ConfigurationName;
		base.Finish();
	}
}
