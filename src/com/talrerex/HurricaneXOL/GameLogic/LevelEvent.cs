using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// What a level's spawn set does when its task ends.
    /// </summary>
    [Serializable]
    public class LevelEvent
    {
        public enum LevelOperation
        {
            Clear,
            None,
        }
    }
}
