// Rules of the first commit's code: campaign score, the option controls, the colour lookup and the account rank sums.
using System;
using System.Collections.Generic;
using FMODUnity;
using I2.Loc;
using SolriVia;
using Strategy;
using Strategy.UI.Campaign;
using Strategy.UI.Options;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class CampaignTests : EngineTest {
	/// <summary>
	/// A missing MissionPoints reads as -1, so any other value proves that something was stored.
	/// </summary>
	static int score => PlayerPrefs.GetInt("MissionPoints", -1);

	[Fact]
	public void CompletingTheCurrentMission_RaisesTheScoreAndUnlocksTheNext() {
		// The score equals the mission's level, which makes M3 current and leaves M4, one level
		// above, locked.
		PlayerPrefs.SetInt("MissionPoints", 3);
		var current = new Mission { level = 3, id = "M3" };
		var next = new Mission { level = 4, id = "M4" };
		Assert.True(current.missionCurrent);
		Assert.False(next.missionUnlocked);

		// Completing the mission whose level equals the score raises the score by one (3 to 4),
		// and that in turn makes level 4 unlocked and current.
		current.CompleteMission();

		Assert.Equal(4, score);
		Assert.True(current.missionCompleted);
		Assert.False(current.missionCurrent);
		Assert.True(next.missionUnlocked && next.missionCurrent);
	}

	[Fact]
	public void CompletingAnOlderMission_OnlyMarksIt() {
		PlayerPrefs.SetInt("MissionPoints", 4);
		var old = new Mission { level = 2, id = "M2" };
		// Level 2 is below the score of 4, so both calls only set the completed flag, and the
		// second changes nothing.
		old.CompleteMission();
		old.CompleteMission();
		Assert.Equal(4, score);
		Assert.True(old.missionCompleted);
	}

	[Fact]
	public void UncompleteMission_ClearsTheFlagButKeepsTheScore() {
		PlayerPrefs.SetInt("MissionPoints", 2);
		var m = new Mission { level = 2, id = "M2" };
		// Completion at score 2 raises it to 3, and uncompleting clears the flag while the 3
		// stays.
		m.CompleteMission();
		m.UncompleteMission();
		Assert.False(m.missionCompleted);
		Assert.Equal(3, score);
	}

	[Fact]
	public void ResetButton_SetsTheScoreAndReloadsTheCampaignMap() {
		PlayerPrefs.SetInt("MissionPoints", 7);
		int loads = 0;
		// The registered callback counts how many times CampaignMap is loaded.
		SceneManager.Register("CampaignMap", () => loads++);
		Resources.Register("Canvas-OptionsMenu", GameObject.CreatePrefab("Canvas-OptionsMenu")); // made at the first load
		GameObject g = Inactive("Reset", typeof(Button), typeof(ResetMissionPoints));
		// num is the score the button writes. Starting from 7 shows that the stored value is
		// replaced outright, not counted down.
		Set(g.GetComponent<ResetMissionPoints>(), "num", 1);
		g.SetActive(true);
		// A click with no pointer data is enough: the score is set and CampaignMap is loaded once.
		g.GetComponent<Button>().OnPointerClick(null);
		Assert.Equal(1, score);
		Assert.Equal((1, "CampaignMap"), (loads, SceneManager.GetActiveScene().name));
	}

	[Fact]
	public void MissionMarker_ShowsOnlyForAnUnlockedUnfinishedMission() {
		PlayerPrefs.SetInt("MissionPoints", 2);
		// Storing 1 under the mission id followed by "_COMPLETE" marks the mission "Done" as
		// finished, because that pin hides even though its level is open.
		PlayerPrefs.SetInt("Done_COMPLETE", 1);
		bool Shown(int level, string id) {
			// Each call builds a fresh pin and marker. The marker starts inactive so its pin is
			// set before it enables, and activeSelf afterwards shows whether it switched itself
			// off.
			MissionPin pin = Inactive("Pin", typeof(MissionPin)).GetComponent<MissionPin>();
			pin.mission = new Mission { level = level, id = id };
			GameObject marker = Inactive("Marker", typeof(EnableAtMissionPoints));
			Set(marker.GetComponent<EnableAtMissionPoints>(), "pin", pin);
			marker.SetActive(true);
			return marker.activeSelf;
		}
		// At a score of 2, level 1 is open and shown, level 3 is above the score and hidden, and a
		// completed level 1 is hidden.
		Assert.True(Shown(1, "Open"));
		Assert.False(Shown(3, "Locked"));
		Assert.False(Shown(1, "Done"));
	}
}

[Collection("engine")]
public class OptionTests : EngineTest {
	/// <summary>
	/// The option component is added last and the object stays inactive, so a test can set fields,
	/// options and stored values before enable reads them.
	/// </summary>
	static GameObject Control<T>(params Type[] ui) where T : Component {
		var types = new List<Type>(ui) { typeof(T) };
		return Inactive(typeof(T).Name, types.ToArray());
	}

	static Dropdown Options(GameObject g, int count) {
		var d = g.GetComponent<Dropdown>();
		// The dropdown holds as many options as the indices a test uses, because a stored or
		// chosen index needs an entry.
		for (int i = 0; i < count; i++) d.options.Add(new Dropdown.OptionData("Option " + i));
		return d;
	}

	[Fact]
	public void PrefToggle_ShowsTheStoredValueAndStoresChanges() {
		GameObject g = Control<AttentiveCamera>(typeof(Toggle));
		Toggle t = g.GetComponent<Toggle>();
		// The toggle is switched off first, so its being on after enable shows that the default
		// was applied.
		t.isOn = false;
		g.SetActive(true);
		Assert.True(t.isOn); // nothing stored yet: the default, on

		// A change made on the control is written back, both to the stored int (0) and to the
		// static value.
		t.isOn = false;
		Assert.Equal(0, PlayerPrefs.GetInt("AttentiveCamera", -1));
		Assert.False(AttentiveCamera.value);
	}

	[Fact]
	public void PrefSlider_ShowsTenTimesTheStoredMultiplierAndStoresChanges() {
		// A stored 1.5 shows as slider value 15 and the label "1.5x". Unity's Slider clamps to
		// maxValue, which defaults to 1, so a maximum of 30 lets 15 fit.
		PlayerPrefs.SetFloat("PanSpeed", 1.5f);
		GameObject g = Control<CameraPanSpeed>(typeof(Slider));
		Text label = Make<Text>("Value");
		Set(g.GetComponent<CameraPanSpeed>(), "valueText", label);
		Slider s = g.GetComponent<Slider>();
		s.maxValue = 30;
		g.SetActive(true);
		Assert.Equal((15f, "1.5x"), (s.value, label.text));

		// Moving the slider to 5 stores 5 / 10 = 0.5 and updates the label.
		s.value = 5;
		Assert.Equal((0.5f, "0.5x"), (CameraPanSpeed.value, label.text));
	}

	[Fact]
	public void PrefDropdown_AppliesTheStoredIndexOnEnableAndStoresChoices() {
		// vSyncCount starts at 0, so reading 1 after enable proves that the default index was
		// applied, not only shown.
		QualitySettings.vSyncCount = 0;
		GameObject g = Control<VSyncPrefDropdown>(typeof(Dropdown));
		Dropdown d = Options(g, 3);
		g.SetActive(true);
		Assert.Equal((1, 1), (d.value, QualitySettings.vSyncCount)); // nothing stored: the default, 1

		// The chosen index is stored as VSync and used directly as vSyncCount.
		d.value = 2;
		Assert.Equal((2, 2), (PlayerPrefs.GetInt("VSync", -1), QualitySettings.vSyncCount));
	}

	[Fact]
	public void PrefDropdown_WithoutSetOnAwake_ShowsTheStoredIndexUnapplied() {
		PlayerPrefs.SetInt("TextureQuality", 2);
		QualitySettings.masterTextureLimit = 0;
		GameObject g = Control<TextureQualityPrefDropdown>(typeof(Dropdown));
		Dropdown d = Options(g, 4);
		// With setOnAwake off, enable shows the stored index 2 but leaves masterTextureLimit at 0.
		// A later choice of 1 is stored and applied.
		Set(g.GetComponent<TextureQualityPrefDropdown>(), "setOnAwake", false);
		g.SetActive(true);
		Assert.Equal((2, 0), (d.value, QualitySettings.masterTextureLimit));

		d.value = 1;
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("TextureQuality", -1), QualitySettings.masterTextureLimit));
	}

	[Fact]
	public void ShadowDropdown_MapsTheIndexToShadowSettings() {
		GameObject g = Control<ShadowQualityPrefDropdown>(typeof(Dropdown));
		Dropdown d = Options(g, 3);
		// The stored index 1 is applied on enable. Index 0 gives all shadows at high resolution, 1
		// hard shadows only at low, and 2 none at low.
		PlayerPrefs.SetInt("ShadowQuality", 1);
		g.SetActive(true);
		Assert.Equal((ShadowQuality.HardOnly, ShadowResolution.Low), (QualitySettings.shadows, QualitySettings.shadowResolution));
		d.value = 2;
		Assert.Equal((ShadowQuality.Disable, ShadowResolution.Low), (QualitySettings.shadows, QualitySettings.shadowResolution));
		d.value = 0;
		Assert.Equal((ShadowQuality.All, ShadowResolution.High), (QualitySettings.shadows, QualitySettings.shadowResolution));
	}

	[Fact]
	public void FullscreenDropdown_IsWindowedOnlyForIndexZeroOrAnUnknownIndex() {
		Screen.fullScreen = true;
		// 5 lies outside the three options, and enabling with it switches to windowed just as
		// index 0 does. Indices 1 and 2 are full screen.
		PlayerPrefs.SetInt("Fullscreen", 5);
		GameObject g = Control<FullscreenPrefDropdown>(typeof(Dropdown));
		Dropdown d = Options(g, 3);
		g.SetActive(true);
		Assert.False(Screen.fullScreen);
		d.value = 1;
		Assert.True(Screen.fullScreen);
		d.value = 0;
		Assert.False(Screen.fullScreen);
		d.value = 2;
		Assert.True(Screen.fullScreen);
	}

	[Theory]
	[InlineData(1920, 1080)] // not listed at the current refresh rate
	[InlineData(1600, 900)] // after a size listed at two rates
	public void ResolutionDropdown_ListsTheSizesAndSetsTheChosenOneKeepingTheMode(int width, int height) {
		// Going by the cases' own notes, the host lists one size at two refresh rates, so the list
		// has one entry fewer than Screen.resolutions. With nothing stored, the current size is
		// the one selected.
		Screen.SetResolution(width, height, false);
		GameObject g = Control<ResolutionPrefDropdown>(typeof(Dropdown));
		g.SetActive(true);
		Dropdown d = g.GetComponent<Dropdown>();
		Assert.Equal(Screen.resolutions.Length - 1, d.options.Count);
		Assert.Equal($"{width}x{height}", d.options[d.value].text); // nothing stored: the current size
		Assert.Equal((width, height), (Screen.width, Screen.height));

		// Index 0 is 1280x720 in the host list. It is set in the current windowed mode, and the
		// index is stored.
		d.value = 0;
		Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal(0, PlayerPrefs.GetInt("Resolution", -1));
	}

	[Fact]
	public void LanguageDropdown_ListsTheEnabledLanguagesAndSetsTheChosenCode() {
		GameObject g = Control<LanguagePrefDropdown>(typeof(Dropdown));
		Dropdown d = Options(g, 3);
		// Deutsch is disabled, so the three placeholder options are replaced by the two enabled
		// names. An index then counts within that filtered list.
		Set(g.GetComponent<LanguagePrefDropdown>(), "languages", new[] {
			new Language { name = "English", code = "en" },
			new Language { name = "Deutsch", code = "de", enabled = false },
			new Language { name = "Français", code = "fr" },
		});
		d.options[0].text = "English";
		g.SetActive(true);
		// The options are checked only after a frame has run.
		Host.Frame();
		Assert.Equal(new[] { "English", "Français" }, d.options.ConvertAll(o => o.text));

		// Index 1 is the second enabled language, fr rather than the disabled de. The index is
		// stored as Language.
		d.value = 1;
		Assert.Equal("fr", LocalizationManager.CurrentLanguageCode);
		Assert.Equal(1, PlayerPrefs.GetInt("Language", -1));
	}

	[Fact]
	public void VolumeSlider_AppliesTheStoredVolumeToItsBusAndStoresChanges() {
		// The bus is set to 0.01 first, so reading 0.5 proves that the stored value under the type
		// key "Music" reached bus:/Master/Music.
		PlayerPrefs.SetFloat("Music", 0.5f);
		RuntimeManager.GetBus("bus:/Master/Music").setVolume(0.01f);
		GameObject g = Control<VolumeSlider>(typeof(Slider));
		Text label = Make<Text>("Percent");
		Set(g.GetComponent<VolumeSlider>(), "type", "Music");
		Set(g.GetComponent<VolumeSlider>(), "valueNums", new[] { label });
		g.SetActive(true);
		Slider s = g.GetComponent<Slider>();
		RuntimeManager.GetBus("bus:/Master/Music").getVolume(out float v);
		Assert.Equal((0.5f, 0.5f, "50%"), (s.normalizedValue, v, label.text));

		// The new value is stored, applied to the bus and shown as a whole percentage.
		s.value = 0.25f;
		RuntimeManager.GetBus("bus:/Master/Music").getVolume(out v);
		Assert.Equal((0.25f, 0.25f, "25%"), (PlayerPrefs.GetFloat("Music", -1), v, label.text));
	}

	[Fact]
	public void SavedVolumes_AreAppliedAtStartup() {
		PlayerPrefs.SetFloat("SFX", 0.3f);
		foreach (string bus in new[] { "bus:/Master", "bus:/Master/SFX", "bus:/Master/Ambience" }) RuntimeManager.GetBus(bus).setVolume(0.01f);
		// InitFromPlayerPrefs is private and static, so it is invoked by reflection with no
		// instance. Only SFX has a stored value.
		typeof(VolumeSlider).GetMethod("InitFromPlayerPrefs", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
		float Volume(string bus) { RuntimeManager.GetBus(bus).getVolume(out float v); return v; }
		// Master defaults to 0.75, the others to 1.
		Assert.Equal((0.75f, 0.3f, 1f), (Volume("bus:/Master"), Volume("bus:/Master/SFX"), Volume("bus:/Master/Ambience")));
	}

	[Fact]
	public void WindowedToggle_FollowsAndSetsFullScreen() {
		Screen.fullScreen = true;
		// The toggle starts off while the screen is full screen. After a frame it is on, and
		// turning it off switches the screen to windowed.
		Toggle t = Make<Toggle>("Windowed");
		t.isOn = false;
		t.gameObject.AddComponent<WindowedToggle>();
		Host.Frame();
		Assert.True(t.isOn);
		t.isOn = false;
		Assert.False(Screen.fullScreen);
	}

	[Fact]
	public void PlayerName_ShowsTheStoredNameAndStoresAnEditedOne() {
		PlayerPrefs.SetString("PlayerName", "Ann");
		GameObject g = Control<PlayerName>(typeof(InputField));
		Set(g.GetComponent<PlayerName>(), "tick", Make<Image>("Tick"));
		g.SetActive(true);
		InputField f = g.GetComponent<InputField>();
		Assert.Equal("Ann", f.text);

		// The text is edited between activation and deactivation, so it is saved when editing
		// ends. The stored name keeps the space, while sanitizedName replaces it with a plus.
		f.ActivateInputField();
		f.text = "Bo b";
		f.DeactivateInputField();
		Assert.Equal(("Bo b", "Bo+b"), (PlayerPrefs.GetString("PlayerName"), PlayerName.sanitizedName));
	}

	[Fact]
	public void HoldingDelete_DropsTheStoredValuesAsControlsOpen() {
		PlayerPrefs.SetInt("EdgePanning", 0);
		PlayerPrefs.SetFloat("AnimSpeed", 2f);
		PlayerPrefs.SetInt("VSync", 0);
		PlayerPrefs.SetFloat("Master", 0.2f);
		PlayerPrefs.SetString("PlayerName", "Ann");
		// Delete is held through a frame before any control opens, so every control then falls
		// back to its default and the stored keys read as missing.
		Input.SetKey(KeyCode.Delete, true);
		Host.Frame();

		GameObject toggle = Control<ScreenEdgeScrolling>(typeof(Toggle));
		GameObject slider = Control<GlobalAnimSpeed>(typeof(Slider));
		Set(slider.GetComponent<GlobalAnimSpeed>(), "valueText", Make<Text>("Value"));
		slider.GetComponent<Slider>().maxValue = 30;
		GameObject dropdown = Control<VSyncPrefDropdown>(typeof(Dropdown));
		Options(dropdown, 3);
		GameObject volume = Control<VolumeSlider>(typeof(Slider));
		Set(volume.GetComponent<VolumeSlider>(), "valueNums", new Text[0]);
		GameObject name = Control<PlayerName>(typeof(InputField));
		Set(name.GetComponent<PlayerName>(), "tick", Make<Image>("Tick"));
		foreach (GameObject g in new[] { toggle, slider, dropdown, volume, name }) g.SetActive(true);

		Assert.True(toggle.GetComponent<Toggle>().isOn);
		// 10 is the default multiplier of 1 times 10, 0.75 is the default master volume, and the
		// name falls back to the account's user name.
		Assert.Equal(10f, slider.GetComponent<Slider>().value);
		Assert.Equal(1, dropdown.GetComponent<Dropdown>().value);
		Assert.Equal(0.75f, volume.GetComponent<Slider>().normalizedValue);
		Assert.Equal(Environment.UserName, name.GetComponent<InputField>().text);
		Assert.Equal((-1, -1f, "none"), (PlayerPrefs.GetInt("EdgePanning", -1), PlayerPrefs.GetFloat("AnimSpeed", -1), PlayerPrefs.GetString("PlayerName", "none")));
	}
}

[Collection("engine")]
public class ColourTests : EngineTest {
	/// <summary>
	/// Each entry's integer gives it a distinct colour, with red n/20 and blue 1 − n/20; entry 2,
	/// for example, is (0.1, 0.5, 0.9, 1). Values stay in range while entries are below 20.
	/// </summary>
	static Color Shade(ColourList c) => new Color((int)c / 20f, 0.5f, 1 - (int)c / 20f, 1);

	/// <summary>A palette giving each entry its own shade, registered as the "ColorList" asset.</summary>
	static GlobalColorList Palette() {
		var list = ScriptableObject.CreateInstance<GlobalColorList>();
		// Every enum member is set by its own name, so GlobalColorList has a field of the same
		// name for each one.
		foreach (ColourList c in Enum.GetValues<ColourList>()) Set(list, c.ToString(), Shade(c));
		Resources.Register("ColorList", list);
		return list;
	}

	[Fact]
	public void EachEntry_PicksItsPaletteColour_AndAnUnknownNumberWhite() {
		Palette();
		GlobalColorEnum e = Make<GlobalColorEnum>("Label");
		foreach (ColourList c in Enum.GetValues<ColourList>()) {
			// The mask is set as a plain int, and Activate recomputes targetCol from it.
			Set(e, "colourEnumMask", (int)c);
			e.Activate();
			Assert.Equal(Shade(c), e.targetCol);
		}
		// 99 matches no entry, so the colour falls back to white.
		Set(e, "colourEnumMask", 99);
		e.Activate();
		Assert.Equal(Color.white, e.targetCol);
	}

	[Fact]
	public void AListSetInTheScene_WinsOverTheColorListAsset() {
		Palette();
		var own = ScriptableObject.CreateInstance<GlobalColorList>();
		// The asset would give BluePrimary its shade, so a red bluePrimary shows that the list set
		// on the component was used.
		Set(own, "BluePrimary", Color.red);
		GameObject g = Inactive("Colors", typeof(GlobalColors));
		Set(g.GetComponent<GlobalColors>(), "list", own);
		g.SetActive(true);
		Assert.Equal(Color.red, GlobalColors.bluePrimary);
	}

	[Fact]
	public void ImageAndTextSetters_TintTheirGraphicOnStart() {
		Palette();
		Image img = Make<Image>("Panel");
		Set(img.gameObject.AddComponent<GC_SetImageColour>(), "colourEnumMask", (int)ColourList.RedPrimary);
		Text text = Make<Text>("Caption");
		Set(text.gameObject.AddComponent<GC_SetTextColour>(), "colourEnumMask", (int)ColourList.TextFlavour);
		// One frame runs both setters' Start, which tints the image and the text.
		Host.Frame();
		Assert.Equal((Shade(ColourList.RedPrimary), Shade(ColourList.TextFlavour)), (img.color, text.color));
	}
}

[Collection("engine")]
public class RankTests : EngineTest {
	/// <summary>
	/// Subclassing PlayFabManager gives the tests a way to write its experience fields directly.
	/// </summary>
	sealed class Account : PlayFabManager {
		internal static void Set(int exp, int previous) { accountExp = exp; previousAccountExp = previous; }
	}

	[Fact]
	public void Rank_RisesAtTriangularExperienceSteps() {
		int Rank(int exp) { Account.Set(exp, 0); return PlayFabManager.accountRankInt; }
		// Rank n is reached at 25·n·(n−1) experience: 50 for rank 2, 150 for rank 3 and 300 for
		// rank 4, so the steps grow by 50 each time.
		Assert.Equal((1, 2, 2, 3, 4), (Rank(49), Rank(50), Rank(149), Rank(150), Rank(300)));
		Account.Set(100, 0);
		// At 100 experience, solving 25·r·(r−1) = 100 gives r = (1 + √17) / 2 ≈ 2.5616, and the
		// remainder is its fractional part.
		Assert.Equal(2.5616f, PlayFabManager.accountRank, 3);
		Assert.Equal(0.5616f, PlayFabManager.accountRankRem, 3);
	}

	[Fact]
	public void PreviousRank_ComesFromThePreviousExperience() {
		Account.Set(0, 150);
		// A previous experience of 150 gives exactly 3, independent of the current 0, which stays
		// at rank 1.
		Assert.Equal((3f, 3, 1), (PlayFabManager.previousAccountRank, PlayFabManager.previousAccountRankInt, PlayFabManager.accountRankInt));
	}

	public override void Dispose() {
		// The experience fields are static, so they are zeroed for the next test.
		Account.Set(0, 0);
		base.Dispose();
	}
}
