// The options menu prefab, made in code as the prefab file would hold it and registered as the resource
// "Canvas-OptionsMenu" (OptionsMenuManager instantiates it after the first scene load and keeps it across scenes).
// Controls, by path under the instance "Canvas-OptionsMenu(Clone)/Panel": Graphics/{Resolution, FullScreen, Windowed,
// VSync, Shadows, Textures, Language}, Sound/{MasterVolume, AmbienceVolume, MusicVolume, SFXVolume},
// Game/{PanSpeed, AnimSpeed, AttentiveCamera, EdgeScrolling, PlayerName}, CloseButton.
using System;
using System.Collections.Generic;
using Strategy.UI.Options;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example {
	static class OptionsCanvas {
		internal static void Register() {
			GameObject root = Prefab("Canvas-OptionsMenu");
			root.AddComponent<RectTransform>();
			Add<OptionsMenuManager>(root);
			Add<DefineMe.UIScale>(root);
			Transform panel = UI("Panel", root.transform).transform;
			Add<Image>(panel.gameObject);
			Text(panel, "Title", "Options");

			Transform gfx = UI("Graphics", panel).transform;
			Add<ResolutionPrefDropdown>(Dropdown(gfx, "Resolution").gameObject);
			Choice<FullscreenPrefDropdown>(gfx, "FullScreen", "Windowed", "Full Screen", "Exclusive Full Screen");
			Add<WindowedToggle>(Toggle(gfx, "Windowed").gameObject);
			Choice<VSyncPrefDropdown>(gfx, "VSync", "Off", "Every V-Blank", "Every Second V-Blank");
			Choice<ShadowQualityPrefDropdown>(gfx, "Shadows", "High", "Low", "Off");
			Choice<TextureQualityPrefDropdown>(gfx, "Textures", "Full", "Half", "Quarter", "Eighth");
			// The inspector list of languages; the dropdown holds their names until LanguagePrefDropdown.Start lists them
			var lang = Choice<LanguagePrefDropdown>(gfx, "Language", "English", "German");
			Set(lang, "languages", new[] { new Language { name = "English", code = "en" }, new Language { name = "German", code = "de" } });

			Transform sound = UI("Sound", panel).transform;
			Add<SoundOptionsManager>(sound.gameObject);
			Type bus = typeof(VolumeSlider).GetNestedType("Type", System.Reflection.BindingFlags.NonPublic);
			foreach (string b in new[] { "Master", "Ambience", "Music", "SFX" }) {
				Slider s = Slider(sound, b + "Volume", 0, 100);
				s.wholeNumbers = true;
				VolumeSlider v = Add<VolumeSlider>(s.gameObject);
				Set(v, "type", Enum.Parse(bus, b));
				Set(v, "valueNums", new[] { Text(s.transform, "Value") });
			}

			Transform game = UI("Game", panel).transform;
			Multiplier<CameraPanSpeed>(game, "PanSpeed");
			Multiplier<GlobalAnimSpeed>(game, "AnimSpeed");
			Add<AttentiveCamera>(Toggle(game, "AttentiveCamera").gameObject);
			Add<ScreenEdgeScrolling>(Toggle(game, "EdgeScrolling").gameObject);
			InputField name = Input(game, "PlayerName");
			Set(Add<PlayerName>(name.gameObject), "tick", Image(name.transform, "Tick"));

			Set(Add<OpenOptionsMenu>(Button(panel, "CloseButton", null, "Close").gameObject), "closeInstead", true);
		}

		/// <summary>A dropdown with its options as set in the inspector, and its pref script.</summary>
		static T Choice<T>(Transform parent, string name, params string[] options) where T : PrefDropdown {
			Dropdown d = Dropdown(parent, name);
			d.AddOptions(new List<string>(options));
			return Add<T>(d.gameObject);
		}

		/// <summary>A multiplier slider: 1 to 30 in whole steps (0.1x to 3x), with its value text.</summary>
		static void Multiplier<T>(Transform parent, string name) where T : PrefSlider {
			Slider s = Slider(parent, name, 1, 30, 10);
			s.wholeNumbers = true;
			Set(Add<T>(s.gameObject), "valueText", Text(s.transform, "Value"));
		}
	}
}
