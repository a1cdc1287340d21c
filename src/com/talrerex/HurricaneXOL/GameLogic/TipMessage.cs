/*
 * Holds one TipDB.Prop per in-game tip, from critical hits and heat changes to tutorial and quest
 * instruction formats. HurricaneDB.LoadTipMessage fills it from UI/UITipMessage.xml through
 * Common.LoadGeneric and keeps it in a static field.
 */
using System;
using System.Xml.Serialization;

using com.talrerex.HurricaneXOL.Engine;
namespace com.talrerex.HurricaneXOL.GameLogic
{
    [Serializable]
    public class TipMessage
    {
        public TipDB.Prop criticalHit;
        public TipDB.Prop success;
        public TipDB.Prop complete;

        public TipDB.Prop heatUp;
        public TipDB.Prop heatDown;

        public TipDB.Prop leaveStage;

        public TipDB.Prop releasePower;

        public TipDB.Prop useItem;
        public TipDB.Prop pickUp;
        public TipDB.Prop shock;
        
        public TipDB.Prop interact;

        public TipDB.Prop tutorialMask;

        public TipDB.Prop instructionFormat_Tutorial;
        public TipDB.Prop instructionFormat_Quest;
        public TipDB.Prop instructionFormat_FeedBack;
    }
}
