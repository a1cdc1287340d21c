/*
 * Runs one arena level in this half of the partial ArenaAgent: loading the level, placing players
 * and the opening waves, stepping the game, and deciding when the level is won or lost. Initialize
 * must come first, because it creates the battle and the pads. PrepareArena then loads the level
 * data that StartGame reads, and StartGame resets clock, scores and combo meter and adds the
 * player bodies. After that, UpdateGame is called with system ticks for each step: input, players,
 * AI, movement, blows, missiles, supplies, corpses, gauge, scores, camera, then the end check. The
 * fields here (battle, scores, comboMeter, vibration, levelOver, progress) are shared with the
 * combat helpers, such as DealDamage and HitFoes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using CombatAi;
using Characters;
using Combo;
using FightInputs;
using GamePadVibration;
using PathGraphs;
using PlayerScoring;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;

namespace App.Arena
{
    /// <summary>
    /// The arena's life: level preparation and start, the game step, pause and the level's end.
    /// </summary>
    internal partial class ArenaAgent
    {
        /// <summary>
        /// How long a body lies dead before it leaves the battle (a player's ends the game).
        /// </summary>
        private const int CorpseMs = 1000;

        /// <summary>
        /// Created in Initialize, so every method that reads it needs Initialize to have run first.
        /// </summary>
        internal ArenaBattle.ArenaState battle;
        private IGameEventHandler2 eventHandler;
        private IGameFacade currentGameFacade;
        /// <summary>
        /// Each player's CharacterState is built from this progress; its maxLife sets a player's
        /// starting life and its gold is shown on money pickups.
        /// </summary>
        internal LohData progress = new LohData();
        private LevelData level = new LevelData();
        private GameSaveData.DifficultyLevel difficulty;
        private readonly ComboMeter comboMeter = new ComboMeter();
        /// <summary>
        /// Indexed by the player number from battle.PlayerIndex; SetPlayerMode keeps playerCount at
        /// 1 or 2, so two entries cover every player.
        /// </summary>
        private readonly PlayerScoreState[] scores = { new PlayerScoreState(), new PlayerScoreState() };
        /// <summary>
        /// One tracker per player, bound to that player's body in StartGame and updated in
        /// UpdatePlayer.
        /// </summary>
        private readonly TargetTracking.TargetTracker[] ringTrackers = { new TargetTracking.TargetTracker(), new TargetTracking.TargetTracker() };
        private readonly VibrationController vibration = new VibrationController();
        private int playerCount = 1;
        /// <summary>
        /// The wave index spawning starts from: StartGame sets it to reward, CheckLevelEnd moves it
        /// to the next wave with units left, and ClearCheckPoint sets it to 0.
        /// </summary>
        private int checkPoint;
        /// <summary>
        /// The system tick of the last step, so the next UpdateGame measures the real time that has
        /// passed.
        /// </summary>
        private long lastTick;
        /// <summary>
        /// Set by FinishLevel and EndCurrentLevel and cleared by StartGame; while it is set,
        /// UpdateGame steps nothing and CanCountPractice is false.
        /// </summary>
        private bool levelOver;

        public bool IsCheatMode { get; set; }

        public IGameFacade GameFacade
        {
            get { return this.currentGameFacade; }
            set
            {
                this.currentGameFacade = value;
                // The vibration controller is handed the same facade, so both always use the one
                // set here.
                this.vibration.SetGameFacade(value);
            }
        }

        public IPathFinder PathFinder
        {
            get { return PathGraph.GetInstance().GetPathFinder(); }
        }

        public bool IsPaused
        {
            get { return this.battle.paused; }
        }

        public void Initialize(IGameEventHandler2 handler)
        {
            this.eventHandler = handler;
            this.battle = new ArenaBattle.ArenaState();
            this.battle.vibration = this.vibration;
            // Builds the pads for the current player count, which keeps its default of 1 until
            // SetPlayerMode changes it.
            this.SetPlayerMode(this.playerCount > 1);
            PathGraph.GetInstance().SetPathNodes(this);
        }

        /// <summary>
        /// The path finder the AI's graph fills (a new one when none is given).
        /// </summary>
        public void InitPathFinder(object obj)
        {
            // Any obj that is not an IPathFinder, null included, gets a new PathFinder instead.
            PathGraph.GetInstance().SetPathFinder(obj as IPathFinder ?? new PathFinder());
        }

        /// <summary>
        /// One or two players, each with a pad: slot 0 and slot 1 read the first pad.
        /// </summary>
        public bool SetPlayerMode(bool multiPlayer)
        {
            this.playerCount = multiPlayer ? 2 : 1;
            // One more pad than players, because players read Pads[p + 1]. Math.Max(0, i - 1) maps
            // slots 0 and 1 to pad 0 and slot 2 to pad 1, so in two-player mode player 0 uses pad
            // 0 and player 1 uses pad 1.
            this.vibration.Pads = new FightInput[this.playerCount + 1];
            for (int i = 0; i < this.vibration.Pads.Length; i++)
            {
                this.vibration.Pads[i] = new FightInput { padEnabled = true, physicalPadIndex = VirtualGamePadManager.Instance.GetPad(Math.Max(0, i - 1)).PhysicalIndex };
            }
            return true;
        }

        public int GetPlayerCount()
        {
            return this.battle.PlayerCount;
        }

        /// <summary>
        /// Loads the level file (stage, spawn set, player starts) and builds the AI's path graph.
        /// </summary>
        public void PrepareArena(string areana, string startLocation, GameSaveData.DifficultyLevel difficultyLevel)
        {
            // The level file is named by startLocation, which is passed as both name arguments.
            this.level = Common.LoadGeneric<LevelData>(PackingOptions.Gamedata, startLocation, startLocation);
            this.difficulty = difficultyLevel;
            // The old level's units, missiles and supplies are removed before the battle is
            // pointed at the new stage.
            this.ClearUnits();
            this.battle.World.stage = this.level.stage;
            // Platform 0 becomes the current platform, and the camera collision tests below run
            // against it.
            this.battle.World.currentPlatform = this.level.stage.platforms[0];
            this.battle.spawnSet = this.level.spawnSet;
            foreach (SpawnTask task in this.level.spawnSet.spawnTasks)
            {
                task.spawnForm.Init(this.level.stage);
                // Each wave's spawn form is set up for the stage first and then for the number of
                // players.
                task.spawnForm.InitForLevel(this.playerCount);
            }
            // The AI's path graph is rebuilt from the new stage.
            PathGraph.GetInstance().BuildGraph(this.level.stage);
        }

        public void ClearCheckPoint()
        {
            this.checkPoint = 0;
        }

        /// <summary>
        /// Starts the level from the checkpoint (reward): the players at their starts (a player's
        /// health stock, where given, is that many lives' worth of life), then the waves that
        /// appear at the start.
        /// </summary>
        public void StartGame(long startTick, GameStartState gameStartState, bool tutorialOn, GameMode gameMode, int reward, StageState stagestate, bool allreadyclearbonus1, bool allreadyclearbonus2, string bounsString, PlayerStartInfo[] psi)
        {
            // Starting from startTick means the first UpdateGame measures only the time since the
            // start.
            this.lastTick = startTick;
            this.checkPoint = reward;
            this.levelOver = false;
            this.battle.paused = false;
            this.battle.time.Reset();
            this.battle.RankedPickupCount = 0;
            this.comboMeter.SetLevel(0);
            this.ClearUnits();
            this.battle.PlayerCount = this.playerCount;
            // Every player gets a CharacterState, so PlayerStates[p] exists for each p, but an
            // inactive player (psi[p].active false) gets no body.
            this.battle.PlayerStates = new CharacterState[this.playerCount];
            for (int p = 0; p < this.playerCount; p++)
            {
                this.scores[p].ResetAll();
                CharacterState state = new CharacterState(this.progress);
                this.battle.PlayerStates[p] = state;
                if (psi != null && !psi[p].active)
                {
                    continue;
                }
                // Math.Min clamps the index, so if the level has fewer starts than players, the
                // extra players share the last start.
                SpawnTask.StartPoint start = this.level.playerStarts[Math.Min(p, this.level.playerStarts.Length - 1)];
                UnitInside unit = new UnitInside();
                // Starting life is maxLife times psi's healthNum when that is above 0, otherwise
                // times 1; for example, maxLife 100 with healthNum 3 gives 300.
                unit.InitAsPlayer(this.progress.maxLife * (psi != null && psi[p].healthNum > 0 ? psi[p].healthNum : 1), (int)this.difficulty, string.Empty, UnitDB.Type.Hero);
                // In Vs mode player p's group is raised by p, so the two players land in different
                // groups; in other modes both keep the hero's group.
                unit.sideProp.group += gameMode == GameMode.Vs ? p : 0;
                unit.Init(this.level.stage);
                ActorBody body = this.battle.AddUnit(unit, start.pos, state, -1, this.eventHandler);
                body.SetDirection(start.faceDirect);
                state.BodyId = body.ID;
                state.InputDirection = start.faceDirect;
                if (psi != null)
                {
                    state.EnergyTanks = psi[p].chiNum;
                }
                this.ringTrackers[p].Assign(int.MaxValue, body);
            }
            // Spawning starts from the reward index, the same value now held in checkPoint.
            this.SpawnInitialUnits(reward);
            this.eventHandler.GameStart(gameMode == GameMode.Vs);
        }

        /// <summary>
        /// One game step: returns the game milliseconds stepped (0 while paused or over).
        /// </summary>
        public int UpdateGame(long systemTick)
        {
            // Integer division drops part-milliseconds; for example, 166,667 ticks gives 16 ms.
            // lastTick is updated before the pause check, so time spent paused is not stepped as
            // one large jump later.
            long realMs = (systemTick - this.lastTick) / TimeSpan.TicksPerMillisecond;
            this.lastTick = systemTick;
            // battle.time can also refuse to advance, and then the step does nothing and returns
            // 0.
            if (this.battle.paused || this.levelOver || !this.battle.time.Advance(realMs))
            {
                return 0;
            }
            // The step length comes from the battle clock, which can differ from realMs; input
            // timing still uses realMs.
            int ms = (int)this.battle.time.DeltaTicks;
            this.vibration.UpdateInput(this.eventHandler.GetInputManager(), this.battle.PlayerCount, (int)realMs);
            // Players choose their moves before the AI thinks, in the same step.
            for (int p = 0; p < this.battle.PlayerCount; p++)
            {
                this.UpdatePlayer(p);
            }
            // This loop runs backward because UpdateAi can remove the body at i (Parting), and
            // removing it leaves the lower indices still to visit in place.
            for (int i = this.battle.objects.Count - 1; i >= 0; i--)
            {
                ActorBody body = this.battle.objects[i];
                if (body.Follower == null && !body.life.IsEmpty)
                {
                    this.UpdateAi(body, ms);
                }
            }
            // Every body acts and moves before any blow is tested, so hits use this step's
            // positions.
            for (int i = 0; i < this.battle.objects.Count; i++)
            {
                this.battle.objects[i].AdvanceAction(ms);
                this.MoveBody(this.battle.objects[i], ms);
            }
            for (int i = 0; i < this.battle.objects.Count; i++)
            {
                this.HitFoes(this.battle.objects[i]);
            }
            // Backward, because RemoveObject(i) takes the missile out of the list being walked.
            for (int i = this.battle.missiles.Count - 1; i >= 0; i--)
            {
                if (!this.UpdateMissile(i))
                {
                    this.battle.missiles.RemoveObject(i);
                }
            }
            for (int i = this.battle.DroppedSupplies.Count - 1; i >= 0; i--)
            {
                if (!this.UpdateDroppedSupply(i))
                {
                    this.battle.DroppedSupplies.RemoveObject(i);
                }
            }
            // Only AI bodies are removed, and only once they have been dying for CorpseMs; they
            // drop loot first. Player bodies stay, so CheckLevelEnd can see their death.
            for (int i = this.battle.objects.Count - 1; i >= 0; i--)
            {
                ActorBody body = this.battle.objects[i];
                if (body.Follower == null && body.CurrentSkill.type == SkillClass.Die && body.deathTicks >= CorpseMs)
                {
                    this.DropLoot(body);
                    this.battle.RemoveUnit(body);
                }
            }
            // The HUD's perform level is written only when UpdateGauge reports true.
            if (this.comboMeter.UpdateGauge(ms) && this.eventHandler.UI != null)
            {
                this.eventHandler.UI.CurrentPerformLevel = this.comboMeter.Level;
            }
            for (int p = 0; p < this.battle.PlayerCount; p++)
            {
                this.scores[p].ElapsedTime += ms;
            }
            if (this.eventHandler.UI != null)
            {
                // The HUD shows only player 0's total.
                this.eventHandler.UI.CurrentScore = this.scores[0].TotalScore;
            }
            this.battle.camera.Update(ms, this.eventHandler.Camera);
            // The end check comes last, after dead foes were removed above.
            this.CheckLevelEnd();
            return ms;
        }

        /// <summary>
        /// The player's input direction follows the stick around the camera; the ring tracker
        /// locks the nearest outer-ring foe, else the nearest foe is the target; then the pad
        /// chooses the move (by the skill groups of version 2 units, as their bumps follow the
        /// version 2 rules).
        /// </summary>
        private void UpdatePlayer(int p)
        {
            CharacterState state = this.battle.PlayerStates[p];
            ActorBody body;
            // A missing or lifeless body skips the whole update.
            if (!this.battle.objects.GetObjectByID(state.BodyId, out body) || body.life.IsEmpty)
            {
                return;
            }
            FightInput pad = this.vibration.Pads[p + 1];
            if (state.AttractCooldown > 0)
            {
                // The cooldown drops by one per step, not by milliseconds.
                state.AttractCooldown--;
            }
            if (pad.StickStrength > 0f)
            {
                // The stick angle is turned into world space by the camera: with StickAngle at
                // PiOver2, InputDirection equals the camera's direction.
                state.InputDirection = this.eventHandler.Camera.Direction - MathHelper.PiOver2 + pad.StickAngle;
            }
            TargetTracking.TargetTracker ring = this.ringTrackers[p];
            ring.UpdateTarget();
            for (int i = 0; i < this.battle.objects.Count; i++)
            {
                // Every body is offered to the ring tracker after it updates its current target.
                ring.TryAcquire(this.battle.objects[i]);
            }
            int targetId = -1;
            body.targetAgent = ring.Target;
            // When the ring tracker has no target, the battle's own search picks one.
            if (body.targetAgent == null && this.battle.FindNewTarget(body, ref targetId))
            {
                this.battle.objects.GetObjectByID(targetId, out body.targetAgent);
            }
            if (body.targetAgent != null)
            {
                body.SetTargetDirection(Engine.Base.FastFunctions.FastAtan2(body.targetAgent.Position.Y - body.Position.Y, body.targetAgent.Position.X - body.Position.X));
            }
            // Units whose belongVersion is above 1 choose their moves with ChooseRevengeMove; all
            // others use ChooseCombatMove.
            if (body.UnitData.belongVersion > 1)
            {
                this.ChooseRevengeMove(pad, body);
            }
            else
            {
                this.ChooseCombatMove(pad, body);
            }
        }

        /// <summary>
        /// An AI unit keeps its most threatening foe as target (a new one when it has none), thinks,
        /// and goes on with its plan; its thought may clone it, send it home or call underlings.
        /// </summary>
        private void UpdateAi(ActorBody body, int ms)
        {
            int targetId = -1;
            // A new target is sought when the threat table reports a change, when there is no
            // target, or when the target has no life left.
            if ((body.Threats.UpdateCurrentTarget(ms) || body.targetAgent == null || body.targetAgent.life.IsEmpty) && this.battle.FindNewTarget(body, ref targetId))
            {
                this.battle.objects.GetObjectByID(targetId, out body.targetAgent);
            }
            switch (body.Think(ms))
            {
                case ActorBody.ActionResult.Clone:
                    this.DuplicateUnit(body);
                    break;
                case ActorBody.ActionResult.Parting:
                    this.battle.RemoveUnit(body);
                    // A parting unit is removed and returns at once, so AdvanceActPlan is not
                    // called on it.
                    return;
                case ActorBody.ActionResult.Unlock:
                    this.CallReinforcements(body);
                    break;
            }
            body.AdvanceActPlan();
        }

        /// <summary>
        /// Moves the body by its speed (a steered player's by its move vector) under gravity in the
        /// air, slowing on the ground unless it walks, stopped by walls, the floor and the stage's
        /// bounds; a stun runs down.
        /// </summary>
        private void MoveBody(ActorBody body, int ms)
        {
            // The recover timer counts down by the step and stops at 0.
            body.recoverTimer = Math.Max(0, body.recoverTimer - ms);
            if (body.Follower != null && body.CanSteer())
            {
                // A player who can steer has horizontal velocity replaced by the move vector;
                // vertical velocity is kept.
                body.Velocity.X = body.MoveVector.X;
                body.Velocity.Y = body.MoveVector.Y;
            }
            // Static units and bodies with no floor keep their position and skip the rest of this
            // method.
            if (body.UnitData.staticPos || body.Floor == null)
            {
                return;
            }
            bool airborne = body.IsAirborne;
            Vector3 force = new Vector3(0f, 0f, airborne ? -body.Floor.Gravity : 0f);
            // Gravity acts only in the air. Friction 5 applies only on the ground and only when
            // the body is not steering, so walking bodies do not slow.
            float friction = airborne || body.CanSteer() ? 0f : 5f;
            Vector3 step = Vector3.Zero;
            // ms is turned into seconds; for example, 16 ms is 0.016 s.
            Common.UpdatePos(ref step, ref body.Velocity, ref force, friction, ms * 0.001f);
            Vector2 planar = new Vector2(step.X, step.Y);
            // The floor's collision test trims only the horizontal step; the vertical step is
            // applied unchanged.
            body.Floor.CollisionTest(new Vector2(body.Position.X, body.Position.Y), ref planar, body.GetRadius());
            body.Position += new Vector3(planar.X, planar.Y, step.Z);
            Region bounds = this.battle.stage.dataProp;
            // After the move, position is clamped into the stage's min and max region on X and Y.
            body.Position.X = MathHelper.Clamp(body.Position.X, bounds.min.X, bounds.max.X);
            body.Position.Y = MathHelper.Clamp(body.Position.Y, bounds.min.Y, bounds.max.Y);
            // A body below the floor's base height is lifted onto it, and any downward speed is
            // cancelled.
            if (body.Position.Z < body.Floor.baseHeight)
            {
                body.Position.Z = body.Floor.baseHeight;
                body.Velocity.Z = Math.Max(0f, body.Velocity.Z);
            }
        }

        /// <summary>
        /// The level is won when no foe of the players is left and no wave waits (the next wave
        /// comes on when one is cleared), and lost when every player has died.
        /// </summary>
        private void CheckLevelEnd()
        {
            bool playerAlive = false;
            bool foeAlive = false;
            for (int i = 0; i < this.battle.objects.Count; i++)
            {
                ActorBody body = this.battle.objects[i];
                if (body.Follower != null)
                {
                    // A player counts as alive unless it has been dying for at least CorpseMs.
                    playerAlive |= !(body.CurrentSkill.type == SkillClass.Die && body.deathTicks >= CorpseMs);
                }
                else
                {
                    // Any non-player body in a group other than 0 or 1 counts as a foe, whatever
                    // its life.
                    foeAlive |= body.group != 0 && body.group != 1;
                }
            }
            // Loss is checked first, so a step with no living player ends in defeat even if no foe
            // is left; with no player bodies at all, that is also a loss.
            if (!playerAlive)
            {
                this.FinishLevel(false);
                return;
            }
            if (foeAlive)
            {
                return;
            }
            SpawnTask[] tasks = this.battle.spawnSet.spawnTasks;
            // This finds the first wave with units left to spawn; for example, with waves 0 and 1
            // used up and wave 2 not, next is 2, it becomes the checkpoint, and it is spawned at
            // once.
            int next = Array.FindIndex(tasks, task => task.RemainSpawnUnits() > 0);
            if (next < 0)
            {
                this.FinishLevel(true);
                return;
            }
            this.checkPoint = next;
            tasks[next].appearAtStart = true;
            this.SpawnInitialUnits(next);
        }

        /// <summary>
        /// Scores the level and tells the host it is won or over.
        /// </summary>
        private void FinishLevel(bool won)
        {
            // Set before scoring, so no later step runs.
            this.levelOver = true;
            for (int p = 0; p < this.battle.PlayerCount; p++)
            {
                this.scores[p].ComputeScores(this.level.scoreSetting);
            }
            if (!won)
            {
                this.eventHandler.GameOver();
                return;
            }
            // The clear record is built from player 0's scores only.
            GameSaveData.ClearRecord record = new GameSaveData.ClearRecord { totalScore = this.scores[0].TotalScore, timeScore = this.scores[0].TimeScore, hurtScore = this.scores[0].HurtScore };
            this.eventHandler.GameWin(null, null, record, new GameSaveData.ClearDetailsRecord(), new GameSaveData.ClearScoreCoop(), new GameSaveData.ClearScoreCoop(), 0, false);
        }

        /// <summary>
        /// Takes every unit, missile and supply out of the battle.
        /// </summary>
        private void ClearUnits()
        {
            while (this.battle.objects.Count > 0)
            {
                // Always removes the last unit, so the count falls by one each pass until the list
                // is empty.
                this.battle.RemoveUnit(this.battle.objects[this.battle.objects.Count - 1]);
            }
            while (this.battle.missiles.Count > 0)
            {
                this.battle.missiles.RemoveObject(0);
            }
            while (this.battle.DroppedSupplies.Count > 0)
            {
                this.battle.DroppedSupplies.RemoveObject(0);
            }
        }

        public void EndCurrentLevel(bool end)
        {
            // With end false, the units stay in the battle but stepping and vibration stop.
            this.levelOver = true;
            this.vibration.StopAllVibration();
            if (end)
            {
                this.ClearUnits();
            }
        }

        public void EndCurrentLevel()
        {
            this.EndCurrentLevel(true);
        }

        public void PauseArena()
        {
            this.battle.paused = true;
            this.vibration.StopAllVibration();
            this.eventHandler.GamePause();
        }

        public void ResumeFromPause()
        {
            this.battle.paused = false;
        }

        public void StopVibration()
        {
            this.vibration.StopAllVibration();
        }

        /// <summary>
        /// A player's body is alive and free to act.
        /// </summary>
        public bool IsPlayerActive()
        {
            for (int p = 0; p < this.battle.PlayerCount; p++)
            {
                ActorBody body;
                // This returns true for the first player whose body exists, has life, and reports
                // control mode 1.
                if (this.battle.objects.GetObjectByID(this.battle.PlayerStates[p].BodyId, out body) && !body.life.IsEmpty && body.GetControlMode() == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Where screen effects start: the first player.
        /// </summary>
        public Vector3 GetScreenEffectPos()
        {
            ActorBody body;
            // Gives Vector3.Zero when there is no player or player 0's body is gone.
            return this.battle.PlayerCount > 0 && this.battle.objects.GetObjectByID(this.battle.PlayerStates[0].BodyId, out body) ? body.Position : Vector3.Zero;
        }

        /// <summary>
        /// Blood drawn by a player's blow reaches the player and heals it.
        /// </summary>
        public void AbsoreBloodReach(float value, int belongEmyID)
        {
            ActorBody body;
            // Whichever body has belongEmyID gains the value; if no such body exists, nothing
            // happens.
            if (this.battle.objects.GetObjectByID(belongEmyID, out body))
            {
                body.life.Change(value);
            }
        }

        public bool IsCameraCollisionHappening(Vector2 from, ref Vector2 delta, float radius)
        {
            // CollisionTest returns a barrier index, or a negative value for no hit; it may also
            // trim delta through the ref.
            return this.battle.World.currentPlatform.CollisionTest(from, ref delta, radius) >= 0;
        }

        public bool GetCameraCollisionPlane(Vector2 from, ref Vector2 delta, float radius, ref Plane2D wall)
        {
            int barrier = this.battle.World.currentPlatform.CollisionTest(from, ref delta, radius);
            if (barrier < 0)
            {
                return false;
            }
            // The plane of the barrier that was hit is handed back to the caller.
            wall = this.battle.World.currentPlatform.barriers[barrier].plane;
            return true;
        }

        /// <summary>
        /// Shows or hides the HUD; returns whether it was shown.
        /// </summary>
        public bool ShowUI(bool show)
        {
            IGameUI ui = this.eventHandler.UI;
            if (ui == null)
            {
                return false;
            }
            // Returns the visibility from before the change.
            bool shown = ui.Visible;
            ui.Visible = show;
            return shown;
        }

        public bool GetIsUseYongLoh()
        {
            return this.level.useYongLoh;
        }

        /// <summary>
        /// The characters the level shows: the hero and every unit its waves can spawn.
        /// </summary>
        public List<string> GetSkinedRenderables()
        {
            // The hero's default resource comes first. A wave with no props counts as empty, and
            // names already listed are skipped, so each file appears once.
            List<string> files = new List<string> { ActorBody.UnitDatabase.datas[(int)UnitDB.Type.Hero].defaultResourceFile };
            foreach (SpawnTask task in this.level.spawnSet.spawnTasks)
            {
                foreach (UnitInside unit in task.spawnForm.props ?? new UnitInside[0])
                {
                    if (unit.resourceProp != null && !string.IsNullOrEmpty(unit.resourceProp.resourceName) && !files.Contains(unit.resourceProp.resourceName))
                    {
                        files.Add(unit.resourceProp.resourceName);
                    }
                }
            }
            return files;
        }

        public List<string> GetDirectorCameras()
        {
            return new List<string>(this.level.cameras);
        }

        public List<string> GetUIs()
        {
            return new List<string>(this.level.pages);
        }

        /// <summary>
        /// Makes and releases each effect the level names, so its data is loaded.
        /// </summary>
        public void PreloadEffects()
        {
            foreach (string name in this.level.effects)
            {
                // Each effect is created and released straight away, so only the loading of its
                // data remains.
                this.eventHandler.CreateEffect(name).Release();
            }
        }
    }
}
