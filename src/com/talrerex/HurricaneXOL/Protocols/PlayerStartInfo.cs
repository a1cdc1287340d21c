namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// One player's state at the start of a level: present or not, health and chi counts.
    /// </summary>
    public struct PlayerStartInfo
    {
        public bool active;
        public int healthNum;
        public int chiNum;
    }
}
