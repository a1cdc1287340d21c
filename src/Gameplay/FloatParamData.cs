namespace Gameplay
{
    /// <summary>
    /// Per-item animation values of a menu (phases and their targets), kept in the menu's Tag.
    /// </summary>
    public static class FloatParamData
    {
        public struct FloatParamBlock
        {
            public float Param1;
            public float Param2;
            public float Param3;
            public float Param4;
            public float Param5;
            public float Param6;
            public float Param7;
            public float Param8;
            public float Param9;
            public float Param10;
        }
    }
}
