// The stand-in's own frame loop (not an engine name): host/ and the tests drive frames only through
// it. Each frame: Time advances by a fixed step; Start on behaviours that have not started; Update;
// coroutines waiting for the next frame or a due WaitForSeconds; LateUpdate; OnGUI; coroutines
// waiting for WaitForEndOfFrame; then the Destroy calls that are due. What a game method throws is
// logged and the loop goes on, as in the engine.
using System;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static bool inFrame;

		/// <summary>Set by Application.Quit (the process is not ended); cleared by EndRun.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Runs that many frames.</summary>
		public static void RunFrames(int count)
		{
			if (inFrame)
				throw new InvalidOperationException("EngineLoop.RunFrames called from inside a frame");
			for (int i = 0; i < count; i++)
			{
				inFrame = true;
				try
				{
					RunFrame();
				}
				finally
				{
					inFrame = false;
				}
			}
		}

		private static void RunFrame()
		{
			Time.Advance();
			EngineScene.RunStarts();
			EngineScene.RunPhase(EngineScene.Phase.Update);
			EngineCoroutines.ResumeAfterUpdate();
			EngineScene.RunPhase(EngineScene.Phase.LateUpdate);
			EngineScene.RunPhase(EngineScene.Phase.OnGUI);
			EngineCoroutines.ResumeEndOfFrame();
			EngineScene.ProcessDestroys();
			EngineScene.Compact();
			EngineCoroutines.Compact();
		}

		/// <summary>
		/// Ends a run so the next one boots fresh: destroys every object (kept ones and prefab
		/// placeholders too, with OnDisable/OnDestroy), drops pending coroutines, Destroy calls and
		/// key presses, and resets Time, Application.loadedLevelName/targetFrameRate and the
		/// Resources cache.
		/// </summary>
		public static void EndRun()
		{
			if (inFrame)
				throw new InvalidOperationException("EngineLoop.EndRun called from inside a frame");
			EngineScene.DestroyAll();
			EngineCoroutines.Clear();
			Resources.ClearCache();
			Time.Reset();
			Application.Reset();
			Input.Reset();
			QualitySettings.Reset();
			QuitRequested = false;
		}

		/// <summary>Sends OnApplicationPause(paused) to every running behaviour, as the engine does when the app is paused or resumed.</summary>
		public static void SendApplicationPause(bool paused)
		{
			EngineScene.SendToAll("OnApplicationPause", paused);
		}

		/// <summary>Sends OnApplicationFocus(focused) to every running behaviour.</summary>
		public static void SendApplicationFocus(bool focused)
		{
			EngineScene.SendToAll("OnApplicationFocus", focused);
		}

		/// <summary>
		/// A GameObject outside the scene, as a prefab is: finds don't see it, its scripts get no
		/// Awake or Update, and Instantiate makes an active scene copy of it.
		/// </summary>
		public static GameObject CreatePrefab(string name)
		{
			return GameObject.CreateOutsideScene(name);
		}
	}
}
