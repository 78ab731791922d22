using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host as a new process would: a fresh data folder, the game's static state as at
/// start, the console captured.
/// </summary>
public class Harness : IDisposable
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	public Harness()
	{
		Directory.CreateDirectory(data);
		Console.SetOut(output);
		fresh();
	}

	/// <summary>
	/// The engine and the game's static state as a new process has them.
	/// </summary>
	void fresh()
	{
		EngineHost.reset();
		UnityEngine.Advertisements.Advertisement.testReset();
		UnityEngine.Purchasing.IAPStore.testReset();
		EngineHost.dataPath = data;
		GameManager.currentChapterInfo = null;
		GameManager.currentChapterClear = false;
		GameManager.currentChapterFirstClear = false;
		GameManager.currentSaveId = null;
		GameManager.modeHard = false;
		GameManager.currentLightInfo = null;
		GameManager.chapterList = null;
		GameManager.lightInfoList = null;
		GameManager.umbrellaId = null;
		GameManager.continueRewardCnt = 0;
		GameManager.continueFlg = false;
		GameManager.battleFlg = false;
		GameManager.userSendFlg = true;
	}

	/// <summary>
	/// The host's start; PlayerPrefs set before it count as the saved values it finds.
	/// </summary>
	public void start(int width = 1136, int height = 640)
	{
		Program.start(data, 0, width, height);
	}

	/// <summary>
	/// Quits as the host does and starts again on the same data folder.
	/// </summary>
	public void restart()
	{
		Program.quit();
		fresh();
		start();
	}

	/// <summary>
	/// Runs the commands as typed lines and returns what they printed.
	/// </summary>
	public string run(params string[] lines)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string line in lines) Program.command(line);
		return output.ToString().Substring(from);
	}

	/// <summary>
	/// Everything printed since the start.
	/// </summary>
	public string log => output.ToString();

	public T find<T>() where T : Component
	{
		foreach (GameObject go in EngineHost.sceneObjects())
		{
			T c = go.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		EngineHost.reset();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
