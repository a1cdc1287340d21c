using System;
using System.Collections.Generic;
using System.Diagnostics;
using App.Props;
using AppHost;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Engine.Base;
using Engine.Scene;
using HurricaneX;
using HurricaneX.Game;
using HurricaneX.GameEffects;
using Microsoft.Xna.Framework;

namespace EngineHosting
{
    /// <summary>
    /// The engine host that MainGame hands to the arena: effects, static props, characters, the game
    /// camera, input, the sound listener, sounds and the game's outcome. Tick steps the scene.
    /// </summary>
    public class Camera : IGameEventHandler2
    {
        /// <summary>
        /// The last game event reported (each also reaches the game the host was built for, when
        /// it was built for MainGame).
        /// </summary>
        public enum Outcome
        {
            None,
            Started,
            Paused,
            Won,
            Over,
        }

        private readonly object frameLock = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly ViewState viewState = new ViewState();
        private readonly GameCamera camera = new GameCamera();
        private readonly Cameras.CameraController listener = new Cameras.CameraController();
        private readonly GameAnalytics analytics = new GameAnalytics();
        private readonly FastList<SfxEffect> activeEffects = new FastList<SfxEffect>(64);
        private readonly FastList<SfxEffect> triggeredEffects = new FastList<SfxEffect>(64);
        private readonly HashSet<GameTutorialType> displayedTutorials = new HashSet<GameTutorialType>();
        private readonly IGameShop gameShop;
        private IGameArena arena;
        private GameSound music;
        private float soundPlaySpeed = 1f;
        private float roomType;
        private string tutorialFile;
        private string pauseTip;
        private IGameTip tip;
        private string[] presence;
        private bool armyCalling;
        private bool armyCallDone;
        private float upsellTime;

        public Camera(IGameShop gameShop)
        {
            this.gameShop = gameShop;
        }

        public Outcome LastOutcome { get; private set; }

        public bool IsVersusMode { get; private set; }

        /// <summary>
        /// The scores of the last level won.
        /// </summary>
        public GameSaveData.ClearRecord LastClearRecord { get; private set; }

        /// <summary>
        /// Steps the scene by the time since the last tick and releases the triggered effects that
        /// have finished.
        /// </summary>
        public void Tick()
        {
            float elapsed = (float)this.clock.Elapsed.TotalSeconds;
            this.clock.Restart();
            lock (this.frameLock)
            {
                this.camera.FillViewState(this.viewState);
                GameContext.GetInstance().GetSceneHost().Scene.Update(elapsed, this.viewState);
                for (int i = this.triggeredEffects.Count - 1; i >= 0; i--)
                {
                    SfxEffect effect = this.triggeredEffects.Data[i];
                    SFXActor actor = (SFXActor)effect.Actor;
                    if (actor == null || actor.Instance.IsFinished)
                        effect.Release();
                }
            }
        }

        public void AttachArena(IGameArena arena)
        {
            this.arena = arena;
        }

        public GameAnalytics GetAnalytics()
        {
            return this.analytics;
        }

        public GameCamera GetGameCamera()
        {
            return this.camera;
        }

        /// <summary>
        /// Forgets a released effect.
        /// </summary>
        internal void RemoveEffect(SfxEffect effect)
        {
            lock (this.frameLock)
            {
                this.activeEffects.Remove(effect);
                this.triggeredEffects.Remove(effect);
            }
        }

        public void Assert(Exception err)
        {
            Log.Instance.Error("{0}", err);
        }

        public void GameStart(bool isvsmode)
        {
            this.IsVersusMode = isvsmode;
            // A level starts with no tip from the last one.
            if (this.tip != null)
            {
                this.tip.Release();
                this.tip = null;
            }
            this.LastOutcome = Outcome.Started;
            if (this.gameShop is Gameplay.MainGame game)
                game.OnGameplayEntered(null, null, 0);
        }

        public void GamePause()
        {
            this.LastOutcome = Outcome.Paused;
            if (this.gameShop is Gameplay.MainGame game)
                game.OpenPauseMenu();
        }

        public void GameOver()
        {
            this.LastOutcome = Outcome.Over;
            if (this.gameShop is Gameplay.MainGame game)
                game.OnLevelLost();
        }

        public void GameWin(string nextArena, string nextStartLocation, GameSaveData.ClearRecord clearRecord, GameSaveData.ClearDetailsRecord detailsRecord, GameSaveData.ClearScoreCoop player1, GameSaveData.ClearScoreCoop player2, int winnerIndex, bool ischallagepass)
        {
            this.LastOutcome = Outcome.Won;
            this.LastClearRecord = clearRecord;
            if (this.gameShop is Gameplay.MainGame game)
            {
                game.RecordLevelClear(nextArena, nextStartLocation, clearRecord, detailsRecord, ischallagepass, winnerIndex, player1, player2, false);
                game.OnLevelWon();
            }
        }

        public void OpenTutorial(string uiFile, bool usebigmessage)
        {
            this.tutorialFile = uiFile;
            this.ShowTip(uiFile);
        }

        public void OpenTutorial(GameTutorialType tutorialType)
        {
            this.displayedTutorials.Add(tutorialType);
            this.ShowTip(tutorialType.ToString());
        }

        public void OnShowPauseTip(string desc, bool firstgetMyArmy)
        {
            this.pauseTip = desc;
            this.ShowTip(desc);
        }

        /// <summary>
        /// The HUD's tip page of that name (a page on the game screen) takes the place of the tip
        /// shown; it shows with the tutorial on (TutorialTip.ChangeTo decides). A host with no HUD
        /// shows none.
        /// </summary>
        private void ShowTip(string name)
        {
            if (this.UI == null)
                return;
            if (this.tip == null)
                this.tip = this.UI.CreateGameTip();
            this.tip.ChangeTo(name);
        }

        public bool IsTutorialDisplayed(GameTutorialType tutorialType)
        {
            return this.displayedTutorials.Contains(tutorialType);
        }

        /// <summary>
        /// Scenes are not loaded (the scene loader is not rebuilt): the scene keeps its actors.
        /// </summary>
        public void LoadScene(string sceneName)
        {
        }

        /// <summary>
        /// A character standing in the scene under a new id.
        /// </summary>
        public IGameCharacter CreateCharacter(bool enableSnapshot, int actionCount, string name, bool useSnapShot, int version)
        {
            SceneCharacter character = new SceneCharacter(name, GameObjectIDSystem.GenerateNewID());
            lock (this.frameLock)
                character.Actor.AttachTo(GameContext.GetInstance().GetSceneHost().Scene.RootActor, -1);
            return character;
        }

        /// <summary>
        /// An effect under a new id, holding the named effect actor until it is released.
        /// </summary>
        public IGameEffect CreateEffect(string name)
        {
            SfxEffect effect = new SfxEffect(this);
            lock (this.frameLock)
            {
                effect.Initialize(name);
                effect.SetActiveEffects(this.activeEffects);
                this.activeEffects.Add(effect);
            }
            return effect;
        }

        /// <summary>
        /// The languages are not checked: the host knows no current language.
        /// </summary>
        public IGameEffect TriggerEffect(string name, Language[] activeLanguage)
        {
            return this.TriggerEffect(name);
        }

        /// <summary>
        /// An effect played once at the scene root, released by Tick when it has finished.
        /// </summary>
        public IGameEffect TriggerEffect(string name)
        {
            SfxEffect effect = (SfxEffect)this.CreateEffect(name);
            lock (this.frameLock)
            {
                effect.Activate();
                this.triggeredEffects.Add(effect);
            }
            return effect;
        }

        public IGameEffect TriggerEffect(string name, string state)
        {
            IGameEffect effect = this.TriggerEffect(name);
            effect.SwtichActorState(state);
            return effect;
        }

        public IStaticMesh CreateStaticMesh(string name)
        {
            MeshProp prop = new MeshProp(this);
            prop.LoadActor(name);
            return prop;
        }

        public float LowBloodStrength { get; set; }

        /// <summary>
        /// The drops' flight is the renderer's: each unitValue drop of totalValue (one drop when
        /// unitValue is not positive) reaches the arena at once.
        /// </summary>
        public void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float totalValue, float unitValue, int belongEmyID, int gameCharacterID)
        {
            for (float left = totalValue; left > 0f; )
            {
                float value = unitValue > 0f ? Math.Min(unitValue, left) : left;
                this.arena.AbsoreBloodReach(value, belongEmyID);
                left -= value;
            }
        }

        public void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float value, int belongEmyID, int gameCharacterID)
        {
            this.GenerateAbsoreBlood(ref pos, ref attackDir, ref color, value, value, belongEmyID, gameCharacterID);
        }

        public void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float totalValue, float unitValue, int belongEmyID, int gameCharacterID, string boneId)
        {
            this.GenerateAbsoreBlood(ref pos, ref attackDir, ref color, totalValue, unitValue, belongEmyID, gameCharacterID);
        }

        public void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float value, int belongEmyID, int gameCharacterID, string boneId)
        {
            this.GenerateAbsoreBlood(ref pos, ref attackDir, ref color, value, value, belongEmyID, gameCharacterID);
        }

        /// <summary>
        /// Named by the interface only: the class shares the name.
        /// </summary>
        IGameCamera IGameEventHandler2.Camera
        {
            get { return this.camera; }
        }

        /// <summary>
        /// No weather is simulated.
        /// </summary>
        public IGameWeather Weather
        {
            get { return null; }
        }

        public IGameShop GameShop
        {
            get { return this.gameShop; }
        }

        /// <summary>
        /// The HUD, set by whoever builds it.
        /// </summary>
        public IGameUI UI { get; set; }

        public IPlayerStatusUI GetPlayerUI(int index)
        {
            return this.UI == null ? null : this.UI.GetPlayerUI(index);
        }

        public IActor GetActorByName(string name)
        {
            IScene scene = GameContext.GetInstance().GetSceneHost().Scene;
            return scene.GetActorByName(name, scene.RootActor, true);
        }

        public void SetSoundPlaySpeed(float playSpeed)
        {
            this.soundPlaySpeed = playSpeed;
        }

        public IGameListener Listener
        {
            get { return this.listener; }
        }

        /// <summary>
        /// Starts the cue (silent when there is none).
        /// </summary>
        public IGameSound CreateSound(string name, bool enablePlaySpeedChange, bool enableFixedPlay, bool fullDynamic)
        {
            return new GameSound(GameContext.GetInstance().PlayCue(name));
        }

        /// <summary>
        /// Starts the cue as the music, in place of the music playing.
        /// </summary>
        public IGameMusic CreateMusic(string name)
        {
            this.StopMovieMusic();
            this.music = new GameSound(GameContext.GetInstance().PlayCue(name));
            return this.music;
        }

        public void StopMovieMusic()
        {
            if (this.music != null)
                this.music.Stop();
            this.music = null;
        }

        public void PlayUISound(string cueName)
        {
            GameContext.GetInstance().PlayCue(cueName);
        }

        public void SetRoomType(float roomType)
        {
            this.roomType = roomType;
        }

        /// <summary>
        /// Kept as the player's presence (no online service is reached).
        /// </summary>
        public void UpdateInGamePresenceState(string mode, string property, string value)
        {
            this.presence = new[] { mode, property, value };
        }

        /// <summary>
        /// No remote character drives effects here: the effect is made as CreateEffect makes it.
        /// </summary>
        public IGameEffect CreateEffectAndSetRPC(string effectName, int nodeId)
        {
            return this.CreateEffect(effectName);
        }

        public IGameEffect TriggerEffectAndSetRPC(string name, int nodeId)
        {
            return this.TriggerEffect(name);
        }

        public IGameInputManager GetInputManager()
        {
            return VirtualGamePadManager.Instance;
        }

        public void CallArmy(bool calling, bool doneCall)
        {
            this.armyCalling = calling;
            this.armyCallDone = doneCall;
        }

        public SoundListenerPos ListenerPos { get; set; }

        public void ActiveAchievementInGame(int index)
        {
            GameContext.GetInstance().AchievmentSystem.Active(index);
        }

        /// <summary>
        /// Counts the challenge time played (the trial's upsell box belongs to MainGame).
        /// </summary>
        public void ActiveUpsellInChallenge(float updatetime)
        {
            this.upsellTime += updatetime;
        }
    }
}
