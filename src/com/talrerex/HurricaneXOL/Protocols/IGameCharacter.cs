using System;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Plane = Microsoft.Xna.Framework.Plane;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Interface for game character.
    /// </summary>
    public interface IGameCharacter
    {
        /// <summary>
        /// Obtains name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Obtains a instance of a character.
        /// </summary>
        int ID { get; }
        /// <summary>
        /// Releases the content of its character.
        /// </summary>
        void Release();

        /// <summary>
        /// Obtains action(animation) instance of a character.
        /// </summary>
        HurricaneXOL.Engine.IActor Actor { get; }

        /// <summary>
        /// Pauses character's action.
        /// </summary>
        void SetAction(int actionID0, int actionID1, float blend);

        /// <summary>
        /// Change Character's look at direction.
        /// </summary>
        void SetLookAtAngle(float angle);

        /// <summary>
        /// Obtains a frame data corresponding to character size settings.
        /// </summary>
        void CalcFrameData(float size, out FrameData frameData);

        /// <summary>
        /// Obtains position, direction and scale of character.
        /// </summary>
        void SetState(ref Vector3 pos, float xAngle, float size);

        /// <summary>
        /// Sets factor for border line calculation.
        /// </summary>
        void SetBorderFactor(Vector4 factor);

        /// <summary>
        /// assigns render method as deflectable.
        /// </summary>
        bool Reflectable { set; }

        /// <summary>
        /// assigns HP unable to be displayed.
        /// </summary>
        bool EnableHPDisplay { get; set; }

        /// <summary>
        /// assigns HP
        /// </summary>
        float HPValue { get; set; }

        /// <summary>
        /// Sets the height of HP position.
        /// </summary>
        float HPHeight { get; set; }

        /// <param name="slot">slot index. (0:Meat, 1:Weapon, 2:Head, 3:BackItem)</param>
        SpecialMaterialType GetSpecialMaterial(int slot);

        /// <summary>
        /// Slot indexes follow GetSpecialMaterial: 0 Meat, 1 Weapon, 2 Head, 3 BackItem.
        /// </summary>
        void AddSpecialMaterial(int slot, SpecialMaterialType type, bool enable);

        void AddSpecialMaterials(bool enable);

        void EnableSpecialMaterial(int slot, bool enable);

        void SetSpecialMaterialFactor(float factor);

        /// <summary>
        /// The factor drives the fade-out when a character dies.
        /// </summary>
        void SetDeadFadeFactor(float factor);

        bool EnablePhantom { get; set; }

        bool EnableHidenActorShow { set; }

        /// <summary>
        /// Changes the character's skin
        /// </summary>
        /// <param name="skinName">skin name to be applied. Refer to AppConstant.ResourceName or SkinConstants</param>
        void ChangeSkin(string skinName);

        /// <summary>
        /// CategoryType에 따라 파일내에서 사용가능한 세가지 간이 형태의 모션을 재생한다. (AnimationHelper.RandomPickup 참고)
        /// </summary>
        void PlayMotion(string motionID);

        /// <summary>
        /// Sets start frame and end frame of loop position.
        /// </summary>
        /// <param name="startFrame">any value</param>
        /// <param name="endFrame">any value</param>
        void SetLoopAnimation(int startFrame, int endFrame);

        /// <summary>
        /// Sets the animation to run when the current one ends, identified by integer.
        /// </summary>
        void SetEndAnimation(int endAnimation);

        /// <summary>
        /// Remove loop settings.
        /// </summary>
        void RemoveLoopAnimation();

        /// <summary>
        /// Gets loop frames of starting frame and end frame.
        /// </summary>
        void GetLoopFrame(out int startFrame, out int endFrame);

        /// <summary>
        /// The poseindex, mirror and rotation arrays are parallel, one entry per pose key, so their
        /// lengths should match.
        /// </summary>
        void ChangePoseKeyIndex(string animationName, int[] poseindex, bool[] mirror, float[] rotation, int startframe, bool ismirror);

        /// <summary>
        /// Same as the shorter overload plus "immediately", which chooses whether the change
        /// applies at once.
        /// </summary>
        void ChangePoseKeyIndex(string animationName, int[] poseindex, bool[] mirror, float[] rotation, int startframe, bool ismirror, bool immediately);

        void ChangeToFrame(int startframe);

        /// <summary>
        /// Refreshes stats of pose in this character.
        /// </summary>
        void UpdateMotion(int passtime);

        /// <summary>
        /// 해당 Action의 Play Mode 지정
        /// </summary>
        void SetPlayMode(PlayMode playmode);

        /// <summary>
        /// 프레임 지연
        /// </summary>
        void SetFrameDelay(int framedelay);

        /// <summary>
        /// Action Play Speed 설정
        /// </summary>
        void SetActionSpeed(float speed);

        /// <summary>
        /// 현재 실행중인 Animation의 Frame
        /// </summary>
        int GetActionFrame();

        /// <summary>
        /// Used with GetActionFrame to detect that a non-looping action has finished.
        /// </summary>
        bool IsAnimationEnd();

        /// <summary>
        /// HaltTime and SkipFrame control pausing or advancing playback.
        /// </summary>
        float HaltTime { get; set; }

        int SkipFrame { set; }

        /// <summary>
        /// Returns the character's axis-aligned bounds.
        /// </summary>
        HurricaneXOL.Base.AABB GetAABB();

    }
}
