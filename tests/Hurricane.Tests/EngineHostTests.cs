/*
 * Drives the engine host through its game-facing interfaces against the process-wide GameContext:
 * effects, static props, characters, camera projection, keyboard input, pad vibration and the
 * audio listener. Each test works through one Camera host and the scene root taken from the
 * context. The constructor points FileSystem at the Content folder beside the test binaries before
 * any test body loads assets. Tests that press keys on the shared virtual pad clear it at the end,
 * so later tests start with no held buttons.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AppHost;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Engine.Scene;
using FightInputs;
using GamePadVibration;
using HurricaneX.Game;
using HurricaneX.GameEffects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Sessions;
using Xunit;
using Kind = Sessions.SessionRecord.EffectEventKind;

namespace Hurricane.Tests
{
    public class EngineHostTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own host; the scene and its
        /// root come from the shared context and are the same across tests.
        /// </summary>
        private readonly EngineHosting.Camera host = new EngineHosting.Camera(null);
        /// <summary>
        /// Expected parent of anything attached straight to the scene.
        /// </summary>
        private readonly IActor root = GameContext.GetInstance().GetSceneHost().Scene.RootActor;

        public EngineHostTests()
        {
            // MapCategories runs after BaseRoot is set, so the mapping uses this folder.
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            FileSystem.Instance.MapCategories();
        }

        [Fact]
        public void EffectsActivateAttachChangeReleaseAndTriggeredOnesAreReleasedWhenFinished()
        {
            // The "hand" point is one unit up Z from the actor origin, so an effect attached there
            // after placing the hero at (5,0,0) with scale 1 should sit at (5,0,1).
            SceneCharacter hero = (SceneCharacter)this.host.CreateCharacter(false, 0, "hero", false, 1);
            ((CharacterActor)hero.Actor).AddAttachPoint("hand", Matrix.CreateTranslation(0, 0, 1));
            Vector3 at = new Vector3(5, 0, 0);
            hero.SetState(ref at, 0f, 1f);
            SfxEffect first = (SfxEffect)this.host.CreateEffect("placeholder");
            SfxEffect effect = (SfxEffect)this.host.CreateEffect("placeholder");
            // Effect IDs rise in creation order; first exists only for this comparison.
            Assert.True(effect.ID > first.ID);
            first.Release();
            SFXActor actor = (SFXActor)effect.Actor;
            effect.AttachTo(hero, "hand");
            effect.Activate();
            Assert.True(effect.IsActive);
            Assert.Same(hero.Actor, actor.GetParent());
            // (5,0,0) from the hero plus (0,0,1) from the attach point.
            Assert.Equal(new Vector3(5, 0, 1), actor.GetGlobalTransform().Translation);
            effect.SwtichActorState("Burst");
            Assert.Equal("Burst", effect.GetActorState());
            effect.Release();
            // Release detaches and deactivates the actor, and the next request for the same effect
            // name hands back this very actor, so released actors are reused.
            Assert.Null(actor.GetParent());
            Assert.False(actor.IsActive);
            Assert.Same(actor, GameContext.GetInstance().CreateSfxActor("placeholder"));
            // The state switch records no event; only attach, activate and release appear, in call
            // order.
            Kind[] kinds = GameContext.GetInstance().GetSession().Record.Events.Where(e => e.EffectID == effect.ID).Select(e => e.Kind).ToArray();
            Assert.Equal(new[] { Kind.Attached, Kind.Activated, Kind.Released }, kinds);

            // Written under Content/Sfx so TriggerEffect can load it by name; the finally block
            // deletes it so reruns start clean.
            string path = AppContext.BaseDirectory + "Content/Sfx/host-once.xml";
            File.WriteAllText(path, "<SFXSystem fps='25' defaultState='On'><Node nodeID='1' nodeName='root' active='true' firstChild='-1' childNum='0' generateNum='1' " +
                "generateLimit='1' generateLifeMin='2' generateLifeMax='2' particleSystemIndex='-1' fullscreenEffectIndex='-1' lightIndex='-1' appearanceIndex='-1' soundIndex='-1'/></SFXSystem>");
            try
            {
                IGameEffect looping = this.host.TriggerEffect("placeholder");
                IGameEffect once = this.host.TriggerEffect("host-once");
                Assert.True(once.IsActive);
                // A triggered effect with no owner hangs under the scene root.
                Assert.Same(this.root, once.Actor.GetParent());
                Stopwatch clock = Stopwatch.StartNew();
                // The 3 s cap turns a host that never releases the effect into a failed assert
                // instead of a hung test; the sleep spaces ticks out in real time.
                while (once.IsValid && clock.ElapsedMilliseconds < 3000)
                {
                    this.host.Tick();
                    Thread.Sleep(5);
                }
                // Two frames of life, then released by the host; the placeholder lives on.
                Assert.False(once.IsValid);
                Assert.True(looping.IsValid);
                // The looping effect is released by hand, as nothing else would end it.
                looping.Release();
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StaticPropAttachesUnderTheSceneRootAndDetaches()
        {
            // The mesh is created by this name and found again below by the same name.
            IStaticMesh prop = this.host.CreateStaticMesh("59506");
            // The scene root is the top of the tree and has no parent.
            Assert.Null(this.root.GetParent());
            prop.AttachToScene();
            IActor actor = this.host.GetActorByName("59506");
            Assert.Same(this.root, actor.GetParent());
            Assert.True(actor.IsEnabled());
            // An attached prop is enabled and its renderable is not frozen.
            Assert.False(((RenderableActor)actor).Renderable.IsFrozen());
            prop.DeAttachToScene();
            Assert.Null(actor.GetParent());
        }

        [Fact]
        public void CharacterPoseFrameAndTransformFollowTheirSetters()
        {
            // A new character is parented under the scene root as soon as it is created.
            IGameCharacter character = this.host.CreateCharacter(false, 0, "rival", false, 1);
            Assert.Same(this.root, character.Actor.GetParent());
            // Keys 5, 6, 7 starting at index 1 put the character on frame 1, pose key 6.
            character.ChangePoseKeyIndex("walk", new[] { 5, 6, 7 }, new bool[3], new float[3], 1, false);
            Assert.Equal(1, character.GetActionFrame());
            Assert.Equal(6, ((SceneCharacter)character).CurrentPoseKey);
            // A delay of 100 at speed 2 gives 50 per frame, so UpdateMotion(50) moves from frame 1
            // to frame 2, key 7.
            character.SetFrameDelay(100);
            character.SetActionSpeed(2f);
            character.UpdateMotion(50);
            Assert.Equal(7, ((SceneCharacter)character).CurrentPoseKey);
            // Loop play wraps past the last key; Once holds it and reports the end.
            character.UpdateMotion(50);
            // Another 50 steps past frame 2 and Loop wraps to 0.
            Assert.Equal(0, character.GetActionFrame());
            character.SetPlayMode(PlayMode.Once);
            character.HaltTime = 0.1f;
            character.UpdateMotion(100);
            // With HaltTime set, this 100 leaves the frame at 0.
            Assert.Equal(0, character.GetActionFrame());
            character.UpdateMotion(200);
            // 200 at 50 per frame would be four frames, but Once stops at the last one, 2.
            Assert.Equal(2, character.GetActionFrame());
            Assert.True(character.IsAnimationEnd());
            Vector3 at = new Vector3(1, 2, 3);
            character.SetState(ref at, MathHelper.PiOver2, 2f);
            Matrix world = character.Actor.GetGlobalTransform();
            Assert.Equal(at, world.Translation);
            // A quarter turn maps unit X to unit Y, and scale 2 doubles it.
            Assert.Equal(new Vector3(0, 2, 0), Vector3.TransformNormal(Vector3.UnitX, world), new Vector3Comparer());
        }

        [Fact]
        public void CameraProjectsAheadToTheCentreAndRightToTheRightHalf()
        {
            GameCamera camera = this.host.GetGameCamera();
            Vector3 at = new Vector3(0, 0, 2), angle = new Vector3(0, MathHelper.PiOver2, 0);
            camera.SetState(ref at, ref angle);
            // The host's camera reports the Y angle as its direction.
            Assert.Equal(MathHelper.PiOver2, ((IGameEventHandler2)this.host).Camera.Direction, 4);
            Vector2 ahead, right;
            camera.GetScreenPosition(new Vector3(0, 10, 2), out ahead);
            camera.GetScreenPosition(new Vector3(3, 10, 2), out right);
            // A point straight ahead along +Y at the camera's height lands at the screen centre,
            // in 0 to 1 screen units.
            Assert.Equal(0.5f, ahead.X, 4);
            Assert.Equal(0.5f, ahead.Y, 4);
            // 3 units toward +X lands right of centre at the same height.
            Assert.InRange(right.X, 0.6f, 1f);
            Assert.Equal(0.5f, right.Y, 4);
        }

        [Fact]
        public void HeldKeyReadsPressedThenPressingUntilCleared()
        {
            VirtualGamePad pad = VirtualGamePadManager.Instance.GetPad(0);
            IGameInput input = this.host.GetInputManager().GetUserInput(0);
            pad.Update(new KeyboardState(Keys.Up), new GamePadState());
            // Keys.Up reads as key 2; its first frame counts as pressed.
            Assert.True(input.GetKeyPressed(2));
            for (int frame = 0; frame < 3; frame++)
                pad.Update(new KeyboardState(Keys.Up), new GamePadState());
            // After three more held frames it is pressing, no longer pressed.
            Assert.False(input.GetKeyPressed(2));
            Assert.True(input.GetKeyPressing(2));
            Assert.False(input.GetKeyPressedOrPressing(3));
            // Clear drops the held state even though the pad still shows Up.
            input.Clear();
            Assert.False(input.GetKeyPressedOrPressing(2));

            // The profile's button state keeps a pressed left trigger beside its slot.
            pad.Update(new KeyboardState(Keys.D2), new GamePadState());
            Game.Input.InputState state = GameContext.GetInstance().GetMC().GetProfile().GetInputState();
            Assert.True(state.LeftTrigger);
            Assert.Equal(0, state.GetSlot());
            // Leaves the shared pad idle for later tests.
            pad.Clear();
        }

        [Fact]
        public void PadStatesFollowPressesAndRumbleFadesOverItsTime()
        {
            VirtualGamePad pad = VirtualGamePadManager.Instance.GetPad(0);
            VibrationController controller = new VibrationController();
            // Two slots: 0 shared and 1 for the first player.
            controller.Pads = new[] { new FightInput(), new FightInput() };
            controller.SetGameFacade(GameContext.GetInstance());
            // Each step presses the given keys for one frame, updates player 1 with 50 per frame,
            // and reads button A, which Keys.Z drives.
            Func<Keys[], ButtonStateValue> step = keys =>
            {
                pad.Update(new KeyboardState(keys), new GamePadState());
                controller.UpdateInput(this.host.GetInputManager(), 1, 50);
                return controller.Pads[1].pad2ButtonPressState[(int)com.talrerex.HurricaneXOL.GameLogic.ControlDB.Button.A];
            };
            // Empty frames first, so no earlier press falls inside the double-tap window.
            for (int frame = 0; frame < 6; frame++)
                step(new Keys[0]);
            Assert.Equal(ButtonStateValue.Press, step(new[] { Keys.Z }));
            Assert.Equal(ButtonStateValue.Hold, step(new[] { Keys.Z }));
            Assert.Equal(ButtonStateValue.Release, step(new Keys[0]));
            Assert.Equal(ButtonStateValue.None, step(new Keys[0]));
            // A press soon after a release reads as a double tap.
            Assert.Equal(ButtonStateValue.DoubleTap, step(new[] { Keys.Z }));
            Assert.Equal(ButtonStateValue.Release, step(new Keys[0]));

            // Slot 0 rumbles the first player's pad, as its input reads that player.
            controller.Pads[0].padEnabled = true;
            controller.Pads[0].physicalPadIndex = 0;
            // Duration 100 drops by the 50 of each update, reaching 0 after two steps.
            controller.SetVibration(0, 1f, 0.5f, 100);
            Assert.Equal(100, controller.Pads[0].vibrationDuration);
            step(new Keys[0]);
            Assert.Equal(50, controller.Pads[0].vibrationDuration);
            step(new Keys[0]);
            Assert.Equal(0, controller.Pads[0].vibrationDuration);
            pad.Clear();
        }

        [Fact]
        public void ListenerSitsAboveThePositionLookingDownAlongTheHeading()
        {
            Vector3 position = new Vector3(1, 2, 3), forward = new Vector3(0, 4, 9), velocity = new Vector3(1, 0, 0);
            this.host.Listener.SetState(ref position, ref forward, ref velocity);
            Microsoft.Xna.Framework.Audio.AudioListener listener = GameContext.GetInstance().GetAudioListener();
            // The listener sits 2 units above the given position.
            Assert.Equal(new Vector3(1, 2, 5), listener.Position);
            // Only forward's heading is used, here +Y, pitched down 30°; its Z of 9 does not tilt
            // it.
            Vector3 expected = new Vector3(0, (float)Math.Cos(MathHelper.ToRadians(30)), -(float)Math.Sin(MathHelper.ToRadians(30)));
            Assert.Equal(expected, listener.Forward, new Vector3Comparer());
            Assert.Equal(Vector3.UnitZ, listener.Up);
            Assert.Equal(velocity, listener.Velocity);
        }

        private class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
        {
            public bool Equals(Vector3 a, Vector3 b)
            {
                // Equal within 1e-4 in distance, to absorb float rounding.
                return Vector3.Distance(a, b) < 1e-4f;
            }

            public int GetHashCode(Vector3 v)
            {
                // A constant hash sends every vector to Equals, since near-equal vectors cannot be
                // given matching hashes.
                return 0;
            }
        }
    }
}
