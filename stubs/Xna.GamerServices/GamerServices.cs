// Stand-in for XNA 4.0 GamerServices (the platform's sign-in service), which MonoGame lacks.
// Nobody is ever signed in; ShowSignIn only marks the guide as shown.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class Gamer
    {
        public static readonly ReadOnlyCollection<Gamer> SignedInGamers = new ReadOnlyCollection<Gamer>(new List<Gamer>());

        public string Gamertag { get; protected set; }
    }

    public static class Guide
    {
        public static bool IsVisible { get; private set; }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            IsVisible = true;
        }
    }
}
