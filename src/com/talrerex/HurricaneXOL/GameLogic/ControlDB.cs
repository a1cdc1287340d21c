/*
 * Defines the button indices, the remapping pairs and a fixed-size ring buffer of timed button
 * events used by the input code. Button values double as array indices, with ButtonNum as the
 * count. EventBuffer keeps the newest 100 Press and Release records. Update ages these records,
 * and EventCheck searches them from newest to oldest within a time window.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
	public class ControlDB
	{
		public enum Button
		{
			UP,
			DOWN,
			LEFT,
			RIGHT,
			PAUSE,
			SELECT,
			A,
			B,
			X,
			Y,
			LT,
			RT,
			LB,
			RB,
			L,
			R,
			BACK,
			AX,
			BY,
			DOUBLE_TAP_DIRECT,
			HEAVY_UP,
			HEAVY_DOWN,
			HEAVY_LEFT,
			HEAVY_RIGHT,
			ButtonNum
		}

		/// <summary>
		/// Remapping pair: when button is pressed, asButton is set as pressed too.
		/// </summary>
		public class HotButton
		{
			public Button button;

			public Button asButton;

			public HotButton()
			{
				button = Button.A;
				asButton = Button.A;
			}
		}

		public enum ButtonEvent
		{
			Press,
			Release
		}

		public struct BaseNode
		{
			public Button button;

			public ButtonEvent buttonEvent;
		}

		public struct EventRecord
		{
			public BaseNode node;

			public int time;
		}

		/// <summary>
		/// Fixed ring of 100 records. index_LatestNode points at the newest record, and sumNode
		/// counts the valid ones, capped at 100.
		/// </summary>
		public class EventBuffer
		{
			public EventRecord[] records;

			public int sumNode;

			public int index_LatestNode;

			public EventBuffer()
			{
				records = new EventRecord[100];
				sumNode = 0;
				index_LatestNode = 0;
			}

			public void Update(int timePassed)
			{
				if (sumNode <= 0)
				{
					return;
				}
				// Walks back from the newest record, wrapping from index 0 to the last index, and
				// ages each valid record.
				int index = index_LatestNode;
				for (int i = 0; i < sumNode; i++)
				{
					ref EventRecord record = ref records[index];
					record.time += timePassed;
					if (index <= 0)
					{
						index = records.Length;
					}
					index--;
				}
			}

			public void NewEvent(Button button, ButtonEvent buttonEvent)
			{
				// The index advances before the write, so the first event lands in records[1].
				// Once the ring is full, the oldest record is overwritten.
				if (++sumNode > records.Length)
				{
					sumNode = records.Length;
				}
				if (++index_LatestNode >= records.Length)
				{
					index_LatestNode = 0;
				}
				records[index_LatestNode].node.button = button;
				records[index_LatestNode].node.buttonEvent = buttonEvent;
				records[index_LatestNode].time = 0;
			}

			public bool EventCheck(Button button, ButtonEvent buttonState, int searchTime_min, int searchTime_max)
			{
				if (sumNode <= 0)
				{
					return false;
				}
				int index = index_LatestNode;
				for (int i = 0; i < sumNode; i++)
				{
					// Records are visited newest first and are aged together, so the first one
					// older than searchTime_max ends the search. A max of 0 or less means no upper
					// limit, and a min of 0 or less means no lower limit. For example, with min 0
					// and max 250, a matching press aged 240 returns true, while one aged 260
					// stops the search.
					if (searchTime_max > 0 && records[index].time > searchTime_max)
					{
						break;
					}
					if ((searchTime_min <= 0 || records[index].time > searchTime_min) && records[index].node.button == button && records[index].node.buttonEvent == buttonState)
					{
						return true;
					}
					if (index <= 0)
					{
						index = records.Length;
					}
					index--;
				}
				return false;
			}

			public bool EventCheck(UserEvent matchEvent, bool take)
			{
				if (matchEvent == null)
				{
					return true;
				}
				if (sumNode <= 0)
				{
					return false;
				}
				return true;
			}
		}

		public enum RequireButtonState
		{
			None,
			Hold,
			Release
		}

		public class UserEvent
		{
			public BaseNode[] combination;

			public int times;

			public int msTime_ProcessLimit;

			public int msTime_NotEarlyThan;

			public void InitAs()
			{
			}
		}

		public enum VirtualPadButtons
		{
			Left,
			Right,
			Up,
			Down,
			StrongLeft,
			StrongRight,
			StrongUp,
			StrongDown,
			LeftRotation,
			RightRotation,
			/// <summary>
			/// The explicit values make Jump, Punch, Defend and Evade share the values 6-9 with
			/// StrongUp, StrongDown, LeftRotation and RightRotation. Numbering resumes at 14 with
			/// A.
			/// </summary>
			Jump = 6,
			Punch,
			Defend,
			Evade,
			A = 14,
			X,
			B,
			Y,
			LB,
			RB,
			LT,
			RT,
			LeftStick,
			RightStick,
			Modifier,
			Record,
			Start,
			Back,
			ReloadGame,
			ReloadBone,
			ReloadUI,
			ReloadEffect,
			Max
		}
	}
}
