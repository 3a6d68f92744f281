using System.Collections.Generic;
using UnityEngine;

public class Globals
{
	public enum Platform
	{
		iOS,
		GooglePlay,
		Amazon,
		AndroidGeneric
	}
	public const int HARDCORE_WORLD_ID = 99;
	public const int SURVIVAL_WORLD_ID = 100;
	public const int SOCIAL_WORLD_ID = 101;
	public const string SERVER_URL = "http://appservice.example/levels/";
    public const bool IS_FULL_PREMIUM = false; // Used in test-builds to disable in-app purchases popups
        
        // In LevelSelectionScene
    public static bool s_openFromLevelSelection = false;
    public static bool s_openAllLevels = false;
    public static bool s_loadDevelopmentLevels = false;
	public static int s_levelID = 1;
    public static int s_levelWorldIndex = 1;
    public static int s_levelTimestamp = -1;
	public static int CurrentWorld = 1; // from LevelManager
    public static List<LevelData> Levels = new List<LevelData>();
	public static List<LevelData> HardcoreLevels = new List<LevelData> ();
    public static List<LevelData> SurvivalLevels = new List<LevelData>();
	public static List<LevelDataSocial> SocialLevels = new List<LevelDataSocial> ();

#if UNITY_IPHONE
	public const Platform RUNTIME_PLATFORM = Platform.iOS;
#elif UNITY_ANDROID
#if UNITY_GOOGLE_PLAY
	public const Platform RUNTIME_PLATFORM = Platform.GooglePlay;
#elif UNITY_AMAZON
	public const Platform RUNTIME_PLATFORM = Platform.Amazon;
#else
	public const Platform RUNTIME_PLATFORM = Platform.AndroidGeneric;
#endif
#endif
}
