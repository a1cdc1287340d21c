/*
 * Declares the contracts the arena's HUD is driven through, plus the tip pages, player panels and
 * effect handles it deals in. IGameUI is the centre: it makes IGameTip pages through CreateGameTip
 * and hands out IPlayerStatusUI panels by index through GetPlayerUI. IGameEffectEx extends
 * IGameEffect with identity, size and character attachment. Only signatures are given here, with
 * no behaviour of their own.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// The arena's HUD: messages, boss bars, level goals, score and cash, and the tips and player
    /// panels it owns.
    /// </summary>
    public interface IGameUI
    {
        void ShowMessage(string title, string text);
        void ShowFormattedText(string format, params object[] args);
        bool GetPaused();
        void SetPaused(bool value);
        void UpdateHud(float elapsedTime);
        void DrawHud(float elapsedTime);
        bool Visible { get; set; }

        bool BossLifeVisible { get; set; }
        /// <summary>
        /// The boss bar setters all take an index as their first argument, and SetBossCount takes a
        /// count of bars.
        /// </summary>
        void SetBossCount(int count);
        void SetBossName(int index, string name);
        void SetBossLife(int index, float ratio);
        void SetBossLifeColor(int index, Color color);
        void SetBossDeltaLife(int index, float ratio);
        void SetBossDeltaLifeColor(int index, Color color);
        void SetBossLifeOffset(int index, int offsetX, int offsetY);
        void HandleBossStateChanged(bool state);

        int CurrentScore { get; set; }
        int CurrentPerformLevel { get; set; }
        /// <summary>
        /// Besides the score object, the call hands back a screen position through posX and posY,
        /// so one call with a world position yields both.
        /// </summary>
        IDynamicScore CreateDynamicScore(Vector3 position, int score, int scoreLevel, int performLevel, out int posX, out int posY);

        bool ImageTargetVisible { get; set; }
        string ImageTargetInfo { get; set; }
        int ImageTargetMax { get; set; }
        int ImageTargetCurrent { get; set; }
        bool ObjectivesVisible { get; set; }
        int ObjectivesMax { get; set; }
        int ObjectivesCompleted { get; set; }
        bool TimeVisible { get; set; }
        int TimeLeft { get; set; }
        bool TargetsVisible { get; set; }
        int TargetsMax { get; set; }
        int TargetsCompleted { get; set; }
        /// <summary>
        /// This is write-only, like Alpha and Size on IGameTip, so nothing in these contracts can
        /// read the value back.
        /// </summary>
        float TargetsCompleteSize { set; }
        bool CurtainOn { get; set; }
        float CurtainChangeInterval { get; set; }

        void OnAccquireArchievements(int id, float progress);
        void OnHudReset();
        bool ShowCash { get; set; }
        void SetCash(int amount);

        /// <summary>
        /// The HUD makes tips, while player panels are fetched by index. Only IGameTip has a
        /// Release method among them.
        /// </summary>
        IGameTip CreateGameTip();
        IPlayerStatusUI GetPlayerUI(int index);
    }

    /// <summary>
    /// A tutorial tip page on the HUD, switched by name.
    /// </summary>
    public interface IGameTip
    {
        string Name { get; }
        bool Visible { get; set; }
        float Alpha { set; }
        int Size { set; }
        void SetRelativeLocation(int x, int y);
        bool ChangeTo(string tipname);
        void Release();
    }

    /// <summary>
    /// One player's status panel on the HUD.
    /// </summary>
    public interface IPlayerStatusUI
    {
        void Reset();
        void UpdateEnemyLife(float elapsedTime);
    }

    /// <summary>
    /// An effect handle with identity, size and attachment, as the SFX pool hands them out.
    /// </summary>
    public interface IGameEffectEx : IGameEffect
    {
        int ID { get; set; }
        string Name { get; }
        float Size { get; set; }
        float GetRotation();
        string GetAttachPoint();
        string GetActorState();
        void SetCharacter(IGameCharacter character, int attachPointIndex);
        bool SetRPC(int nameID, global::Engine.Scene.SFXNodeInstanceRPC rpc, bool record);
        void Initialize(string name);
    }
}
