using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Gameplay;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hurricane.Tests
{
    /// <summary>
    /// The game started as Main starts it, under Xvfb, driven frame by frame from a component:
    /// keys are pressed through the keyboard state MonoGame reads.
    /// </summary>
    [Collection("GraphicsDevice")]
    public partial class MainGameTests
    {
        private const int MaxFrames = 1200;

        /// <summary>
        /// Runs a game until the script, asked once a frame after the game's own update, answers
        /// true (then the game is told to exit) or the game exits by itself.
        /// </summary>
        private static MainGame RunGame(Func<MainGame, int, bool> script)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            MainGame game = new MainGame(new string[0]);
            game.Components.Add(new Driver(game, script));
            game.Run();
            // The game's update loop runs on its own thread for the life of the process; with no
            // engine host it ticks nothing, so the scene the other tests share is left alone.
            typeof(MainGame).GetField("engineHost", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, null);
            return game;
        }

        private sealed class Driver : GameComponent
        {
            private readonly Func<MainGame, int, bool> script;
            private int frame;

            public Driver(MainGame game, Func<MainGame, int, bool> script)
                : base(game)
            {
                this.script = script;
            }

            public override void Update(GameTime gameTime)
            {
                MainGame game = (MainGame)this.Game;
                Press();
                if (this.script(game, this.frame++) || this.frame > MaxFrames)
                {
                    game.Exit();
                }
            }
        }

        /// <summary>
        /// Holds the keys down from the next frame's keyboard read (none: all up).
        /// </summary>
        private static void Press(params Keys[] keys)
        {
            FieldInfo field = typeof(Keyboard).GetFields(BindingFlags.Static | BindingFlags.NonPublic).First(f => f.FieldType == typeof(List<Keys>));
            List<Keys> down = (List<Keys>)field.GetValue(null);
            down.Clear();
            down.AddRange(keys);
        }

        private static T Field<T>(MainGame game, string name)
        {
            return (T)typeof(MainGame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        }

        private static GameStates.GamePhase Phase(MainGame game)
        {
            return Field<GameStates.GamePhase>(game, "currentPhase");
        }

        private static int Selected(MainGame game)
        {
            return Field<MenuScreen>(game, "mainMenu").Selected;
        }

        private static bool BoxShown(MainGame game)
        {
            return game.IsReady && Field<ScreenBase>(game, "messageDialog").IsActive();
        }

        /// <summary>
        /// Whether the main menu is up and takes input (no scene change or box over it).
        /// </summary>
        private static bool MenuReady(MainGame game)
        {
            return Phase(game) == GameStates.GamePhase.MainMenu && game.IsReady && !Field<ScreenBase>(game, "animationPlayer").IsActive() && !BoxShown(game);
        }

        /// <summary>
        /// The bodies' characters and shadows leave the shared scene; returns the arena.
        /// </summary>
        private static App.Arena.ArenaAgent LeaveScene(MainGame game)
        {
            App.Arena.ArenaAgent arena = (App.Arena.ArenaAgent)Field<com.talrerex.HurricaneXOL.Protocols.IGameArena>(game, "arena");
            for (int i = 0; i < arena.battle.objects.Count; i++)
            {
                arena.battle.objects[i].shadowMesh.DeAttachToScene();
                arena.battle.objects[i].Character.Release();
            }
            return arena;
        }

        [Fact]
        public void BootsToTheMainMenu()
        {
            MainGame game = RunGame((g, frame) => MenuReady(g));
            Assert.Equal(GameStates.GamePhase.MainMenu, Phase(game));
            Assert.Equal(0, Selected(game));
        }

        /// <summary>
        /// Down, up and down again move the selection; confirming Quit opens the box, and back
        /// closes it with the menu as it was.
        /// </summary>
        [Fact]
        public void KeysMoveTheSelectionConfirmAndBackReturns()
        {
            Keys[] script = { Keys.Down, Keys.None, Keys.Up, Keys.None, Keys.Down, Keys.None, Keys.Down, Keys.None, Keys.Down, Keys.None, Keys.Down, Keys.None, Keys.Down, Keys.None, Keys.Enter, Keys.None, Keys.X, Keys.None };
            int[] selected = new int[script.Length];
            bool[] boxShown = new bool[script.Length];
            int step = -1;
            MainGame game = RunGame((g, frame) =>
            {
                if (step < 0 && !MenuReady(g))
                {
                    return false;
                }
                if (step >= 0)
                {
                    selected[step] = Selected(g);
                    boxShown[step] = BoxShown(g);
                }
                if (++step == script.Length)
                {
                    return true;
                }
                Press(script[step]);
                return false;
            });
            Assert.Equal(new[] { 1, 1, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 5, 5, 5, 5 }, selected);
            Assert.True(boxShown[14]);
            Assert.False(boxShown[16]);
            Assert.Equal(GameStates.GamePhase.MainMenu, Phase(game));
        }

        /// <summary>
        /// Quit, confirmed: the game leaves its loop on its own, through OnFormClosed (volumes
        /// back to full) and EndRun (the program after it started).
        /// </summary>
        [Fact]
        public void QuitEndsTheGame()
        {
            AppHost.GameContext.GetInstance().GameSaveData.VoiceLevel = 0.5f;
            Keys[] script = { Keys.Up, Keys.None, Keys.Enter, Keys.None, Keys.Enter };
            int step = -1;
            MainGame game = RunGame((g, frame) =>
            {
                if (step < 0 && !MenuReady(g))
                {
                    return false;
                }
                if (step < script.Length - 1)
                {
                    Press(script[++step]);
                }
                return false;
            });
            Assert.Equal(GameStates.GamePhase.Exit, Phase(game));
            Assert.Equal(1f, AppHost.GameContext.GetInstance().GameSaveData.VoiceLevel);
        }

        /// <summary>
        /// Play, then Story (each first on its menu): the first level of the story's catalog loads
        /// and the arena steps with the player standing in it.
        /// </summary>
        /// <summary>
        /// A script that chooses Play, then Story (each first on its menu), and answers whether the
        /// fight has stepped.
        /// </summary>
        private static Func<MainGame, bool> IntoTheStory()
        {
            Func<MainGame, bool> menus = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Enter));
            return g => menus(g) && Fighting(g);
        }

        [Fact]
        public void PlayThenStoryStartsTheFightWithThePlayerInIt()
        {
            Func<MainGame, bool> story = IntoTheStory();
            MainGame game = RunGame((g, frame) => story(g));
            App.Arena.ArenaAgent arena = LeaveScene(game);
            Assert.Equal(GameStates.GamePhase.Playing, Phase(game));
            Assert.Equal(1, arena.GetPlayerCount());
            Assert.True(arena.battle.objects.GetObjectByID(arena.battle.PlayerStates[0].BodyId, out CombatAi.ActorBody player));
            Assert.False(player.life.IsEmpty);
        }

        /// <summary>
        /// Back (Backspace) in the fight is no key of the scene's: its actors stay.
        /// </summary>
        [Fact]
        public void BackInTheFightLeavesTheSceneWhole()
        {
            Func<MainGame, bool> story = IntoTheStory();
            var root = AppHost.GameContext.GetInstance().GetSceneHost().Scene.RootActor;
            int before = -1;
            int frames = 0;
            MainGame game = RunGame((g, frame) =>
            {
                if (before < 0 && story(g))
                {
                    before = root.GetChildNum();
                    Press(Keys.Back);
                }
                return before >= 0 && ++frames == 5;
            });
            int after = root.GetChildNum();
            LeaveScene(game);
            Assert.True(before > 0);
            Assert.Equal(before, after);
        }

        /// <summary>
        /// Play, then Story, then the player stands idle and falls: the loss panel shows, and its
        /// second item (Main menu) leads back to the main menu.
        /// </summary>
        [Fact]
        public void AFallenPlayerReachesTheMainMenuThroughTheLossPanel()
        {
            Func<MainGame, bool> script = Choose((GameStates.GamePhase.MainMenu, Keys.Enter), (GameStates.GamePhase.PlaySelect, Keys.Enter), (GameStates.GamePhase.Defeat, Keys.Down), (GameStates.GamePhase.Defeat, Keys.Enter));
            bool panelShown = false;
            MainGame game = RunGame((g, frame) =>
            {
                panelShown |= Phase(g) == GameStates.GamePhase.Defeat && Field<ScreenBase>(g, "achievementTracker").IsActive();
                return script(g) && MenuReady(g);
            });
            LeaveScene(game);
            Assert.True(panelShown);
            Assert.Equal(GameStates.GamePhase.MainMenu, Phase(game));
            Assert.False(Field<ScreenBase>(game, "achievementTracker").IsActive());
        }
    }
}
