using com.talrerex.HurricaneXOL.Engine;
using Gameplay;

namespace jWvhfTygvuE8ZDiaixr
{
    /// <summary>
    /// The scripted cutscene player: a cutscene played only when its file exists.
    /// </summary>
    internal class MusicTrack : oNTnL7FfTLXNDNkYdUj.DialogBox
    {
        public MusicTrack(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Loads Cutscene/&lt;name&gt;.xml; false when there is none.
        /// </summary>
        public bool zRIeBTp1sv8(string name)
        {
            if (!FileSystem.Instance.FileExist(PackingOptions.UI, "Cutscene/" + name + ".xml"))
            {
                return false;
            }
            this.KRpqQ2lDIl(name);
            return true;
        }

        public void L2UeBo7VKQu(Callbacks.ActionHandler onFinished)
        {
            this.OQhqkjP4rt(onFinished);
        }

        public void r3JeByBNPTX(float elapsed)
        {
            this.FsQq5T6g1R(elapsed);
        }
    }
}
