namespace Engine.Scene
{
    /// <summary>
    /// What a particle-system file holds: the buffer size, the drawing template and texture name,
    /// and the action records that each system built from it turns into actions.
    /// </summary>
    public class ParticleSystemDesc
    {
        /// <summary>
        /// One action record: a PAFactory key, its timing window and its parameter string.
        /// </summary>
        public class ActionRecord
        {
            public string key;
            public int start;
            public int duration;
            public int interval;
            public string parameters;
        }

        public int maxParticles;
        public string textureName;
        public ParticlePoolTemplateData template;
        public ActionRecord[] actions;
    }
}
