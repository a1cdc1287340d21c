using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Plane = Microsoft.Xna.Framework.Plane;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using Ray = Microsoft.Xna.Framework.Ray;

namespace com.talrerex.HurricaneXOL.Protocols
{
	/// <summary>
    /// Interface for using effect in Game.
	/// </summary>
	public interface IGameEffect
	{
        /// <summary>
        /// Releases the content of its effect.
        /// </summary>
        void Release();

		/// <summary>
		/// Swaps the resource this effect plays. The bool result reports whether the change
		/// succeeded.
		/// </summary>
		bool ChangeTo(string newEffect, bool startImmediately);
        /// <summary>
        /// Activates sepecific effect if it's not active state.
        /// </summary>
		void Activate();
        /// <summary>
        /// Deactivates sepecific effect if it's in active state.
        /// </summary>
		void Deactivate();

        /// <summary>
        /// Gets value whether it's in active state.
        /// </summary>
		bool IsActive { get; }
        /// <summary>
        /// Gets value whether it's valid.
        /// </summary>
		bool IsValid { get; }
        /// <summary>
        /// Changes to desired effect state.
        /// </summary>
        void SwtichActorState(string state);

        /// <summary>
        /// Gets current actor instance.
        /// </summary>
        HurricaneXOL.Engine.IActor Actor { get; }
        /// <summary>
        /// Sets a target position, size, and angle that effect comes to.
        /// </summary>
        void SetState(ref Vector3 pos, float angle, float size);
        /// <summary>
        /// Sets a target position, and angle that effect comes to.
        /// </summary>
        void SetState(ref Vector3 pos, float angle);
        /// <summary>
        /// Sets a target position that effect comes to.
        /// </summary>
		void SetState(ref Vector3 pos);

        /// <summary>
        /// Sets a target matrix.
        /// </summary>
        void SetState(ref Matrix transform);

        /// <summary>
        /// Attach gameCharacter's to this effect.
        /// </summary>
        /// <param name="boneName"> gameCharacter's bone name
        ///     if boneName is null then not use.
        ///     if boneName is not null then effect will attach selected bone.
        ///     if selected bone isn't existed then not use.
        /// </param>
		void AttachTo(IGameCharacter gameCharacter, string boneName);
	}
}
