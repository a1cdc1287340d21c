/*
 * Holds a fixed snapshot of ten gamepad button states, shaped like XNA's GamePadButtons. The
 * constructor fills all of them, and after that the value can only be read through getters, so a
 * copy never changes. A default instance has every button set to ButtonState.Released, the enum's
 * zero value.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Input;

namespace com.talrerex.HurricaneXOL.Protocols
{
	public struct MyGamePadButtons
	{
		private ButtonState aButton;

		private ButtonState bButton;

		private ButtonState xButton;

		private ButtonState yButton;

		private ButtonState leftShoulder;

		private ButtonState rightShoulder;

		private ButtonState leftStick;

		private ButtonState rightStick;

		private ButtonState startButton;

		private ButtonState backButton;

		/// <summary>
		/// The parameters come in a different order from the field declarations: back comes before
		/// start, and the shoulders come before the sticks. Callers must follow this parameter
		/// order, or buttons will be swapped silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MyGamePadButtons(ButtonState aValue, ButtonState bValue, ButtonState xValue, ButtonState yValue, ButtonState backValue, ButtonState startValue, ButtonState leftValue, ButtonState rightValue, ButtonState leftStickValue, ButtonState rightStickValue)
		{
			this.aButton = aValue;
			this.bButton = bValue;
			this.xButton = xValue;
			this.yButton = yValue;
			this.startButton = startValue;
			this.backButton = backValue;
			this.leftShoulder = leftValue;
			this.rightShoulder = rightValue;
			this.leftStick = leftStickValue;
			this.rightStick = rightStickValue;
		}

		/// <summary>
		/// Each getter returns the state stored at construction and has no setter.
		/// </summary>
		public ButtonState A
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.aButton;
			}
		}

		public ButtonState B
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.bButton;
			}
		}

		public ButtonState X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.xButton;
			}
		}

		public ButtonState Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.yButton;
			}
		}

		public ButtonState Back
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.backButton;
			}
		}

		public ButtonState Start
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.startButton;
			}
		}

		public ButtonState LeftShoulder
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.leftShoulder;
			}
		}

		public ButtonState RightShoulder
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.rightShoulder;
			}
		}

		public ButtonState LeftStick
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.leftStick;
			}
		}

		public ButtonState RightStick
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.rightStick;
			}
		}
	}
}
