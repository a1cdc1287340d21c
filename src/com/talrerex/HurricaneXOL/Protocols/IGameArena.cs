using System.Collections.Generic;
using System.Linq;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Matrix = Microsoft.Xna.Framework.Matrix;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Interface for arena with game logic, camera and user interface.
    /// </summary>
    public interface IGameArena
    {
        /// <summary>
        /// Initializes this game arena.
        /// </summary>
        void Initialize(IGameEventHandler2 handler);

        /// <summary>
        /// Prepare new arena with startLocation2 info as 'waypointName' string
        /// </summary>
        void PrepareArena(string areana, string startLocation, GameSaveData.DifficultyLevel difficultyLevel);


        /// <summary>
        /// 체크 포인트 정보를 리셋한다.
        /// </summary>
        void ClearCheckPoint();

        /// <summary>
        /// Resumes running arena when paused 
        /// </summary>
        void ResumeFromPause();

        /// <summary>
        /// Suspends running arena 
        /// </summary>
        void PauseArena();
        /// <summary>
        /// Gets value whether player is being paused or not.
        /// </summary>
        bool IsPaused { get; }

        /// <summary>
        /// performs his/her active state.
        /// </summary>
        /// <returns></returns>
        bool IsPlayerActive();

        /// <summary>
        /// Shop and store calls take integer indexes into lists held by the implementation.
        /// </summary>
        void BuyItem(int index);

        void BuyMoves(int index);

        void UpgradeItem(int index);

        void BuyPowerUp(int powerUpIndex);

        /// <summary>
        /// Techniques are addressed by a pair: the set index, then the index within that set.
        /// </summary>
        void BuyTechnique(int techSetIndex, int techIndex);

        void SetTechnique(int techSetIndex, int techIndex);

        void BrowsePowerUp(int powerUpIndex);

        void BrowseTechnique(int techSetIndex, int techIndex);

        /// <summary>
        /// 새 장비를 슬롯에 장착한다.
        /// </summary>
        void Equip(int slotIndex, int itemID);

        /// <summary>
        /// 장착할 장비 목록에서 선택중인 목록을 변경한다.
        /// </summary>
        void EquipSlotChange(int newSlotIndex);

        /// <summary>
        /// ignore compile error. It's for SMC.
        /// </summary>
        void AbsoreBloodReach(float value, int belongEmyID);

        /// <summary>
        /// When true, player never takes any damage.
        /// </summary>
        bool IsCheatMode { get; set; }

        /// <summary>
        /// Gets the count of player units which are related with this game arena.
        /// </summary>
        /// <returns>
        /// The number of player uints.
        /// </returns>
        int GetPlayerCount();

        /// <summary>
        /// Checks whether camera can be collided.
        /// </summary>
        /// <param name="from">
        /// The position to be departed from.
        /// </param>
        /// <param name="delta">
        /// The position delta factor to be destinated to.
        /// </param>
        /// <param name="radius">
        /// The radius of depart and destination.
        /// </param>
        /// <returns>
        /// Returns true when camera is collided with wall, otherwise false.
        /// </returns>
        bool IsCameraCollisionHappening(Vector2 from, ref Vector2 delta, float radius);

        /// <summary>
        /// Checks whether camera can be collided and obtains the specific wall.
        /// </summary>
        /// <param name="from">
        /// The position to be departed from.
        /// </param>
        /// <param name="delta">
        /// The position delta factor to be destinated to.
        /// </param>
        /// <param name="radius">
        /// The radius of depart and destination.
        /// </param>
        /// <param name="wall">
        /// The obtained wall.
        /// </param>
        /// <returns>
        /// Returns true if collision is detected otherwise false.
        /// </returns>
        bool GetCameraCollisionPlane(Vector2 from, ref Vector2 delta, float radius, ref Plane2D wall);

        void InitPlayerData();

        bool IsMovesAvailable();

        bool IsMyArmyAvailable();

        bool IsCustomizationAvailable();

        /// <summary>
        /// Two overloads exist. The parameterless one has no stated default for "end".
        /// </summary>
        void EndCurrentLevel(bool end);

        void EndCurrentLevel();

        bool IsSkipPrepareUI { get; }

        void DownloadPlayerData();

        void RefreshPowerUpStore();

        void RefreshTechniqueStore();

        void RefreshCustomStore();

        bool IsShopAvailable();

        void RefreshPrepareNewState();

        void RemoveMoveNew(int index);

        void RemoveItemNew(int index);

        void RemoveMyArmyNew(int index);

        bool IsCanBuyMedicine { get; }


        void RefreshMovesAndPowerUps(bool refresh);

        void RefreshMyArmy();

        void SetMyArmyData(int index, bool ison);

        /// <summary>
        /// Returns a bool whose meaning is not documented in this contract.
        /// </summary>
        bool SetPlayerMode(bool multiPlayer);

        /// <summary>
        /// All start parameters arrive in one call. The psi array carries per-player start data,
        /// one entry per player.
        /// </summary>
        void StartGame(long startTick, GameStartState gameStartState, bool tutorialOn, GameMode gameMode, int reward, StageState stagestate, bool allreadyclearbonus1, bool allreadyclearbonus2, string bounsString, PlayerStartInfo[] psi);

        /// <summary>
        /// Update the player status.
        /// </summary>
        /// <returns>남은 체력반환</returns>
        int UpdateGame(long systemTick);

        bool GetIsUseYongLoh();

        /// <summary>
        /// Gets and sets and game info like tutorial or skill popup.
        /// </summary>
        IGameFacade GameFacade { get; set; }

        /// <summary>
        /// Obtains info on screen's effect position.
        /// </summary>
        /// <returns>
        /// source effect postion.
        /// </returns>
        Vector3 GetScreenEffectPos();

        /// <summary>
        /// Gets a instance with systems related with AI in this game arena.
        /// </summary>
        IPathFinder PathFinder { get; }
        /// <summary>
        /// Initializes a instance with systems related with AI in this game arena.
        /// </summary>
        void InitPathFinder(object obj);

        
        /// <summary>
        /// Returns a bool whose meaning is not documented here.
        /// </summary>
        bool ShowUI(bool show);






        /// <summary>
        /// 등록된 열거형(C로 정의)에 근거하여 스킨된 객체들을 탐색하여 용도별로 search string 을 반환한다.
        /// </summary>
        System.Collections.Generic.List<string> GetSkinedRenderables();
        System.Collections.Generic.List<string> GetDirectorCameras();
        System.Collections.Generic.List<string> GetUIs();

        void StopVibration();

        void PreloadEffects();

        bool GameSave_IsEnableContinue { get; }

        void Cheat_AddMoney(int toaddmoney);
    }
}
