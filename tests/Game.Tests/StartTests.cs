/*
 * Tests cover the splash scene's timed switch to the start scene, the mask camera's clear flags,
 * and the clipboard helper.
 */
using System.Linq;
using GamePlayer;
using UnityEngine;
using UnityEngine.Host;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void SplashLoadsTheStartSceneAfterItsFirstFrameAndADelay()
		{
			// Registers the scenes for the official channel before the splash is loaded.
			Scenes.Register("OFFICIAL");
			SceneManager.LoadScene(Scenes.Splash);
			// At 0.3 s the splash is still active. By 0.5 s the "Open" scene has replaced it and
			// the splash component is gone.
			Engine.RunSeconds(0.3f);
			Assert.Equal(Scenes.Splash, SceneManager.GetActiveScene().name);
			Engine.RunSeconds(0.2f);
			Assert.Equal("Open", SceneManager.GetActiveScene().name);
			Assert.Null(Object.FindObjectOfType<SplashScene>());
			Assert.Empty(Engine.Errors);
		}

		[Fact]
		public void MaskCameraClearsDepthThenNothing()
		{
			var go = new GameObject("MaskCamera");
			go.AddComponent<Camera>();
			var setting = go.AddComponent<ChangeMaskCameraSetting>();
			// One frame sets the camera to clear depth, and the explicit call then switches it to
			// clear nothing.
			Engine.RunFrame();
			Assert.Equal(CameraClearFlags.Depth, go.GetComponent<Camera>().clearFlags);
			setting.changeCameraSetting();
			Assert.Equal(CameraClearFlags.Nothing, go.GetComponent<Camera>().clearFlags);
		}

		[Fact]
		public void ClipboardRoundTripsThroughTheSystemCopyBuffer()
		{
			// The setter writes the system copy buffer, and the getter reads the same value back.
			ClipboardHelper.clipBoard = "INVITE42";
			Assert.Equal("INVITE42", ClipboardHelper.clipBoard);
			Assert.Equal("INVITE42", GUIUtility.systemCopyBuffer);
		}
	}
}
