/*
 * Holds game-wide tuning values and lookup tables as static members of one class, so other code
 * reads them by class name without creating an instance. Most fields are readonly statics fixed
 * once when the type initializes: sound names, info-level codes, input cutoffs, material slot
 * indices, map timings, achievement goals and UI layout file names. A group of writable int ID
 * fields has no initializer and is filled from outside. Two dictionaries map string keys to
 * 128-by-128 rectangles laid out row by row on an eight-column grid.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Every member is static, so the class acts only as a shared store, and an instance would hold
    /// no state of its own.
    /// </summary>
    public class GameConstant
    {
        /// <summary>
        /// These are plain strings with no compile-time link to whatever they name, so changing the
        /// text of a value here silently breaks any lookup that relied on the old text.
        /// </summary>
        readonly public static string UISoundSelect = "MenuMove";
        readonly public static string UISoundConfirm = "MenuConfim";
        readonly public static string UISoundBack = "MenuCancel";
        readonly public static string UISoundNewScroll = "MenuObjectAppear";
        readonly public static string UISoundNewLevel = "MenuRouteAppear";
        readonly public static string UISoundLevelClear = "MissionSuccess";
        readonly public static string UISoundStart = "PressStart";
        /// <summary>
        /// The codes are not contiguous (4, 32, 62, 63, 64), so code using them must compare by
        /// value rather than treat them as a dense index range.
        /// </summary>
        readonly public static int INFOLEVEL_GAMEMESSAGE = 4;
        readonly public static int INFOLEVEL_GAMEPAD_DISCONNECTED = 32;
        readonly public static int INFOLEVEL_PREPARINGDEVICE = 62;
        readonly public static int INFOLEVEL_SAVINGLOADINGGAME = 63;
        readonly public static int INFOLEVEL_LOADGAME_FAILED = 64;
        readonly public static int INFOLEVEL_SAVEGAME_FAILED = 64;
        /// <summary>
        /// XNA reports thumbstick axes from -1 to 1, so each cutoff here sits inside that range.
        /// Up, down, left and right each have their own field, so changing one direction's value
        /// leaves the others alone.
        /// </summary>
        readonly public static float ThumbStickCheckUpThreshold = 0.6f;
        readonly public static float ThumbStickCheckDownThreshold = 0.4f;
        readonly public static float ThumbStickCheckLeftThreshold = 0.7f;
        readonly public static float ThumbStickCheckRightThreshold = 0.7f;
        /// <summary>
        /// XNA reports triggers from 0 to 1, so 0.5 marks the halfway point of each trigger's
        /// travel.
        /// </summary>
        readonly public static float RightTriggerThreshold = 0.5f;
        readonly public static float LeftTriggerThreshold = 0.5f;
        /// <summary>
        /// Slot indices 0 to 3 are consecutive and SPECIALMATERIAL_SLOT_MAX equals their count, so
        /// it can size an array or bound a loop over the slots. Adding a slot means giving it index
        /// 4 and raising MAX to 5 to keep that relation.
        /// </summary>
        readonly public static int SPECIALMATERIAL_SLOT_DEFLECTGLOW = 0;
        readonly public static int SPECIALMATERIAL_SLOT_POWGLOW = 1;
        readonly public static int SPECIALMATERIAL_SLOT_GREENGLOW = 2;
        readonly public static int SPECIALMATERIAL_SLOT_DARKEN = 3;
        readonly public static int SPECIALMATERIAL_SLOT_MAX = 4;
        /// <summary>
        /// Adventure map timings and speeds share one prefix so they can be tuned together. As
        /// readonly statics rather than const, they are read at run time, so code in another
        /// assembly picks up a changed value without being recompiled.
        /// </summary>
        readonly public static float AdventureMap_ShowWaitInterval = 0.25f;
        readonly public static float AdventureMap_ShowFocusInterval = 0.85f;
        readonly public static float AdventureMap_ShowChangeInterval = 0.55f;
        readonly public static float AdventureMap_ControlInterval = 0.2f;
        readonly public static float AdventureMap_AnimSpeed = 6.0f;
        readonly public static float AdventureMap_RedbackAnimSpeed = 2.0f;
        readonly public static float AdventureMap_LevelFlashAnimSpeed = 0.3f;
        readonly public static float AdventureMap_LevelFlashGenSpeed = 10.0f;
        readonly public static float Demo_WaitTime = 5.5f;
        /// <summary>
        /// These IDs are neither readonly nor initialized, so each reads 0 until some code assigns
        /// it, and reading one early yields 0 rather than an error.
        /// </summary>
        public static int EffectID_Target;
        public static int EffectID_Position;
        public static int EffectID_Velocity;
        public static int EffectID_Radius;
        public static int EffectID_Quantity;
        public static int EffectID_LowBloodStrength;
        public static int EffectNodeID_Hurricane;
        public static int EffectNodeID_PostProcess;
        public static int MotionID_Motion0;
        public static int MotionID_Motion1;
        public static int MotionID_Left;
        public static int MotionID_Right;
        public static int BoneID_Pelvis;
        /// <summary>
        /// Being readonly, these switches cannot be flipped at run time; only editing the value
        /// here changes them.
        /// </summary>
        readonly public static bool AllowDifficultySetting = true;
        readonly public static bool AllowTutorialModeSetting = false;
        /// <summary>
        /// Achievement05_GOLD is a uint and Achievement06_CriticalNum a ushort, which caps it at
        /// 65535; comparing either against an int counter converts the values first, so types
        /// matter if these limits change.
        /// </summary>
        readonly public static uint Achievement05_GOLD = 20000;
        readonly public static ushort Achievement06_CriticalNum = 50;
        readonly public static string Achievement11_Name = "HURRICAN GUY ";
        readonly public static float TrialChallangetime = 240f;
        readonly public static string TileName = "Tile";
        /// <summary>
        /// Only bare file names are stored, with no folder part, so whatever loads them has to
        /// supply the directory.
        /// </summary>
        readonly public static string UI_ETORECORD_MAIN_1 = "etorecord_main_1.xml";
        readonly public static string UI_ETORECORD_MAIN_2 = "etorecord_main_2.xml";
        readonly public static string UI_ETORECORD_MAIN_3 = "etorecord_main_3.xml";
        readonly public static string UI_STORYVIDEO_MAIN_1 = "storyvideo_main_1.xml";
        readonly public static string UI_RANKGEM_MAIN_2 = "rankgem_main_2.xml";

        /// <summary>
        /// There are 44 entries on an eight-column grid of 128-pixel cells: entry n sits at column
        /// (n-1) mod 8 and row (n-1) div 8, so port10 gives (9 mod 8, 9 div 8) = (1, 1), which is x
        /// 128, y 128. Rows 0 to 4 are full and row 5 holds port41 to port44, so the grid spans
        /// 1024 pixels wide and 768 tall. The field is public and not readonly, so any code can
        /// replace the dictionary or its entries, and indexing a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Rectangle> portraits = new System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Rectangle>
		{
			{
				"port1", 
				new Microsoft.Xna.Framework.Rectangle(0, 0, 128, 128)
			}, 
			{
				"port2", 
				new Microsoft.Xna.Framework.Rectangle(128, 0, 128, 128)
			}, 
			{
				"port3", 
				new Microsoft.Xna.Framework.Rectangle(256, 0, 128, 128)
			}, 
			{
				"port4", 
				new Microsoft.Xna.Framework.Rectangle(384, 0, 128, 128)
			}, 
			{
				"port5", 
				new Microsoft.Xna.Framework.Rectangle(512, 0, 128, 128)
			}, 
			{
				"port6", 
				new Microsoft.Xna.Framework.Rectangle(640, 0, 128, 128)
			}, 
			{
				"port7", 
				new Microsoft.Xna.Framework.Rectangle(768, 0, 128, 128)
			}, 
			{
				"port8", 
				new Microsoft.Xna.Framework.Rectangle(896, 0, 128, 128)
			}, 
			{
				"port9", 
				new Microsoft.Xna.Framework.Rectangle(0, 128, 128, 128)
			}, 
			{
				"port10", 
				new Microsoft.Xna.Framework.Rectangle(128, 128, 128, 128)
			}, 
			{
				"port11", 
				new Microsoft.Xna.Framework.Rectangle(256, 128, 128, 128)
			}, 
			{
				"port12", 
				new Microsoft.Xna.Framework.Rectangle(384, 128, 128, 128)
			}, 
			{
				"port13", 
				new Microsoft.Xna.Framework.Rectangle(512, 128, 128, 128)
			}, 
			{
				"port14", 
				new Microsoft.Xna.Framework.Rectangle(640, 128, 128, 128)
			}, 
			{
				"port15", 
				new Microsoft.Xna.Framework.Rectangle(768, 128, 128, 128)
			}, 
			{
				"port16", 
				new Microsoft.Xna.Framework.Rectangle(896, 128, 128, 128)
			}, 
			{
				"port17", 
				new Microsoft.Xna.Framework.Rectangle(0, 256, 128, 128)
			}, 
			{
				"port18", 
				new Microsoft.Xna.Framework.Rectangle(128, 256, 128, 128)
			}, 
			{
				"port19", 
				new Microsoft.Xna.Framework.Rectangle(256, 256, 128, 128)
			}, 
			{
				"port20", 
				new Microsoft.Xna.Framework.Rectangle(384, 256, 128, 128)
			}, 
			{
				"port21", 
				new Microsoft.Xna.Framework.Rectangle(512, 256, 128, 128)
			}, 
			{
				"port22", 
				new Microsoft.Xna.Framework.Rectangle(640, 256, 128, 128)
			}, 
			{
				"port23", 
				new Microsoft.Xna.Framework.Rectangle(768, 256, 128, 128)
			}, 
			{
				"port24", 
				new Microsoft.Xna.Framework.Rectangle(896, 256, 128, 128)
			}, 
			{
				"port25", 
				new Microsoft.Xna.Framework.Rectangle(0, 384, 128, 128)
			}, 
			{
				"port26", 
				new Microsoft.Xna.Framework.Rectangle(128, 384, 128, 128)
			}, 
			{
				"port27", 
				new Microsoft.Xna.Framework.Rectangle(256, 384, 128, 128)
			}, 
			{
				"port28", 
				new Microsoft.Xna.Framework.Rectangle(384, 384, 128, 128)
			}, 
			{
				"port29", 
				new Microsoft.Xna.Framework.Rectangle(512, 384, 128, 128)
			}, 
			{
				"port30", 
				new Microsoft.Xna.Framework.Rectangle(640, 384, 128, 128)
			}, 
			{
				"port31", 
				new Microsoft.Xna.Framework.Rectangle(768, 384, 128, 128)
			}, 
			{
				"port32", 
				new Microsoft.Xna.Framework.Rectangle(896, 384, 128, 128)
			}, 
			{
				"port33", 
				new Microsoft.Xna.Framework.Rectangle(0, 512, 128, 128)
			}, 
			{
				"port34", 
				new Microsoft.Xna.Framework.Rectangle(128, 512, 128, 128)
			}, 
			{
				"port35", 
				new Microsoft.Xna.Framework.Rectangle(256, 512, 128, 128)
			}, 
			{
				"port36", 
				new Microsoft.Xna.Framework.Rectangle(384, 512, 128, 128)
			}, 
			{
				"port37", 
				new Microsoft.Xna.Framework.Rectangle(512, 512, 128, 128)
			}, 
			{
				"port38", 
				new Microsoft.Xna.Framework.Rectangle(640, 512, 128, 128)
			}, 
			{
				"port39", 
				new Microsoft.Xna.Framework.Rectangle(768, 512, 128, 128)
			}, 
			{
				"port40", 
				new Microsoft.Xna.Framework.Rectangle(896, 512, 128, 128)
			}, 
			{
				"port41", 
				new Microsoft.Xna.Framework.Rectangle(0, 640, 128, 128)
			}, 
			{
				"port42", 
				new Microsoft.Xna.Framework.Rectangle(128, 640, 128, 128)
			}, 
			{
				"port43", 
				new Microsoft.Xna.Framework.Rectangle(256, 640, 128, 128)
			}, 
			{
				"port44", 
				new Microsoft.Xna.Framework.Rectangle(384, 640, 128, 128)
			}
		};
        /// <summary>
        /// Icons follow the same grid rule as portraits, but with 41 entries, so icon41 alone
        /// starts row 5 at (0, 640). Keys with the same number name cells at the same coordinates,
        /// so icon1 and port1 are both (0, 0, 128, 128). The two tables differ only in key prefix
        /// and length.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Rectangle> icons = new System.Collections.Generic.Dictionary<string, Microsoft.Xna.Framework.Rectangle>
		{
			{
				"icon1", 
				new Microsoft.Xna.Framework.Rectangle(0, 0, 128, 128)
			}, 
			{
				"icon2", 
				new Microsoft.Xna.Framework.Rectangle(128, 0, 128, 128)
			}, 
			{
				"icon3", 
				new Microsoft.Xna.Framework.Rectangle(256, 0, 128, 128)
			}, 
			{
				"icon4", 
				new Microsoft.Xna.Framework.Rectangle(384, 0, 128, 128)
			}, 
			{
				"icon5", 
				new Microsoft.Xna.Framework.Rectangle(512, 0, 128, 128)
			}, 
			{
				"icon6", 
				new Microsoft.Xna.Framework.Rectangle(640, 0, 128, 128)
			}, 
			{
				"icon7", 
				new Microsoft.Xna.Framework.Rectangle(768, 0, 128, 128)
			}, 
			{
				"icon8", 
				new Microsoft.Xna.Framework.Rectangle(896, 0, 128, 128)
			}, 
			{
				"icon9", 
				new Microsoft.Xna.Framework.Rectangle(0, 128, 128, 128)
			}, 
			{
				"icon10", 
				new Microsoft.Xna.Framework.Rectangle(128, 128, 128, 128)
			}, 
			{
				"icon11", 
				new Microsoft.Xna.Framework.Rectangle(256, 128, 128, 128)
			}, 
			{
				"icon12", 
				new Microsoft.Xna.Framework.Rectangle(384, 128, 128, 128)
			}, 
			{
				"icon13", 
				new Microsoft.Xna.Framework.Rectangle(512, 128, 128, 128)
			}, 
			{
				"icon14", 
				new Microsoft.Xna.Framework.Rectangle(640, 128, 128, 128)
			}, 
			{
				"icon15", 
				new Microsoft.Xna.Framework.Rectangle(768, 128, 128, 128)
			}, 
			{
				"icon16", 
				new Microsoft.Xna.Framework.Rectangle(896, 128, 128, 128)
			}, 
			{
				"icon17", 
				new Microsoft.Xna.Framework.Rectangle(0, 256, 128, 128)
			}, 
			{
				"icon18", 
				new Microsoft.Xna.Framework.Rectangle(128, 256, 128, 128)
			}, 
			{
				"icon19", 
				new Microsoft.Xna.Framework.Rectangle(256, 256, 128, 128)
			}, 
			{
				"icon20", 
				new Microsoft.Xna.Framework.Rectangle(384, 256, 128, 128)
			}, 
			{
				"icon21", 
				new Microsoft.Xna.Framework.Rectangle(512, 256, 128, 128)
			}, 
			{
				"icon22", 
				new Microsoft.Xna.Framework.Rectangle(640, 256, 128, 128)
			}, 
			{
				"icon23", 
				new Microsoft.Xna.Framework.Rectangle(768, 256, 128, 128)
			}, 
			{
				"icon24", 
				new Microsoft.Xna.Framework.Rectangle(896, 256, 128, 128)
			}, 
			{
				"icon25", 
				new Microsoft.Xna.Framework.Rectangle(0, 384, 128, 128)
			}, 
			{
				"icon26", 
				new Microsoft.Xna.Framework.Rectangle(128, 384, 128, 128)
			}, 
			{
				"icon27", 
				new Microsoft.Xna.Framework.Rectangle(256, 384, 128, 128)
			}, 
			{
				"icon28", 
				new Microsoft.Xna.Framework.Rectangle(384, 384, 128, 128)
			}, 
			{
				"icon29", 
				new Microsoft.Xna.Framework.Rectangle(512, 384, 128, 128)
			}, 
			{
				"icon30", 
				new Microsoft.Xna.Framework.Rectangle(640, 384, 128, 128)
			}, 
			{
				"icon31", 
				new Microsoft.Xna.Framework.Rectangle(768, 384, 128, 128)
			}, 
			{
				"icon32", 
				new Microsoft.Xna.Framework.Rectangle(896, 384, 128, 128)
			}, 
			{
				"icon33", 
				new Microsoft.Xna.Framework.Rectangle(0, 512, 128, 128)
			}, 
			{
				"icon34", 
				new Microsoft.Xna.Framework.Rectangle(128, 512, 128, 128)
			}, 
			{
				"icon35", 
				new Microsoft.Xna.Framework.Rectangle(256, 512, 128, 128)
			}, 
			{
				"icon36", 
				new Microsoft.Xna.Framework.Rectangle(384, 512, 128, 128)
			}, 
			{
				"icon37", 
				new Microsoft.Xna.Framework.Rectangle(512, 512, 128, 128)
			}, 
			{
				"icon38", 
				new Microsoft.Xna.Framework.Rectangle(640, 512, 128, 128)
			}, 
			{
				"icon39", 
				new Microsoft.Xna.Framework.Rectangle(768, 512, 128, 128)
			}, 
			{
				"icon40", 
				new Microsoft.Xna.Framework.Rectangle(896, 512, 128, 128)
			}, 
			{
				"icon41", 
				new Microsoft.Xna.Framework.Rectangle(0, 640, 128, 128)
			}
		};
    }
}
