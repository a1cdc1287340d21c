namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Interface for being AI graph's Arc.
    /// </summary>
    public interface IArc
    {
        /// <summary>
        /// Obtains ID for this Arc.
        /// </summary>
        int ID { get; }
        /// <summary>
        /// Obtains and sets additional info for this Arc.
        /// </summary>
        object Tag { get; set; }
        /// <summary>
        /// Gets value whether an agent can walk through this Arc.
        /// </summary>
        bool Passable { get; set; }
    }
}
