namespace Engine.View
{
    /// <summary>
    /// Switches that let particle emitters create particles and particle rules move them.
    /// </summary>
    public static class OpFlags
    {
        public static bool ALLOW_PARTICLE_CREATE = true;
        public static bool ALLOW_PARTICLE_MOTION = true;
    }
}
