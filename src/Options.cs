/*
 * Holds the player's audio, quality, display, vignette, language and analog-stick settings. It
 * registers itself with the save game when constructed and stores the settings as attributes of
 * one XML element. Static helpers read the platform, screen size and connected joysticks to choose
 * control types, display presets and GUI scale. Audio changes raise soundVolumeChanged and
 * input-scheme changes raise inputSchemeChanged, so listeners subscribe instead of polling. A
 * language change refreshes localized descriptions and fonts directly.
 */
using UnityEngine;
using System.Xml;

public class Options : Writable
{
    /// <summary>
    /// The underlying ints are what gets saved, and ApplyQualityLevel matches the names against
    /// Unity quality level names.
    /// </summary>
    public enum Quality {Low = 1, High = 2, Fantastic = 3}

	public event System.Action soundVolumeChanged;
    public event System.Action inputSchemeChanged;

    public enum Display
    {
        Default,
        Phone,
        Tablet,
        Console
    }

    public enum Aspect
    {
        Wide,
        Narrow
    }

    public const float GuiHeightWide = 320;
    public const float GuiHeightNarrow = 360;

    private InputScheme inputScheme;

    private const string KEY_MUSIC_ENABLED = "music";
    private const string KEY_MUSIC_VOL = "musicVol";
    private const string KEY_SOUND_ENABLED = "sound";
    private const string KEY_SOUND_VOL = "soundVol";
    private const string KEY_QUALITY = "quality";
    private const string KEY_DISPLAY = "display";
    private const string KEY_VIGNETTE = "vignette";
    private const string KEY_LANGUAGE = "language";
    private const string KEY_ANALOGSTICK = "analogStick";

    private bool musicEnabled = true;
    private float musicVol = 0.5f;

    private bool soundEnabled = true;
    private float soundVol = 1;

    private bool analogStickIsFixed = true;

	public Quality qualitySetting = Quality.Fantastic;
    public Display displaySetting;
    public Aspect displayAspect;
	
	public bool VignetteEnabled = true;

    /// <summary>
    /// On mobile, the display preset comes from the physical screen size. The input scheme is
    /// chosen last from the platform checks.
    /// </summary>
    public Options()
	{
	    if (IsMobilePlatform)
	        displaySetting = MobilePlatformDisplayPreset;
	    VignetteEnabled = true;
		
		Main.SaveGame.AddToSaves (this);

        inputScheme = GetPreferredInputScheme();
	}

    /// <summary>
    /// inputSchemeChanged fires only on an actual change, so assigning the same scheme raises
    /// nothing.
    /// </summary>
    public InputScheme InputScheme
    {
        get { return inputScheme; }
        set
        {
            if (inputScheme != value)
            {
                inputScheme = value;
                if (inputSchemeChanged != null)
                    inputSchemeChanged();
            }
        }
    }

    /// <summary>
    /// Every setting becomes an attribute of one element named by GetWritableType. Enums are
    /// written as ints and the language as its string, matching what ReadFromXml parses.
    /// </summary>
    public override void WriteToXml(XmlWriter xmlWriter)
	{
        xmlWriter.WriteStartElement (GetWritableType());
        
		xmlWriter.WriteStartAttribute(KEY_MUSIC_ENABLED);
		xmlWriter.WriteValue(musicEnabled);
		xmlWriter.WriteEndAttribute();

		xmlWriter.WriteStartAttribute(KEY_MUSIC_VOL);
		xmlWriter.WriteValue(musicVol);
		xmlWriter.WriteEndAttribute();
		
		xmlWriter.WriteStartAttribute(KEY_SOUND_ENABLED);
		xmlWriter.WriteValue(soundEnabled);
		xmlWriter.WriteEndAttribute();
		
		xmlWriter.WriteStartAttribute(KEY_SOUND_VOL);
		xmlWriter.WriteValue(soundVol);
		xmlWriter.WriteEndAttribute();
		
		xmlWriter.WriteStartAttribute(KEY_QUALITY);
		xmlWriter.WriteValue((int)qualitySetting);
		xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute(KEY_DISPLAY);
        xmlWriter.WriteValue((int)displaySetting);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute(KEY_VIGNETTE);
		xmlWriter.WriteValue(VignetteEnabled);
		xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute(KEY_LANGUAGE);
        xmlWriter.WriteValue(Language);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute(KEY_ANALOGSTICK);
        xmlWriter.WriteValue(analogStickIsFixed);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteEndElement();
	}
	
    /// <summary>
    /// Attributes are read before ReadStartElement moves the reader past the element. Missing
    /// booleans, enums and language keep their current values, but both volumes are parsed whether
    /// present or not.
    /// </summary>
    public override void ReadFromXml(XmlReader xmlReader)
	{
        if(xmlReader.GetAttribute(KEY_MUSIC_ENABLED) != null)
            musicEnabled = bool.Parse(xmlReader.GetAttribute(KEY_MUSIC_ENABLED));

        musicVol = GeneralHelper.floatParse(xmlReader.GetAttribute(KEY_MUSIC_VOL));

        if (xmlReader.GetAttribute(KEY_SOUND_ENABLED) != null)
            soundEnabled = bool.Parse(xmlReader.GetAttribute(KEY_SOUND_ENABLED));

        soundVol = GeneralHelper.floatParse(xmlReader.GetAttribute(KEY_SOUND_VOL));

        if(xmlReader.GetAttribute(KEY_QUALITY) != null)
            qualitySetting = (Quality)(int.Parse(xmlReader.GetAttribute(KEY_QUALITY)));

        if (xmlReader.GetAttribute(KEY_DISPLAY) != null)
            displaySetting = (Display)(int.Parse(xmlReader.GetAttribute(KEY_DISPLAY)));
                   
        if(xmlReader.GetAttribute(KEY_VIGNETTE) != null)
            VignetteEnabled = bool.Parse(xmlReader.GetAttribute(KEY_VIGNETTE));
		
		if(xmlReader.GetAttribute(KEY_LANGUAGE) != null)
            Language = xmlReader.GetAttribute(KEY_LANGUAGE);
        if (xmlReader.GetAttribute(KEY_ANALOGSTICK) != null)
            analogStickIsFixed = bool.Parse(xmlReader.GetAttribute(KEY_ANALOGSTICK));

        xmlReader.ReadStartElement(GetWritableType());
	}

    /// <summary>
    /// Restores both volumes to full; the enabled flags and other settings stay as they are.
    /// </summary>
    public override void Reset()
    {
        musicVol = 1;
        soundVol = 1;
    }

	/// <summary>
	/// Toggling also raises soundVolumeChanged, because MusicVol's reported value depends on this
	/// flag.
	/// </summary>
	public bool MusicEnabled
	{
		get
		{
			return musicEnabled;
		}
		set
		{
			musicEnabled = value;
			OnSoundVolumeChanged();
		}
	}
	
	/// <summary>
	/// Reads as 0 while music is disabled, but the stored volume is kept, so enabling music again
	/// restores it.
	/// </summary>
	public float MusicVol
	{
		get
		{
			return musicEnabled ? musicVol : 0;
		}
		set
		{
			musicVol = value;
			OnSoundVolumeChanged();
		}
	}

	public bool SoundEnabled
	{
		get
		{
			return soundEnabled;
		}
		set
		{
			soundEnabled = value;
			OnSoundVolumeChanged();
		}
	}
	
	/// <summary>
	/// Same rule as MusicVol: 0 while sound is off, with the stored volume kept.
	/// </summary>
	public float SoundVol
	{
		get
		{
			return soundEnabled ? soundVol : 0;
		}
		set
		{
			soundVol = value;
			OnSoundVolumeChanged();
		}
	}
    
    public bool AnalogStickIsFixed
    {
        get
        {
            return analogStickIsFixed;
        }
        set
        {
            analogStickIsFixed = value;
        }
    }

	private void OnSoundVolumeChanged()
	{
		if(soundVolumeChanged != null)
			soundVolumeChanged();
	}

    /// <summary>
    /// Reports true on every platform; the constructor, HasTouchControls, UseController,
    /// ApplyQualityLevel and GuiElementScale all branch on it.
    /// </summary>
    public static bool IsMobilePlatform
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// A device model containing a fixed marker counts as a console straight away. Otherwise, on
    /// Android only, the property asks the UI mode service through JNI for the current mode type
    /// and compares it with the television mode constant. The JNI calls are made again on every
    /// read.
    /// </summary>
    public static bool IsAndroidConsole
    {
        get
        {
            if (SystemInfo.deviceModel.ToUpper().Contains("OUYA"))
                return true;

            if (Application.platform != RuntimePlatform.Android)
                return false;

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass contextClass = new AndroidJavaClass("android.content.Context");
            AndroidJavaObject uiModeServiceName = contextClass.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
            AndroidJavaObject systemService = activity.Call<AndroidJavaObject>("getSystemService", uiModeServiceName);
            int nativeMode = systemService.Call<int>("getCurrentModeType");

            AndroidJavaClass configurationClass = new AndroidJavaClass("android.content.res.Configuration");
            int uiTelevisionMode = configurationClass.GetStatic<int>("UI_MODE_TYPE_TELEVISION");

            if (uiTelevisionMode == nativeMode)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Only the desktop standalone players are listed, so the editor returns false.
    /// </summary>
    public static bool IsWinMacLinux
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.LinuxPlayer:
                    return true;
            }
            return false;
        }
    }

    public static bool HasTouchControls
    {
        get
        {
            if (IsAndroidConsole)
                return false;
			return IsMobilePlatform;
        }
    }

    /// <summary>
    /// Checks run in order: a television-mode Android device, a desktop player, then any connected
    /// joystick name. If none match, it returns the opposite of IsMobilePlatform.
    /// </summary>
    public static bool UseController
    {
        get
        {
            if (IsAndroidConsole)
                return true;
            if (IsWinMacLinux)
                return true;
            string[] joystickNames = Input.GetJoystickNames();
            if (joystickNames.Length > 0)
                return true;
            return !IsMobilePlatform;
        }
    }

    public static string DefaultControlType
    {
        get { return UseController ? "controller" : "mobile"; }
    }

    /// <summary>
    /// Before Game.Instance exists, it falls back to the platform default. With touch controls,
    /// UseController decides; without them, the chosen input scheme does, and anything but Gamepad
    /// reports mouse.
    /// </summary>
    public static string ControlType
    {
        get
        {
            if (Game.Instance == null)
                return DefaultControlType;
            if (HasTouchControls && !UseController)
                return "mobile";
            if (HasTouchControls && UseController)
                return "controller";
            if (Main.Options.InputScheme == InputScheme.Gamepad)
                return "controller";
            return "mouse";
        }
    }

    /// <summary>
    /// Finds the Unity quality level named by the optional Mobile prefix plus the enum name, e.g.
    /// Mobile and High give MobileHigh. It switches to that level, applying expensive changes, only
    /// if it differs from the current one or force is set. Any quality below Fantastic also turns
    /// the vignette off.
    /// </summary>
    public static void ApplyQualityLevel (bool force = false)
	{
        string prefix = string.Empty;
        if (IsMobilePlatform)
            prefix = "Mobile";
        string[] names = QualitySettings.names;
	    for (int i = 0; i < names.Length; i++)
	        if (names[i] == prefix + Main.Options.qualitySetting.ToString())
	        {
	            if (i != QualitySettings.GetQualityLevel() || force)
	            {
	                QualitySettings.SetQualityLevel(i, true);
	                break;
	            }
	        }

		if(Main.Options.qualitySetting != Quality.Fantastic)
			Main.Options.VignetteEnabled = false;
	}

    /// <summary>
    /// Re-applies scaling on every GUIScale in the scene, so display setting changes reach the
    /// existing GUI.
    /// </summary>
    public static void ApplyDisplaySetting()
    {
        GUIScale[] guiScales = GameObject.FindObjectsOfType<GUIScale>();
        foreach (GUIScale guiScale in guiScales)
            guiScale.ApplyScale();
    }

    /// <summary>
    /// Estimates the screen diagonal in inches from pixels and dpi. e.g. 1920 by 1200 at 240 dpi is
    /// 8 by 5 inches, about 9.4 diagonal, so Tablet. Smaller screens are Console on television-mode
    /// Android devices and Phone otherwise; a dpi of 0 gives Phone.
    /// </summary>
    public static Display MobilePlatformDisplayPreset
    {
        get
        {
            if (Screen.dpi != 0)
            {
                float width = Screen.width / Screen.dpi; // width in inches
                float height = Screen.height / Screen.dpi; // height in inches

                float size = Mathf.Sqrt(width * width + height * height);
                if (size >= 7) // tablet possibly
                    return Display.Tablet;
                else if (IsAndroidConsole)
                    return Display.Console;
                else
                    return Display.Phone;
            }
            return Display.Phone;
        }
    }

    /// <summary>
    /// e.g. 1024 by 768 gives 1.33 and is Narrow, while 1920 by 1080 gives 1.78 and is Wide.
    /// </summary>
    public static Aspect DisplayAspect
    {
        get
        {
            float width = Screen.width;
            float height = Screen.height;

            if (width / height < 1.4921875f)
                return Aspect.Narrow;

            return Aspect.Wide;
        }
    }

    /// <summary>
    /// On mobile screens with a diagonal of 7 inches or more, the scale shrinks with height in
    /// inches: 1 - 0.5 / (8.7 / height) equals 1 - height / 17.4, so a screen 6 inches tall gives
    /// about 0.66. Smaller screens, or a dpi of 0, use 1.
    /// </summary>
    public static float GuiElementScale
    {
        get
        {
            if (IsMobilePlatform && !IsAndroidConsole)
            {
                if (Screen.dpi == 0)
                    return 1;
                float width = Screen.width / Screen.dpi; // width in inches
                float height = Screen.height / Screen.dpi; // height in inches

                float size = Mathf.Sqrt(width * width + height * height);
                if (size < 7)
                    return 1;

                return 1 - 0.5f / (8.7f / height);
            }

            // Elsewhere the scale is 0.85 minus 0.6 times height/1080, capped at 0.6. So 540
            // pixels give 0.55, and 1080 or more give 0.25.
            float value = Mathf.Min(Screen.height / 1080f * 0.6f, 0.6f);
            return 0.85f - value;
        }
    }

    /// <summary>
    /// The value lives in XpathHelper, not in this object. A real change pushes new descriptions
    /// into the stat, weapon, skill and set managers and updates fonts if a FontLocalizer is in the
    /// scene.
    /// </summary>
    public static string Language
    {
        get{return XpathHelper.language;}
        set
        {
            if(XpathHelper.language != value)
            {
                XpathHelper.language = value;
                Main.CharacterStatsManager.UpdateDescriptions();
                Main.WeaponManager.UpdateDescriptions();
                Main.SkillManager.UpdateDescriptions();
                Main.SetCollectionManager.UpdateDescriptions();

                if(GameObject.FindObjectOfType<FontLocalizer>() != null)
                    GameObject.FindObjectOfType<FontLocalizer>().UpdateFonts();
            }
        }
    }

    /// <summary>
    /// Later checks win: mouse and keyboard by default, Touch with touch controls, and Gamepad
    /// whenever UseController holds, even on touch devices.
    /// </summary>
    InputScheme GetPreferredInputScheme()
    {
        var result = InputScheme.MouseAndKeyboard;
        if (HasTouchControls)
            result = InputScheme.Touch;
        if (UseController)
            result = InputScheme.Gamepad;
        return result;
    }
}
