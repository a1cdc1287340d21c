/*
 * Loads shared game tables into static fields and rebuilds them on each ReloadData call, which the
 * constructor also runs. The order in ReloadData matters: ActorBody's unit table and the pose
 * table actLists must exist before LoadSkillData. LoadSkillData resolves each skill's action names
 * into pose-table indices. The resulting skills array, indexed by skill enum value, then serves
 * GetActId lookups.
 */
using com.talrerex.HurricaneXOL.GameLogic.AI;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

using Engine.Base;
using MsgID = com.talrerex.HurricaneXOL.Protocols.Common.MsgID;
using System;
using System.Windows.Forms;
using com.talrerex.HurricaneXOL.Protocols.Server;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.UI_Part;
using UnderlingCalls;
using MissileFlight;
using SupplyDrops;
using CombatAi;
using ItemSlots;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    public class HurricaneDB
    {
        public LabelDB lable;

        public static SkillDB.SkillData[] skills;
        public static NewPoseTable actLists;

        public static TipMessage tipMessage;
        
        public HurricaneDB()
        {
            ReloadData();
        }

        public void ReloadData()
        {
            LoadTipMessage();

            ActPlan.LoadFile();
            ActorBody.LoadTable();
            DroppedSupply.ResetInfo();

            actLists = new NewPoseTable();
            // Built before LoadSkillData, which searches this table by name hash.
            actLists.Init(GlobalVariables.Instance.UnitActServerPath, GlobalVariables.Instance.UnitActPath);
            MissileInstance.LoadTable();
            
            LoadSkillData(ActorBody.UnitTable);
            Move.LoadFile();
            SightSensor.Reset();
            SightSensor.Default.Init();
            ChatUseServer.Init();
            ChatUseIme.Init();
            ItemSlot.LoadDatabases();
        }

        private void LoadSkillData(UnitDB u)
        {
            if (skills != null)
            {
                skills = null;
            }
            SkillDB skd = Common.LoadGeneric<SkillDB>(PackingOptions.Gamedata, "chars/SkillData.xml", Common.MsgID.LoadSumRoleTable);
            // Fixed 446 slots indexed by each entry's skill value. Skills absent from the file
            // stay null, and a later entry for the same skill replaces an earlier one.
            skills = new SkillDB.SkillData[446];
            foreach (SkillDB.SkillData d in skd.datas)
            {
                if (d.actIndexers != null)
                {
                    d.FillActIndexerFromVersion2(u);
                    for (int i = 0; i < d.actIndexers.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(d.actIndexers[i].actName))
                        {
                            string _actName = d.actIndexers[i].actName;
                            // Names without an underscore get "_" plus belong appended, so an
                            // actName of Kick with belong A is looked up as Kick_A.
                            if (!_actName.Contains("_"))
                            {
                                _actName += "_" + d.actIndexers[i].belong;
                            }
                            int aa = Utility.GetStringHash(_actName);
                            int index = -1;
                            // The array is sized by the number of poses sharing this hash. The
                            // loop below starts searching from index -1 and stores each match in
                            // the order found.
                            d.actIndexers[i].actId = new int[actLists.TotalAct(aa)];
                            int counter = 0;
                            while (actLists.SearchByName(ref index, aa))
                            {
                                d.actIndexers[i].actId[counter] = index;
                                counter++;
                            }
                        }
                    }
                }
                skills[(int)d.skill] = d;
                // Adjust runs on the stored entry only after its act ids are filled.
                skills[(int)d.skill].Adjust();
            }
        }

        private void LoadTipMessage()
        {
            if(tipMessage!=null)
            {
                tipMessage = null;
            }

            tipMessage = Common.LoadGeneric<TipMessage>(PackingOptions.Gamedata, "UI/UITipMessage.xml", Common.MsgID.LoadUITipMessage);
        }

        public static int GetActId(UnitDB.Data unitProp, Skill skill_id, int indexSeed)
        {
            // Both overloads delegate to the skill's own entry in the static array that
            // LoadSkillData fills.
            return skills[(int)skill_id].GetPoseTableIndex(unitProp, indexSeed);
        }

        public static int GetActId(UnitDB.Data unitProp, Skill skill_id, int indexSeed, ref ActIndexer actData)
        {
            return skills[(int)skill_id].GetPoseTableIndex(unitProp, indexSeed, ref actData);
        }
    }
}
