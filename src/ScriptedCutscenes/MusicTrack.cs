using com.talrerex.HurricaneXOL.Engine;
using Gameplay;

namespace ScriptedCutscenes
{
    /// <summary>
    /// The scripted cutscene player: a cutscene played only when its file exists.
    /// </summary>
    internal class MusicTrack : CutscenePlayback.DialogBox
    {
        public MusicTrack(MainGame owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Loads Cutscene/&lt;name&gt;.xml; false when there is none.
        /// </summary>
        public bool TryLoadScriptedCutscene(string name)
        {
            if (!FileSystem.Instance.FileExist(PackingOptions.UI, "Cutscene/" + name + ".xml"))
            {
                return false;
            }
            this.LoadCutscene(name);
            return true;
        }
    }
}
