using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh scene from the example host, with empty prefs, and keeps the log.
/// </summary>
public abstract class SceneTest : IDisposable {
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter Previous = Console.Out;

	protected SceneTest(){
		Console.SetOut(Log);
		PlayerPrefs.DeleteAll();
		Input.Held = false;
		Billing.BillingService.Pays = false;
		BmData.AddDelay = BmData.AddDelay_menu = BmData.AddDelay_ls = 0;
		BmData.showads = "yes";
		Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DATA", null);
	}

	protected static UIManager UI { get { return UIManager.mee; } }
	protected static PlayerMovement Controller { get { return UIManager.mee.Controller; } }

	protected static void Click(string Name){ Assert.True(Host.Click(Name), "no active button " + Name); }

	/// <summary>Starts a run from the main menu and waits out the countdown.</summary>
	protected static void StartRun(){
		Host.Start();
		Click("Play");
		Host.Wait(UI.CountDownTimer);
		Assert.True(Controller.IsRunning);
	}

	public void Dispose(){ Console.SetOut(Previous); }
}
