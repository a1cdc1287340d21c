using System;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Microsoft.Xna.Framework.Audio;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Interface for handling general Game systems
    /// </summary>
    public interface IGameEventHandler2
    {
        /// <summary>
        /// Receives exceptions so the game can report them instead of throwing.
        /// </summary>
        void Assert(Exception err);

        /// <summary>
        /// The flag tells versus mode apart from other modes at start.
        /// </summary>
        void GameStart(bool isvsmode);

        void GamePause();

        void GameOver();

        void OpenTutorial(string uiFile, bool usebigmessage);

        void OpenTutorial(GameTutorialType tutorialType);

        void OnShowPauseTip(string desc, bool firstgetMyArmy);

        bool IsTutorialDisplayed(GameTutorialType tutorialType);

        /// <summary>
        /// Carries per-player scores for two players plus the winner's index, so the same call
        /// serves story, co-op and versus.
        /// </summary>
        void GameWin(string nextArena, string nextStartLocation, GameSaveData.ClearRecord clearRecord, GameSaveData.ClearDetailsRecord detailsRecord, GameSaveData.ClearScoreCoop player1, GameSaveData.ClearScoreCoop player2, int winnerIndex, bool ischallagepass);

        void LoadScene(string sceneName);

        /// <summary>
        /// Creates a instance for character resourced by specfic character name.
        /// </summary>
        /// <param name="name">e.g. Hurricane/PC/UI6/ae_atk_body_a_0.env -> ae_atk_body_a_0</param>
        /// <param name="useSnapShot">Set true if use snapshot</param>
        /// <param name="version">character version(0: old, 1: New skinned character)</param>
        /// <returns>character instance</returns>
        IGameCharacter CreateCharacter(bool enableSnapshot, int actionCount, string name, bool useSnapShot, int version);

        /// <summary>
        /// Creates a instance for effect resourced by specfic character name.
        /// </summary>
        /// <param name="name">e.g. Hurricane/PC/UI6/ae_atk_body_a_0.env -> ae_atk_body_a_0</param>
        /// <returns>name effect instance</returns>
        IGameEffect CreateEffect(string name);

        /// <summary>
        /// Overloads let the caller restrict to active languages or pick an initial state.
        /// </summary>
        IGameEffect TriggerEffect(string name, Language[] activeLanguage);

        IGameEffect TriggerEffect(string name);

        IGameEffect TriggerEffect(string name, string state);

        /// <summary>
        /// Creates a instance for sdm resource. (Hurricane/PC/Platform/Environment/ArenaEariy/building2.sdm -> building2)
        /// </summary>
        IStaticMesh CreateStaticMesh(string name);

        /// <summary>
        /// For testing
        /// </summary>
        float LowBloodStrength { get; set; }

        /// <summary>
        /// Four overloads vary by splitting a total into unit values and by an optional bone to
        /// spawn from.
        /// </summary>
        void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float totalValue, float unitValue, int belongEmyID, int gameCharacterID);

        void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float value, int belongEmyID, int gameCharacterID);

        void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float totalValue, float unitValue, int belongEmyID, int gameCharacterID, string boneId);

        void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float value, int belongEmyID, int gameCharacterID, string boneId);


        /// <summary>
        /// Obtains info on Game Camera system.
        /// </summary>
        IGameCamera Camera { get; }

        /// <summary>
        /// Subsystem accessors exposed to the arena and game logic.
        /// </summary>
        IGameWeather Weather { get; }

        IGameShop GameShop { get; }

        IGameUI UI { get; }

        /// <summary>
        /// Per-player UI is addressed by player index.
        /// </summary>
        IPlayerStatusUI GetPlayerUI(int index);

        HurricaneXOL.Engine.IActor GetActorByName(string name);

        void SetSoundPlaySpeed(float playSpeed);


        /// <summary>
        /// obtains listener's object information.
        /// </summary>
        IGameListener Listener { get; }

        /// <summary>
        /// Creates a IGameSound object.
        /// </summary>
        /// <param name="name">sound name</param>
        /// <param name="enablePlaySpeedChange">true when sound's speed is affected by IGameEventHandler2.SetSoundPlaySpeed</param>
        /// <param name="fullDynamic">obset environment affection</param>
        IGameSound CreateSound(string name, bool enablePlaySpeedChange, bool enableFixedPlay, bool fullDynamic);

        /// <summary>
        /// Creates a IGameMusic object.
        /// </summary>
        /// <param name="name">Music name</param>
        IGameMusic CreateMusic(string name);

        void StopMovieMusic();

        /// <summary>
        /// UI 사운드 재생
        /// </summary>
        /// <param name="cueName">Cue name of UI sound</param>
        void PlayUISound(string cueName);

        void SetRoomType(float roomType);

        /// <summary>
        /// 온라인에서 인게임 중 상태 변경시 프리젠스 갱신용.
		/// </summary>
        void UpdateInGamePresenceState(string mode, string property, string value);

        /// <summary>
        /// Create a IGameEffect object. nodeId is remote game character ID.
        /// </summary>
        /// <param name="effectName">Effect name</param>
        /// <param name="nodeId">remote game character ID</param>
        IGameEffect CreateEffectAndSetRPC(string effectName, int nodeId);

        /// <summary>
        /// RPC variant of TriggerEffect. nodeId is the remote game character ID, as for
        /// CreateEffectAndSetRPC.
        /// </summary>
        IGameEffect TriggerEffectAndSetRPC(string name, int nodeId);

        HurricaneXOL.Engine.IGameInputManager GetInputManager();


        /// <summary>
        /// The two flags report calling and done-calling states separately.
        /// </summary>
        void CallArmy(bool calling, bool doneCall);
        SoundListenerPos ListenerPos { get; set; }
        void ActiveAchievementInGame(int index);

        /// <summary>
        /// 게임 사양에 대한 업셀링 (GameState_Playing에서 치트코드 실행시 평가판에서 보이는 박스 부분)
        /// </summary>
        /// <param name="updatetime">업데이트 타임</param>
        void ActiveUpsellInChallenge(float updatetime);
    }
}
