// Stand-in for Unity's engine (UnityEngine): immediate-mode GUI; a button is "clicked" when the host presses its label (Host.PressButton).
using System;

namespace UnityEngine
{
	public sealed class GUISkin : Object
	{
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		/// <summary>True during the OnGUI of the frame after Host.PressButton(text).</summary>
		public static bool Button(Rect position, string text) { return Engine.s_FrameButtons.Contains(text); }

		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return Engine.s_FrameButtons.Contains(text); }

		public static void Label(string text, params GUILayoutOption[] options) { }
	}
}
