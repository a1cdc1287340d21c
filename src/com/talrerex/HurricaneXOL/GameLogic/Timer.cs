/*
 * Declares an empty serializable public class whose only constructor does nothing.
 */
namespace com.talrerex.HurricaneXOL.GameLogic {
	using System;
	using System.Runtime.CompilerServices;
	using System.Xml.Serialization;
	using global::Engine.Base;

	[Serializable]
	public class Timer {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Timer() {
		}
	}
}
