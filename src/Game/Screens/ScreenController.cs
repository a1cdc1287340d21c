/*
 * Runs an XML-defined cutscene over a GUI page by loading the definition from the UI pack,
 * building timed events and tracks from it, and driving them from frame time. Update turns elapsed
 * seconds into whole cycles of TickInterval, triggers events on each new cycle, advances tracks
 * whose start cycle has come and ticks every event each frame. When the cycle count equals
 * EndCycle, StopCutscene ends the cutscene. Track calls back into the public Parse methods, so
 * top-level events and track events are read the same way. SetUI or LoadPageFile must run before
 * Update, because the event and track arrays exist only after ParseFile.
 */
using System;
using System.Xml;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Engine;
using Engine.Base;

using GUIEngine;

using com.talrerex.HurricaneXOL.Engine;

using Gameplay;
using Game.Effects;
using Game.Effects.Timed;
using Game.Effects.Text;
using Game.Effects.Labels;
using Game.Effects.Sprites;
using SpriteEffect = Game.Effects.Sprites.SpriteEffect;
using Game.Effects.Calls;
using Game.Timelines;

namespace Game.Screens
{
    class ScreenController
    {
        public delegate void StepCallback();

        private MainGame m_Game;
        private Track[] m_aTrack;
        /// <summary>
        /// Top-level events, timed against m_iCurrCycle; track events are held separately by each
        /// Track.
        /// </summary>
        private ScheduledCue[] m_aEvent;
        /// <summary>
        /// Cycle at which EventCycle stops the cutscene; read from the EndCycle attribute, default
        /// 1.
        /// </summary>
        private int m_iEndCycle;
        /// <summary>
        /// Handlers set through SetCallbacks and looked up by position in InvokeCallback.
        /// </summary>
        private StepCallback[] m_oCallback;

        /// <summary>
        /// Seconds carried over below one TickInterval, always kept under one interval after a tick
        /// is taken.
        /// </summary>
        private float m_fTime;
        private int m_iCurrCycle = 0;
        private string m_sFilename;
        private GUIEngine.Page m_Page;

        /// <summary>
        /// Length of one cycle in seconds, shared with Track; 0.04 gives 25 cycles per second.
        /// </summary>
        public static float TickInterval = 0.04f;

        public bool LoopMusic;

        /// <summary>
        /// Passed by ref into each event's Tick, both here and in every Track, so any event may
        /// replace the shared cue.
        /// </summary>
        public Cue AmbientCue;

        public void SetCallbacks(StepCallback[] a)
        {
            m_oCallback = a;
        }

        public ScreenController(MainGame a)
        {
            m_Game = a;
        }

        /// <summary>
        /// The page is stored before parsing because label and sprite events look up their target
        /// controls in m_Page while being parsed.
        /// </summary>
        public void SetUI(string a, GUIEngine.Page b)
        {
            m_Page = b;
            LoadPageFile(a, false);
            m_sFilename = a;
        }

        /// <summary>
        /// The bool is passed to ParseFile as reload; when true the page is rebuilt from the file
        /// named by the definition's UI attribute.
        /// </summary>
        public void LoadPageFile(string a, bool b)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(FileSystem.Instance.LoadStream(PackingOptions.UI, "Cutscene/" + a + ".xml"));

            ParseFile(oDoc, b);
            m_sFilename = a;
        }

        /// <summary>
        /// Re-reads the last loaded definition but keeps the current page.
        /// </summary>
        public void ReloadPage()
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(FileSystem.Instance.LoadStream(PackingOptions.UI, "Cutscene/" + m_sFilename + ".xml"));

            ParseFile(oDoc, false);
        }

        /// <summary>
        /// Inner XML becomes the track name; Speed falls back to -1 when the attribute is absent.
        /// </summary>
        public MusicCue ParseDelayedEffect(XmlNode iNode)
        {
            MusicCue oEvent = new MusicCue();
            oEvent.TrackName = iNode.InnerXml;
            oEvent.Speed = Utility.GetFloatAttribute(iNode, "Speed", -1f);
            return oEvent;
        }

        public TextEffect LoadEventOopsFunc(XmlNode iNode)
        {
            TextEffect oEvent = new TextEffect();
            oEvent.m_sName = iNode.InnerXml;
            return oEvent;
        }

        public LabelEffect ParseLabelEffect(XmlNode iNode)
        {
            LabelEffect oEvent = new LabelEffect();

            // Inner XML is a language key, so the stored text is the translated string.
            oEvent.m_sText = m_Game.Language.GetText(iNode.InnerXml);
            oEvent.m_iType = 0;
            // The as cast yields null when the named child exists but is not a Label.
            oEvent.m_oObject = m_Page.FindChild(Utility.GetStringAttribute(iNode, "Text"), true) as GUIEngine.Label;

            // m_iType is a bit mask of the attributes present: FontColor 1, ForeLight 2, ForeDark
            // 4, BackLight 8, BackDark 16 and Point 32; with only FontColor and Point given it
            // ends as 33.
            bool bDone;
            oEvent.m_cFontColor = Utility.GetColorAttribute(iNode, "FontColor", out bDone);
            oEvent.m_iType = bDone ? (byte)(oEvent.m_iType | 1) : oEvent.m_iType;
            oEvent.m_cForeLight = Utility.GetColorAttribute(iNode, "ForeLight", out bDone);
            oEvent.m_iType = bDone ? (byte)(oEvent.m_iType | 2) : oEvent.m_iType;
            oEvent.m_cForeDark = Utility.GetColorAttribute(iNode, "ForeDark", out bDone);
            oEvent.m_iType = bDone ? (byte)(oEvent.m_iType | 4) : oEvent.m_iType;
            oEvent.m_cBackLight = Utility.GetColorAttribute(iNode, "BackLight", out bDone);
            oEvent.m_iType = bDone ? (byte)(oEvent.m_iType | 8) : oEvent.m_iType;
            oEvent.m_cBackDark = Utility.GetColorAttribute(iNode, "BackDark", out bDone);
            oEvent.m_iType = bDone ? (byte)(oEvent.m_iType | 16) : oEvent.m_iType;

            // At this point bDone reflects only the BackDark lookup; without it the effect starts
            // active only if the label's parent has alpha above zero.
            if (!bDone)
            {
                oEvent.m_bActive = oEvent.m_oObject.Parent.Alpha > 0;
            }
            else
            {
                oEvent.m_bActive = true;
            }

            oEvent.m_bInstText = Utility.GetBoolAttribute(iNode, "InstText", true);
            oEvent.m_bTalkMedium = Utility.GetBoolAttribute(iNode, "TalkMedium", true);
            oEvent.m_bColorLock = Utility.GetBoolAttribute(iNode, "ColorLock", false);

            string sPoint = Utility.GetStringAttribute(iNode, "Point");
            // Point is optional; its vector is truncated to whole pixels by the int casts, so 12.7
            // becomes 12.
            if (sPoint != "")
            {
                Vector2 v = Utility.GetVector2FromString(sPoint);
                oEvent.m_iType |= 32;
                oEvent.m_oPoint = new Point((int)v.X, (int)v.Y);
            }

            return oEvent;
        }

        public SpriteEffect ParseSpriteEffect(XmlNode iNode, string sName)
        {
            SpriteEffect oEvent = new SpriteEffect();

            bool bDone;

            // Mask bits here: Color 1, Colors 2, Scale 4; Colors and Scale are read only when
            // their attribute is non-empty.
            oEvent.m_cColor = Utility.GetColorAttribute(iNode, "Color", out bDone);
            oEvent.m_iType = bDone ? (byte)(oEvent.m_iType | 1) : oEvent.m_iType;

            if (Utility.GetStringAttribute(iNode, "Colors") != "")
            {
                oEvent.m_vColor = Utility.GetVector4Attribute(iNode, "Colors");
                oEvent.m_iType |= 2;
            }

            if (Utility.GetStringAttribute(iNode, "Scale") != "")
            {
                oEvent.m_oScale = Utility.GetVector4Attribute(iNode, "Scale");
                oEvent.m_iType |= 4;
            }

            oEvent.m_bKillSelf = Utility.GetBoolAttribute(iNode, "KillSelf", true);

            string objName = Utility.GetStringAttribute(iNode, "Object");

            oEvent.m_oObject = m_Page.FindChild(objName, true);

            // The Object attribute must name a child of the current page; otherwise an exception
            // carrying that name ends the load.
            if (oEvent.m_oObject == null)
            {
                throw new Exception(string.Format("二分二給錯inとAT{0}TJbピcutscene.xml", objName, sName));
            }

            return oEvent;
        }

        public CallEffect ParseCallEffect(XmlNode iNode)
        {
            CallEffect oEvent = new CallEffect(this);

            // The integer is read from the File attribute, default 0.
            oEvent.m_iCallback = Utility.GetIntAttribute(iNode, "File", 0);

            return oEvent;
        }

        private void ParseFile(XmlDocument mDoc, bool reload)
        {
            XmlNode oRootNode = mDoc.SelectSingleNode("/cutscene");
            string file = Utility.GetStringAttribute(oRootNode, "UI");
            // LoopMusic is set from the AllowSkip attribute, default true, and later decides
            // whether StopCutscene makes its second Music.Stop call.
            m_iEndCycle = Utility.GetIntAttribute(oRootNode, "EndCycle", 1);
            LoopMusic = Utility.GetBoolAttribute(oRootNode, "AllowSkip", true);
            // The page is replaced only on reload, so events parsed below bind to the new page's
            // controls.
            if (reload)
                m_Page = Page.FromFile(file ?? "");

            //Load Tracks
            XmlNodeList mNodeList = mDoc.SelectNodes("/cutscene/track");
            // Both arrays are rebuilt from scratch, discarding any tracks or events from an
            // earlier load.
            m_aTrack = new Track[mNodeList.Count];
            for (int i = 0; i < mNodeList.Count; i++)
            {
                m_aTrack[i] = new Track(this);
                m_aTrack[i].LoadXml(mNodeList[i]);
            }

            //Load Events
            XmlNodeList mEventList = mDoc.SelectNodes("/cutscene/event");
            m_aEvent = new ScheduledCue[mEventList.Count];
            for (int i = 0; i < m_aEvent.Length; i++)
            {
                // Only the first match in this order is used: EventText gives a MusicCue,
                // EventOopsFunc a TextEffect, EventTextRae a LabelEffect, EventImageRae a
                // SpriteEffect and EventMusic a CallEffect.
                XmlNode oText = mEventList[i].SelectSingleNode("EventText");
                XmlNode oOopsFunc = mEventList[i].SelectSingleNode("EventOopsFunc");
                XmlNode oRaeText = mEventList[i].SelectSingleNode("EventTextRae");
                XmlNode oRaeImage = mEventList[i].SelectSingleNode("EventImageRae");
                XmlNode oMus = mEventList[i].SelectSingleNode("EventMusic");

                if (oText != null)
                {
                    m_aEvent[i] = ParseDelayedEffect(oText);
                }
                else if (oOopsFunc != null)
                {
                    m_aEvent[i] = LoadEventOopsFunc(oOopsFunc);
                }
                else if (oRaeText != null)
                {
                    m_aEvent[i] = ParseLabelEffect(oRaeText);
                }
                else if (oRaeImage != null)
                {
                    m_aEvent[i] = ParseSpriteEffect(oRaeImage, file);
                }
                else if (oMus != null)
                {
                    m_aEvent[i] = ParseCallEffect(oMus);
                }
                else
                {
                    // An event element containing none of the known children aborts the whole
                    // load.
                    throw new Exception("What is this event node?");
                }

                // Attribute names map to fields as Interval to Repeats and Cooldown to Period.
                m_aEvent[i].StartCycle = Utility.GetIntAttribute(mEventList[i], "Cycle", 0);
                m_aEvent[i].Duration = Utility.GetIntAttribute(mEventList[i], "Duration", 1);
                m_aEvent[i].Repeats = Utility.GetIntAttribute(mEventList[i], "Interval", 0);
                m_aEvent[i].Period = Utility.GetIntAttribute(mEventList[i], "Cooldown", 0);
            }
        }

        public void Draw(float a)
        {
            if (m_Page != null)
            {
                m_Page.Draw(AppHost.GameContext.GetInstance().GetGL(), a);
            }
        }

        public void Update(float a)
        {
            // At most one cycle is taken per call; with a frame of 0.1 s, one cycle is counted and
            // 0.06 s carries over to later frames.
            m_fTime += a;
            if (m_fTime >= TickInterval)
            {
                m_fTime -= TickInterval;
                m_iCurrCycle++;

                for (int i = 0; i < m_aEvent.Length; i++)
                {
                    m_aEvent[i].CheckTrigger(m_iCurrCycle);
                }
            }

            for (int j = 0; j < m_aTrack.Length; j++)
            {
                // A track stays idle until the global cycle reaches its StartStep, then gets the
                // full frame time each call.
                if (m_aTrack[j].StartStep <= m_iCurrCycle)
                {
                    m_aTrack[j].Advance(a);
                }
            }

            // Events are ticked every frame, not only on new cycles, with the seconds left over
            // inside the current cycle.
            EventCycle(m_iCurrCycle, m_fTime);
        }

        private void EventCycle(int iEvent, float fTime)
        {
            if (m_aEvent == null)
                return;

            // The check uses equality, so the cutscene stops on the single frame that reaches
            // EndCycle; no events are ticked on that frame.
            if (iEvent == m_iEndCycle)
            {
                StopCutscene();
                return;
            }

            for (int i = 0; i < m_aEvent.Length; i++)
            {
                m_aEvent[i].Tick(iEvent, fTime, ref AmbientCue);
            }
        }

        public void InvokeCallback(int index)
        {
            // Indices at or past the end of the array are ignored.
            if (index < m_oCallback.Length)
            {
                m_oCallback[index]();
            }
        }

        /// <summary>
        /// True shows the shared loading message box and false hides it; the game's loading state
        /// follows the same flag.
        /// </summary>
        public void SetPaused(bool a)
        {
            m_Game.SetLoading(a);

            if (a)
            {
                AppHost.GameContext.GetInstance().OpenCommonLoadingMessageBox();
            }
            else
            {
                AppHost.GameContext.GetInstance().HideCommonLoadingMessageBox();
            }
        }

        /// <summary>
        /// Rewinds the clock and tracks but leaves each event's PlayedCount and the track
        /// countdowns as they are.
        /// </summary>
        public void Restart()
        {
            m_fTime = 0;
            m_iCurrCycle = 0;

            for (int i = 0; i < m_aTrack.Length; i++)
            {
                m_aTrack[i].Reset();
            }
        }

        /// <summary>
        /// Rewinds the clock, stops UI music and unpauses before ticking events once at cycle 0; if
        /// EndCycle is 0, that tick ends the cutscene at once.
        /// </summary>
        public void SwitchTo(Callbacks.ActionHandler oState)
        {
            m_fTime = 0;
            m_iCurrCycle = 0;
            m_Game.GetSound().UIStopMusic();
            SetPaused(false);
            EventCycle(0, 0f);

            for (int i = 0; i < m_aEvent.Length; i++)
            {
                // Zeroed after the cycle-0 tick, so every event starts the run with a clean play
                // count.
                m_aEvent[i].PlayedCount = 0;
            }

            m_Game.cutsceneEndCallback = oState;
        }

        public void StopCutscene()
        {
            // A scripted cutscene leaves the music as it is; its end still reaches its callback.
            if (m_Game.IsScript())
            {
                m_Game.ResumeMode();
                return;
            }

            // When LoopMusic is true, Stop is called a second time without arguments after the
            // call with an empty string.
            AppHost.GameContext.GetInstance().Music.Stop("");

            if (LoopMusic)
            {
                AppHost.GameContext.GetInstance().Music.Stop();
            }

            m_Game.ResumeMode();
        }

        /// <summary>
        /// Hides the page; RevealPage shows it again.
        /// </summary>
        public void EventPlay()
        {
            m_Page.Visible = false;
        }

        public void RevealPage()
        {
            m_Page.Visible = true;
        }
    }
}
