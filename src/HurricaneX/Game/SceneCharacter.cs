using System.Collections.Generic;
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;

namespace HurricaneX.Game
{
    /// <summary>
    /// A character in the scene: its actor, skin, pose keys and the frame playing, transform,
    /// special materials and display settings, kept as state (the character renderer is not
    /// rebuilt). A pose key is one frame of the motion playing.
    /// </summary>
    public class SceneCharacter : IGameCharacter
    {
        private readonly string name;
        private readonly int id;
        private readonly CharacterActor actor = new CharacterActor();
        private readonly SpecialMaterialType[] specialMaterials = new SpecialMaterialType[4];
        private readonly bool[] specialMaterialsEnabled = new bool[4];
        private string skinName;
        private string motionName;
        private int[] poseKeys = new int[0];
        private bool[] poseMirrors = new bool[0];
        private float[] poseRotations = new float[0];
        private bool mirror;
        private int frame;
        private int frameDelay;
        private float frameTime;
        private float actionSpeed = 1f;
        private PlayMode playMode;
        private int loopStartFrame = -1;
        private int loopEndFrame = -1;
        private int endAnimation = -1;
        private int actionID0;
        private int actionID1;
        private float actionBlend;
        private float lookAtAngle;
        private Vector3 position;
        private float angle;
        private float size = 1f;
        private Vector4 borderFactor;
        private bool reflectable;
        private bool hiddenActorShown;
        private float specialMaterialFactor;
        private float deadFadeFactor;
        private int skipFrame;

        public SceneCharacter(string name, int id)
        {
            this.name = name;
            this.id = id;
            this.actor.SetName(name);
        }

        public string Name
        {
            get { return this.name; }
        }

        public int ID
        {
            get { return this.id; }
        }

        /// <summary>
        /// Takes the actor out of the scene.
        /// </summary>
        public void Release()
        {
            this.actor.DetachFromParent();
        }

        public IActor Actor
        {
            get { return this.actor; }
        }

        public void SetAction(int actionID0, int actionID1, float blend)
        {
            this.actionID0 = actionID0;
            this.actionID1 = actionID1;
            this.actionBlend = blend;
        }

        public void SetLookAtAngle(float angle)
        {
            this.lookAtAngle = angle;
        }

        /// <summary>
        /// Heights of the character's bounds at the size.
        /// </summary>
        public void CalcFrameData(float size, out FrameData frameData)
        {
            frameData.maxHeight = frameData.maxBodyHeight = this.actor.Bounds.max.Z * size;
            frameData.minHeight = frameData.minBodyHeight = this.actor.Bounds.min.Z * size;
        }

        /// <summary>
        /// Places the actor: scaled by size, turned by xAngle about Z, moved to pos.
        /// </summary>
        public void SetState(ref Vector3 pos, float xAngle, float size)
        {
            this.position = pos;
            this.angle = xAngle;
            this.size = size;
            this.actor.SetLocalTransform(Matrix.CreateScale(size) * Matrix.CreateRotationZ(xAngle) * Matrix.CreateTranslation(pos));
        }

        public void SetBorderFactor(Vector4 factor)
        {
            this.borderFactor = factor;
        }

        public bool Reflectable
        {
            set { this.reflectable = value; }
        }

        public bool EnableHPDisplay { get; set; }

        public float HPValue { get; set; }

        public float HPHeight { get; set; }

        public SpecialMaterialType GetSpecialMaterial(int slot)
        {
            return this.specialMaterials[slot];
        }

        public void AddSpecialMaterial(int slot, SpecialMaterialType type, bool enable)
        {
            this.specialMaterials[slot] = type;
            this.specialMaterialsEnabled[slot] = enable;
        }

        public void AddSpecialMaterials(bool enable)
        {
            for (int slot = 0; slot < this.specialMaterialsEnabled.Length; slot++)
                this.specialMaterialsEnabled[slot] = enable;
        }

        public void EnableSpecialMaterial(int slot, bool enable)
        {
            this.specialMaterialsEnabled[slot] = enable;
        }

        public void SetSpecialMaterialFactor(float factor)
        {
            this.specialMaterialFactor = factor;
        }

        public void SetDeadFadeFactor(float factor)
        {
            this.deadFadeFactor = factor;
        }

        public bool EnablePhantom { get; set; }

        public bool EnableHidenActorShow
        {
            set { this.hiddenActorShown = value; }
        }

        public void ChangeSkin(string skinName)
        {
            this.skinName = skinName;
        }

        /// <summary>
        /// Starts the named motion from its first frame.
        /// </summary>
        public void PlayMotion(string motionID)
        {
            this.motionName = motionID;
            this.frame = 0;
            this.frameTime = 0f;
        }

        public void SetLoopAnimation(int startFrame, int endFrame)
        {
            this.loopStartFrame = startFrame;
            this.loopEndFrame = endFrame;
        }

        public void SetEndAnimation(int endAnimation)
        {
            this.endAnimation = endAnimation;
        }

        public void RemoveLoopAnimation()
        {
            this.loopStartFrame = -1;
            this.loopEndFrame = -1;
        }

        public void GetLoopFrame(out int startFrame, out int endFrame)
        {
            startFrame = this.loopStartFrame;
            endFrame = this.loopEndFrame;
        }

        public void ChangePoseKeyIndex(string animationName, int[] poseindex, bool[] mirror, float[] rotation, int startframe, bool ismirror)
        {
            this.ChangePoseKeyIndex(animationName, poseindex, mirror, rotation, startframe, ismirror, true);
        }

        /// <summary>
        /// Plays the pose keys from startframe; immediately starts that frame's delay now, otherwise
        /// the time already spent in the current frame counts towards it.
        /// </summary>
        public void ChangePoseKeyIndex(string animationName, int[] poseindex, bool[] mirror, float[] rotation, int startframe, bool ismirror, bool immediately)
        {
            this.motionName = animationName;
            this.poseKeys = poseindex;
            this.poseMirrors = mirror;
            this.poseRotations = rotation;
            this.mirror = ismirror;
            this.frame = startframe;
            if (immediately)
                this.frameTime = 0f;
        }

        public void ChangeToFrame(int startframe)
        {
            this.frame = startframe;
            this.frameTime = 0f;
        }

        /// <summary>
        /// Advances one frame per frame delay (ms, scaled by the action speed) once the halt time
        /// has run out; past the loop end it goes back to the loop start, and past the last key it
        /// wraps (Loop) or holds (Once).
        /// </summary>
        public void UpdateMotion(int passtime)
        {
            if (this.HaltTime > 0f)
            {
                this.HaltTime -= passtime * 0.001f;
                return;
            }
            this.frameTime += passtime * this.actionSpeed;
            while (this.frameDelay > 0 && this.frameTime >= this.frameDelay)
            {
                this.frameTime -= this.frameDelay;
                this.frame++;
                if (this.loopEndFrame >= 0 && this.frame > this.loopEndFrame)
                    this.frame = this.loopStartFrame;
                else if (this.frame >= this.poseKeys.Length)
                    this.frame = this.playMode == PlayMode.Loop ? 0 : this.poseKeys.Length - 1;
            }
        }

        public void SetPlayMode(PlayMode playmode)
        {
            this.playMode = playmode;
        }

        public void SetFrameDelay(int framedelay)
        {
            this.frameDelay = framedelay;
        }

        public void SetActionSpeed(float speed)
        {
            this.actionSpeed = speed;
        }

        public int GetActionFrame()
        {
            return this.frame;
        }

        /// <summary>
        /// A motion played once has ended on its last key.
        /// </summary>
        public bool IsAnimationEnd()
        {
            return this.playMode == PlayMode.Once && this.frame >= this.poseKeys.Length - 1;
        }

        public float HaltTime { get; set; }

        public int SkipFrame
        {
            set { this.skipFrame = value; }
        }

        /// <summary>
        /// The character's bounds in the world.
        /// </summary>
        public AABB GetAABB()
        {
            AABB bounds;
            bounds.min = this.position + this.actor.Bounds.min * this.size;
            bounds.max = this.position + this.actor.Bounds.max * this.size;
            return bounds;
        }

        /// <summary>
        /// The pose key (motion frame) playing, or -1 before any.
        /// </summary>
        public int CurrentPoseKey
        {
            get { return this.frame >= 0 && this.frame < this.poseKeys.Length ? this.poseKeys[this.frame] : -1; }
        }
    }

    /// <summary>
    /// A character's actor: attach points (bones that effects follow) by name and the character's
    /// local bounds, both given by what loads the character.
    /// </summary>
    public class CharacterActor : RenderableActor
    {
        private readonly List<string> attachPointNames = new List<string>();
        private readonly List<Matrix> attachPointTransforms = new List<Matrix>();

        /// <summary>
        /// No mesh loader gives real bounds, so every character stands in as a placeholder body
        /// 1.8 high, its feet at the origin.
        /// </summary>
        public AABB Bounds = new AABB { min = new Vector3(-0.4f, -0.4f, 0f), max = new Vector3(0.4f, 0.4f, 1.8f) };

        public void AddAttachPoint(string name, Matrix local)
        {
            this.attachPointNames.Add(name);
            this.attachPointTransforms.Add(local);
        }

        public override int GetAttachPointNum()
        {
            return this.attachPointNames.Count;
        }

        public override string GetAttachPointName(int index)
        {
            return this.attachPointNames[index];
        }

        /// <summary>
        /// ID is the string hash of the point's name.
        /// </summary>
        public override int GetAttachPointIndexByID(int ID)
        {
            return this.attachPointNames.FindIndex(name => Utility.GetStringHash(name) == ID);
        }

        public override Matrix GetGlobalTransformByAttachPoint(int attachPointIndex)
        {
            if (attachPointIndex < 0 || attachPointIndex >= this.attachPointTransforms.Count)
                return this.GetGlobalTransform();
            return this.attachPointTransforms[attachPointIndex] * this.GetGlobalTransform();
        }
    }
}
