using System;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// The AI's move styles by name: how a unit walks toward, around and away from its target.
    /// </summary>
    [Serializable]
    public class MoveDB
    {
        /// <summary>
        /// The skill, speed and desire of one way of moving.
        /// </summary>
        [Serializable]
        public class Choice
        {
            public Skill skill = Skill.Stand;
            public float speed;
            public float desire = 1f;

            public void Get(ref float moveDesire, ref Skill moveSkill, ref float moveSpeed)
            {
                moveDesire = this.desire;
                moveSkill = this.skill;
                moveSpeed = this.speed;
            }
        }

        /// <summary>
        /// One move style.
        /// </summary>
        [Serializable]
        public class Data
        {
            public string name;
            public Choice frontMove = new Choice();
            public Choice sideMove = new Choice();
            public Choice backMove = new Choice();
            public int rate_CircleMove;
        }

        public Data[] datas = new Data[0];

        /// <summary>
        /// The index of the style with that name, or -1.
        /// </summary>
        public int GetIndex(string name)
        {
            return Array.FindIndex(this.datas, data => data.name == name);
        }
    }
}
