/*
 * Runs one looping sub-timeline of a cutscene: its events are parsed through the owning
 * ScreenController and replayed in periods of StepLength ticks. Once the controller's global cycle
 * reaches StartStep, Advance receives frame time, wraps it at each period end and counts down the
 * periods. Inside a period, the elapsed time is rounded to a tick index, and events are triggered
 * whenever that index changes. Events are ticked every frame with the controller's shared
 * AmbientCue.
 */
using System;
using System.Xml;

using Engine;
using Engine.Base;

using Game.Effects;
using Game.Screens;

namespace Game.Timelines
{
    class Track
    {
        public int StartStep;
        public int StepLength;
        private int m_iCurrEvent;

        /// <summary>
        /// Periods left to run; -1 means the track loops without end, and reaching 0 finishes it.
        /// </summary>
        public int m_iCurrCycle;
    
        private ScheduledCue[] m_aEvent;

        private ScreenController m_oLoader;
        /// <summary>
        /// Seconds into the current period, wrapped back below TickInterval times StepLength.
        /// </summary>
        private float m_fVarTime;

        public Track(ScreenController parent)
        {
            m_oLoader = parent;
        }

        public void LoadXml(XmlNode iNode)
        {
            // StartStep comes from the Repeat attribute, default 1, and StepLength from Total,
            // default 10, which gives a period of 0.4 s.
            StartStep = Utility.GetIntAttribute(iNode, "Repeat", 1);
            StepLength = Utility.GetIntAttribute(iNode, "Total", 10);

            m_iCurrCycle = Utility.GetIntAttribute(iNode, "Cooldown", -1);

            // Sized by every child node, and each one must wrap a known event element, or the load
            // throws.
            m_aEvent = new ScheduledCue[iNode.ChildNodes.Count];
            int i = 0;

            foreach (XmlNode mTrackNode in iNode.ChildNodes)
            {
                XmlNode oEventText = mTrackNode.SelectSingleNode("EventText");
                XmlNode oOopsFunc = mTrackNode.SelectSingleNode("EventOopsFunc");
                XmlNode oEventTextRae = mTrackNode.SelectSingleNode("EventTextRae");
                XmlNode oEventImageRae = mTrackNode.SelectSingleNode("EventImageRae");
                XmlNode oMusic = mTrackNode.SelectSingleNode("EventMusic");

                if (oEventText != null)
                {
                    m_aEvent[i] = m_oLoader.ParseDelayedEffect(oEventText);
                }
                else if (oOopsFunc != null)
                {
                    m_aEvent[i] = m_oLoader.LoadEventOopsFunc(oOopsFunc);
                }
                else if (oEventTextRae != null)
                {
                    m_aEvent[i] = m_oLoader.ParseLabelEffect(oEventTextRae);
                }
                else if (oEventImageRae != null)
                {
                    m_aEvent[i] = m_oLoader.ParseSpriteEffect(oEventImageRae, "Track");
                }
                else if (oMusic != null)
                {
                    m_aEvent[i] = m_oLoader.ParseCallEffect(oMusic);
                }
                else
                {
                    throw new Exception("Cutscene::Track - Never heard about this event please extend the code.");
                }

                m_aEvent[i].StartCycle = Utility.GetIntAttribute(mTrackNode, "Cycle", 0);
                m_aEvent[i].Duration = Utility.GetIntAttribute(mTrackNode, "Duration", 1);
                m_aEvent[i].Repeats = Utility.GetIntAttribute(mTrackNode, "Interval", 0);
                m_aEvent[i].Period = Utility.GetIntAttribute(mTrackNode, "Cooldown", 0);
                // Unlike top-level events, each track event gets ChangeTo once its timing is set.
                m_aEvent[i].ChangeTo();
                i++;
            }
        }

        /// <summary>
        /// m_iCurrCycle is not restored, so a finished track that has counted down to 0 runs one
        /// more period after Reset and stops again.
        /// </summary>
        public void Reset()
        {
            m_fVarTime = 0;
            m_bFinished = false;
        }

        /// <summary>
        /// Set when the countdown reaches 0; together with a zero count it makes Advance return at
        /// once.
        /// </summary>
        private bool m_bFinished = false;

        public void Advance(float timeIncrement)
        {
            // A track with count -1 never satisfies this check, so it keeps looping.
            if (m_bFinished
                && m_iCurrCycle == 0
                )
            {
                return;
            }
            m_fVarTime += timeIncrement;

            // One period is TickInterval times StepLength; with 10 steps, crossing 0.4 s wraps the
            // time and lowers the count.
            if (m_fVarTime >= ScreenController.TickInterval*StepLength)
            {

                m_fVarTime -= ScreenController.TickInterval*StepLength;

                if (m_iCurrCycle != -1)
                {
                    if (m_iCurrCycle > 0)
                    {
                        m_iCurrCycle--;
                    }
                    // With a count of 2 the track finishes after its second period; that last
                    // Advance still ticks events, and later calls return early.
                    if (m_iCurrCycle == 0)
                    {
                        m_bFinished = true;
                    }
                }
            }

            // Convert.ToInt32 rounds to the nearest integer, so 0.05 s gives index 1 (0.05 / 0.04
            // = 1.25).
            int c = Convert.ToInt32(m_fVarTime / ScreenController.TickInterval);

            if (c != m_iCurrEvent)
            {
                m_iCurrEvent = c;

                for (int i = 0; i < m_aEvent.Length; i++)
                {
                    m_aEvent[i].CheckTrigger(m_iCurrEvent);
                }
            }

            // The second argument is the time inside the current tick; for 0.05 s at index 1 it is
            // 0.01 s.
            TickEvents(m_iCurrEvent, m_fVarTime - m_iCurrEvent * ScreenController.TickInterval);
        }

        private void TickEvents(int iEvent, float fTime)
        {
            if (m_aEvent == null)
                return;

            for (int i = 0; i < m_aEvent.Length; i++)
            {
                m_aEvent[i].Tick(iEvent, fTime, ref m_oLoader.AmbientCue);
            }
        }
    }
}
