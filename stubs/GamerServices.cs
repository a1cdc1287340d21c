// Stands in for XNA's Microsoft.Xna.Framework.GamerServices, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A player profile; Gamertag is its shown name.
    /// </summary>
    public class Gamer
    {
        public string Gamertag { get; set; }
    }
}
