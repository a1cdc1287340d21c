/*
 * Holds shared per-control settings: an event hook for B presses, a sound-playing callback, three
 * sound names and free tag values. The class only stores these values and calls none of the
 * handlers itself.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GUIEngine
{
    public class Control
    {
        public delegate void OnEvent(Control sender, Object arg, int intArg);
        public delegate void OnPlaySound(Control sender, String soundName, int intArg);

        /// <summary>
        /// A public delegate field, so callers can assign it or add handlers with +=; it stays null
        /// until a handler is attached.
        /// </summary>
        public OnEvent OnBPressed;

        private OnPlaySound m_soundPlayEventHandler;
        public OnPlaySound SoundPlayEventHanlder
        {
            get { return m_soundPlayEventHandler; }
            set { m_soundPlayEventHandler = value; }
        }

        private String m_soundSelect;
        private String m_soundConfirm;
        private String m_soundBack;
        public String SoundSelect
        {
            get { return m_soundSelect; }
            set { m_soundSelect = value; }
        }

        public String SoundConfirm
        {
            get { return m_soundConfirm; }
            set { m_soundConfirm = value; }
        }

        public String SoundBack
        {
            get { return m_soundBack; }
            set { m_soundBack = value; }
        }

        /// <summary>
        /// Tag and TagInt hold caller data that this class never reads.
        /// </summary>
        private Object m_tag;
        public Object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        private int m_tagint;
        public int TagInt
        {
            get { return m_tagint; }
            set { m_tagint = value; }
        }

        /// <summary>
        /// Sound names start empty, not null, so they can be passed to string operations before any
        /// are set.
        /// </summary>
        public Control()
        {
            m_soundSelect = "";
            m_soundConfirm = "";
            m_soundBack = "";
        }
    }
}
