namespace Engine.Scene
{
    /// <summary>
    /// How an effect's particles are stretched when drawn; only the type is named.
    /// </summary>
    public enum ParticleStretch
    {
        None
    }
}
