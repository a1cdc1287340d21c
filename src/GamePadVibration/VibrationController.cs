/*
 * Turns each player's game input into per-slot pad state, and drives gamepad rumble that fades out
 * over a set duration. UpdateInput takes the elapsed time. It first advances the rumble fade.
 * Then, for each active slot, it fills the shared states array from keys, stick and triggers,
 * derives composite buttons, and runs a per-button press/hold/release state machine that logs
 * events to the slot's EventBuffer. Slot 0 and slot 1 both read player 0's input and rumble player
 * 0's pad; any other slot i reads player i - 1. SetVibration starts a rumble that UpdateVibration
 * scales down linearly, and every rumble call reads the saved Vibration setting, so SetGameFacade
 * must be called before them.
 */
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Protocols.Input;
using Engine.Base;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using static com.talrerex.HurricaneXOL.GameLogic.ControlDB;

namespace GamePadVibration
{
	internal class VibrationController
	{
		/// <summary>
		/// Indexed by slot. UpdateInput uses slots 0 to the player count, with slot 0 and slot 1
		/// both fed from player 0.
		/// </summary>
		public FightInputs.FightInput[] Pads;

		/// <summary>
		/// Scratch buffer of one pad's button states, indexed by Button value (24 entries). It is
		/// shared across slots and cleared before each pad is processed, so nothing carries over
		/// between pads or frames.
		/// </summary>
		private ButtonState[] states = new ButtonState[(int)Button.ButtonNum];

		private IGameFacade gameFacade;

		public IGameFacade GetGameFacade()
		{
			return gameFacade;
		}

		public void SetGameFacade(IGameFacade value)
		{
			gameFacade = value;
		}

		/// <summary>
		/// Returns how long the button has been held on that pad, as accumulated by UpdateInput.
		/// The value stays after release until 200 of idle time has passed.
		/// </summary>
		public int GetButtonValue(PadIndex padIndex, Button button)
		{
			return Pads[(int)padIndex].padPressTime[(int)button];
		}

		public void SetVibration(int userIndex, float increaseLevel, float vibrationLevel, int duration)
		{
			Log.Instance.Info($"level={increaseLevel}");
			// Rejects the call when rumble is off in the save data, the slot is out of range, the
			// slot is disabled or has no physical pad, or duration is not positive. Requiring a
			// positive duration also keeps vibrationDurationMax non-zero for the fade ratio in
			// UpdateVibration.
			if (!GetGameFacade().GameSaveData.Vibration || userIndex < 0 || userIndex >= Pads.Length || !Pads[userIndex].padEnabled || Pads[userIndex].physicalPadIndex < 0 || duration <= 0)
			{
				return;
			}
			Pads[userIndex].curVibrationSpeedIncrease = increaseLevel;
			Pads[userIndex].curVibrationSpeedVibration = vibrationLevel;
			// Pad slot i maps to logical pad i - 1; slot 0 shares player 0's pad (GetPlayerIndex).
			GamePad.SetVibration(GetPlayerIndex(userIndex - 1), increaseLevel, vibrationLevel);
			// Remaining and maximum start equal, so the fade begins at full strength. For example,
			// duration 500 gives a ratio of 400 / 500 = 0.8 once 100 has passed.
			Pads[userIndex].vibrationDuration = duration;
			Pads[userIndex].vibrationDurationMax = duration;
		}

		private PlayerIndex GetPlayerIndex(int logicIndex)
		{
			// Slot 0 (logical -1) reads player 0's input in UpdateInput, so it rumbles that pad.
			return (PlayerIndex)VirtualGamePadManager.Instance.GetPad(logicIndex < 0 ? 0 : logicIndex).PhysicalIndex;
		}

		public void ResetAllPads()
		{
			for (int i = 0; i < Pads.Length; i++)
			{
				ResetPad(i);
			}
		}

		public void ResetPad(int userIndex)
		{
			// Stored levels and durations are cleared even when rumble is off, so UpdateVibration
			// has nothing left to fade if the setting is turned back on later.
			Pads[userIndex].curVibrationSpeedIncrease = (Pads[userIndex].curVibrationSpeedVibration = 0f);
			Pads[userIndex].vibrationDuration = (Pads[userIndex].vibrationDurationMax = 0);
			if (GetGameFacade().GameSaveData.Vibration && userIndex >= 0 && userIndex < Pads.Length && Pads[userIndex].physicalPadIndex >= 0 && Pads[userIndex].padEnabled)
			{
				GamePad.SetVibration(GetPlayerIndex(userIndex - 1), 0f, 0f);
			}
		}

		public void StopAllVibration()
		{
			for (int i = 0; i < Pads.Length; i++)
			{
				StopPadVibration(i);
			}
		}

		public void StopPadVibration(int userIndex)
		{
			// Unlike ResetPad, this only silences the motor and keeps the stored duration. If time
			// remains, the next UpdateVibration tick sets the motor again at the faded level.
			if (GetGameFacade().GameSaveData.Vibration && userIndex >= 0 && userIndex < Pads.Length)
			{
				int physicalPadIndex = Pads[userIndex].physicalPadIndex;
				if (physicalPadIndex >= 0 && Pads[userIndex].padEnabled)
				{
					GamePad.SetVibration(GetPlayerIndex(userIndex - 1), 0f, 0f);
				}
			}
		}

		public void UpdateInput(IGameInputManager n_inputManager, int n_numberOfPlayers, int timePassed)
		{
			// Slot 0 is extra, hence players + 1, capped at the array length. For example, 2
			// players with 4 pads processes slots 0, 1 and 2.
			int count = n_numberOfPlayers + 1;
			if (count > Pads.Length)
			{
				count = Pads.Length;
			}
			// Fading runs before input over the same slot count. Slots beyond that count keep
			// their remaining duration untouched.
			UpdateVibration(timePassed, count);
			for (int i = 0; i < count; i++)
			{
				int playerIndex = ((i != 0) ? (i - 1) : 0);
				IGameInput userInput = n_inputManager.GetUserInput(playerIndex);
				// Ages the buffered events before this frame's new ones are added, so the
				// double-tap and AX/BY checks below measure times relative to now.
				Pads[i].events.Update(timePassed);
				// Clearing resets all 24 entries to Released, the enum's default value.
				Array.Clear(states, 0, 24);
				// Triggers are taken from key state, so they are exactly 0 or 1. The 0.5 threshold
				// and the >= 1 hold check below both simply follow the key.
				Pads[i].leftTrigger = ((userInput.GetKeyPressedOrPressing(37) || userInput.GetKeyPressedOrPressing(37)) ? 1 : 0);
				Pads[i].rightTrigger = ((userInput.GetKeyPressedOrPressing(38) || userInput.GetKeyPressedOrPressing(38)) ? 1 : 0);
				// Entries are written by Button value: 6 to 9 are A, B, X and Y, 12 and 13 are LB
				// and RB, 4 is PAUSE, 16 is BACK, and 14 and 15 are L and R.
				states[6] = ((userInput.GetKeyPressedOrPressing(25) || userInput.GetKeyPressedOrPressing(25)) ? ButtonState.Pressed : ButtonState.Released);
				states[7] = ((userInput.GetKeyPressedOrPressing(27) || userInput.GetKeyPressedOrPressing(27)) ? ButtonState.Pressed : ButtonState.Released);
				states[8] = ((userInput.GetKeyPressedOrPressing(26) || userInput.GetKeyPressedOrPressing(26)) ? ButtonState.Pressed : ButtonState.Released);
				states[9] = ((userInput.GetKeyPressedOrPressing(28) || userInput.GetKeyPressedOrPressing(28)) ? ButtonState.Pressed : ButtonState.Released);
				states[12] = ((userInput.GetKeyPressedOrPressing(35) || userInput.GetKeyPressedOrPressing(35)) ? ButtonState.Pressed : ButtonState.Released);
				states[13] = ((userInput.GetKeyPressedOrPressing(36) || userInput.GetKeyPressedOrPressing(36)) ? ButtonState.Pressed : ButtonState.Released);
				states[4] = ((userInput.GetKeyPressedOrPressing(39) || userInput.GetKeyPressedOrPressing(39)) ? ButtonState.Pressed : ButtonState.Released);
				states[16] = ((userInput.GetKeyPressedOrPressing(310) || userInput.GetKeyPressedOrPressing(310)) ? ButtonState.Pressed : ButtonState.Released);
				states[14] = ((userInput.GetKeyPressedOrPressing(43) || userInput.GetKeyPressedOrPressing(43)) ? ButtonState.Pressed : ButtonState.Released);
				states[15] = ((userInput.GetKeyPressedOrPressing(44) || userInput.GetKeyPressedOrPressing(44)) ? ButtonState.Pressed : ButtonState.Released);
				if (Pads[i].leftTrigger > 0.5f)
				{
					states[10] = ButtonState.Pressed;
				}
				if (Pads[i].rightTrigger > 0.5f)
				{
					states[11] = ButtonState.Pressed;
				}
				Vector2 thumbLeft = userInput.GetPadState().ThumbLeft;
				Pads[i].leftStickDirection = (float)Math.Atan2(thumbLeft.Y, thumbLeft.X);
				// Strength is |x| + |y| clamped to 1, not the vector length. For example, (0.7,
				// 0.7) gives 1.4, which is clamped to 1.
				Pads[i].leftStickStrength = (float)Math.Abs(thumbLeft.X) + (float)Math.Abs(thumbLeft.Y);
				if (Pads[i].leftStickStrength > 1f)
				{
					Pads[i].leftStickStrength = 1f;
				}
				// Atan2 returns a value in (-pi, pi]; these loops wrap it into [0, 2pi).
				while (Pads[i].leftStickDirection >= (float)Math.PI * 2f)
				{
					Pads[i].leftStickDirection -= (float)Math.PI * 2f;
				}
				while (Pads[i].leftStickDirection < 0f)
				{
					Pads[i].leftStickDirection += (float)Math.PI * 2f;
				}
				// Below a strength of 0.2 the stick is treated as idle, and the d-pad keys take
				// over.
				if (Pads[i].leftStickStrength > 0.2f)
				{
					float sectors = 12f;
					// With 12 sectors, each direction covers a 150-degree band: UP 15-165, DOWN
					// 195-345, LEFT 105-255, and RIGHT from 285 round to 75 degrees. The bands
					// overlap, so 45 degrees sets both UP and RIGHT, while 0 degrees sets only
					// RIGHT.
					if (Pads[i].leftStickDirection > (float)Math.PI / sectors && Pads[i].leftStickDirection < (float)Math.PI * (sectors - 1f) / sectors)
					{
						states[0] = ButtonState.Pressed;
					}
					else if (Pads[i].leftStickDirection > (float)Math.PI * (sectors + 1f) / sectors && Pads[i].leftStickDirection < (float)Math.PI * (sectors * 2f - 1f) / sectors)
					{
						states[1] = ButtonState.Pressed;
					}
					if (Pads[i].leftStickDirection >= (float)Math.PI * (sectors * 0.5f + 1f) / sectors && Pads[i].leftStickDirection < (float)Math.PI * (sectors * 1.5f - 1f) / sectors)
					{
						states[2] = ButtonState.Pressed;
					}
					else if (Pads[i].leftStickDirection >= (float)Math.PI * (sectors * 1.5f + 1f) / sectors || Pads[i].leftStickDirection < (float)Math.PI * (sectors * 0.5f - 1f) / sectors)
					{
						states[3] = ButtonState.Pressed;
					}
				}
				else
				{
					Pads[i].leftStickStrength = 0f;
					// The d-pad keys fill UP, DOWN, LEFT and RIGHT, and the stick values are
					// rebuilt from them. UP wins over DOWN, and RIGHT over LEFT, when both are
					// held.
					states[0] = ((userInput.GetKeyPressedOrPressing(2) || userInput.GetKeyPressedOrPressing(2)) ? ButtonState.Pressed : ButtonState.Released);
					states[1] = ((userInput.GetKeyPressedOrPressing(3) || userInput.GetKeyPressedOrPressing(3)) ? ButtonState.Pressed : ButtonState.Released);
					states[2] = ((userInput.GetKeyPressedOrPressing(0) || userInput.GetKeyPressedOrPressing(0)) ? ButtonState.Pressed : ButtonState.Released);
					states[3] = ((userInput.GetKeyPressedOrPressing(1) || userInput.GetKeyPressedOrPressing(1)) ? ButtonState.Pressed : ButtonState.Released);
					float x = 0f;
					float y = 0f;
					if (states[0] == ButtonState.Pressed)
					{
						y++;
					}
					else if (states[1] == ButtonState.Pressed)
					{
						y--;
					}
					if (states[3] == ButtonState.Pressed)
					{
						x++;
					}
					else if (states[2] == ButtonState.Pressed)
					{
						x--;
					}
					Pads[i].leftStickDirection = (float)Math.Atan2(y, x);
					// Any d-pad press gives strength 1 (a diagonal gives 2, clamped to 1), so it
					// always reaches the heavy threshold below.
					Pads[i].leftStickStrength = (float)Math.Abs(x) + (float)Math.Abs(y);
					if (Pads[i].leftStickStrength > 1f)
					{
						Pads[i].leftStickStrength = 1f;
					}
				}
				// At 0.8 or more, the pressed directions are copied to HEAVY_UP through
				// HEAVY_RIGHT.
				if (Pads[i].leftStickStrength >= 0.8f)
				{
					states[20] = states[0];
					states[21] = states[1];
					states[22] = states[2];
					states[23] = states[3];
				}
				// Hot-button remaps run in array order after the heavy copies. So a heavy
				// direction can be remapped, and a remapped target can feed a later entry and the
				// AX/BY combos.
				if (Pads[i].pad2Action != null)
				{
					for (int j = 0; j < Pads[i].pad2Action.Length; j++)
					{
						if (states[(int)Pads[i].pad2Action[j].button] == ButtonState.Pressed)
						{
							states[(int)Pads[i].pad2Action[j].asButton] = ButtonState.Pressed;
						}
					}
				}
				// AX and BY are first forced to Released, which overrides any remap onto them.
				// They are then set only when both of their buttons are held this frame.
				states[17] = ButtonState.Released;
				states[18] = ButtonState.Released;
				if (states[6] == ButtonState.Pressed && states[8] == ButtonState.Pressed)
				{
					states[17] = ButtonState.Pressed;
				}
				if (states[7] == ButtonState.Pressed && states[9] == ButtonState.Pressed)
				{
					states[18] = ButtonState.Pressed;
				}
				// DOUBLE_TAP_DIRECT fires when one of LEFT, UP, RIGHT, DOWN (checked in that
				// order) is newly pressed and the buffer already holds a press of it within 250.
				// This frame's press is logged only in the loop below, so the match is always an
				// earlier press.
				for (int k = 0; k < 4; k++)
				{
					Button button = Button.LEFT;
					switch (k)
					{
					case 0:
						button = Button.LEFT;
						break;
					case 1:
						button = Button.UP;
						break;
					case 2:
						button = Button.RIGHT;
						break;
					case 3:
						button = Button.DOWN;
						break;
					}
					if (states[(int)button] == ButtonState.Pressed && (Pads[i].pad2ButtonPressState[(int)button] == ButtonStateValue.None || Pads[i].pad2ButtonPressState[(int)button] == ButtonStateValue.Release) && Pads[i].events.EventCheck(button, ButtonEvent.Press, 0, 250))
					{
						states[19] = ButtonState.Pressed;
						break;
					}
				}
				// Per-button state machine: padPressTime counts how long the button has been held,
				// and pad2pressTime counts the time since it was released.
				for (int l = 0; l < 24; l++)
				{
					if (states[l] == ButtonState.Pressed)
					{
						// Only a None state starts a press. It logs a Press event and becomes
						// DoubleTap if the gap since release is at most 250. For example, a
						// release followed by one idle tick of 16 gives a gap of 16, so the next
						// press is a double tap.
						if (Pads[i].pad2ButtonPressState[l] == ButtonStateValue.None)
						{
							Pads[i].events.NewEvent((Button)l, ButtonEvent.Press);
							Pads[i].pad2ButtonPressState[l] = ButtonStateValue.Press;
							if (Pads[i].pad2pressTime[l] <= 250)
							{
								Pads[i].pad2ButtonPressState[l] = ButtonStateValue.DoubleTap;
							}
							Pads[i].padPressTime[l] = 0;
							continue;
						}
						Pads[i].pad2ButtonPressState[l] = ButtonStateValue.Hold;
						// Trigger buttons count held time only while the trigger value is at full,
						// 1.
						if (l == 10 || l == 11)
						{
							if (l == 10 && Pads[i].leftTrigger >= 1f)
							{
								Pads[i].padPressTime[l] += timePassed;
							}
							else if (l == 11 && Pads[i].rightTrigger >= 1f)
							{
								Pads[i].padPressTime[l] += timePassed;
							}
						}
						else
						{
							Pads[i].padPressTime[l] += timePassed;
						}
						// A hold of 200 or more clears the release gap.
						if (Pads[i].padPressTime[l] >= 200)
						{
							Pads[i].pad2pressTime[l] = 0;
						}
					}
					else if (Pads[i].pad2ButtonPressState[l] == ButtonStateValue.Press || Pads[i].pad2ButtonPressState[l] == ButtonStateValue.DoubleTap || Pads[i].pad2ButtonPressState[l] == ButtonStateValue.Hold)
					{
						// A release logs a Release event and restarts the gap timer at 0.
						Pads[i].events.NewEvent((Button)l, ButtonEvent.Release);
						Pads[i].pad2ButtonPressState[l] = ButtonStateValue.Release;
						Pads[i].pad2pressTime[l] = 0;
					}
					else
					{
						// While idle, the gap keeps growing, and after 200 of it the held time
						// read by GetButtonValue is cleared.
						Pads[i].pad2pressTime[l] += timePassed;
						if (Pads[i].pad2pressTime[l] >= 200)
						{
							Pads[i].padPressTime[l] = 0;
						}
						Pads[i].pad2ButtonPressState[l] = ButtonStateValue.None;
					}
				}
				// A new AX press stands only if both A and X have Press events within the last
				// 200. Otherwise it is demoted to Hold, though its Press event stays in the
				// buffer.
				if (Pads[i].pad2ButtonPressState[17] == ButtonStateValue.Press || Pads[i].pad2ButtonPressState[17] == ButtonStateValue.DoubleTap)
				{
					if (!Pads[i].events.EventCheck(Button.A, ButtonEvent.Press, -1, 200) || !Pads[i].events.EventCheck(Button.X, ButtonEvent.Press, -1, 200))
					{
						Pads[i].pad2ButtonPressState[17] = ButtonStateValue.Hold;
					}
				}
				// Same rule for BY, using B and Y.
				if (Pads[i].pad2ButtonPressState[18] == ButtonStateValue.Press || Pads[i].pad2ButtonPressState[18] == ButtonStateValue.DoubleTap)
				{
					if (!Pads[i].events.EventCheck(Button.B, ButtonEvent.Press, -1, 200) || !Pads[i].events.EventCheck(Button.Y, ButtonEvent.Press, -1, 200))
					{
						Pads[i].pad2ButtonPressState[18] = ButtonStateValue.Hold;
					}
				}
			}
		}

		/// <summary>
		/// Fades the rumble linearly: remaining / max scales both stored levels, and the motor is
		/// zeroed once the remaining time reaches 0 or less. Slots with no remaining time are
		/// skipped, so zeroing a duration ends its fade.
		/// </summary>
		private void UpdateVibration(int timePassed, int numOfUsers)
		{
			if (!GetGameFacade().GameSaveData.Vibration)
			{
				return;
			}
			for (int i = 0; i < numOfUsers; i++)
			{
				FightInputs.FightInput pad = Pads[i];
				if (pad.vibrationDuration <= 0)
				{
					continue;
				}
				pad.vibrationDuration -= timePassed;
				if (pad.vibrationDuration <= 0)
				{
					if (pad.padEnabled)
					{
						GamePad.SetVibration(GetPlayerIndex(i - 1), 0f, 0f);
					}
				}
				else
				{
					float ratio = (float)pad.vibrationDuration / (float)pad.vibrationDurationMax;
					if (pad.padEnabled)
					{
						GamePad.SetVibration(GetPlayerIndex(i - 1), pad.curVibrationSpeedIncrease * ratio, pad.curVibrationSpeedVibration * ratio);
					}
				}
			}
		}
	}
}
