using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;


namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// Shared enums for unit definitions; values are plain ints, so reordering members changes what
    /// stored or transmitted numbers mean.
    /// </summary>
    public class UnitDefine
    {
        /// <summary>
        /// Default is pinned to 0, so a zeroed field reads as Default; Positive and Passive follow
        /// as 1 and 2.
        /// </summary>
        public enum AIAttackStyle
        {
            /// <summary>
            /// 默认
            /// </summary>
            Default = 0,
            /// <summary>
            /// 主动
            /// </summary>
            Positive,
            /// <summary>
            /// 被动
            /// </summary>
            Passive
        }

        /// <summary>
        /// 材质类型
        /// </summary>
        public enum Material
        {
            /// <summary>
            /// FreshAndBlood is pinned to 0, so an unset material defaults to flesh; the others
            /// count up from 1.
            /// </summary>
            FreshAndBlood = 0,  //血肉
            Wood,               //木头
            Pottery,            //陶瓷
            Stone,              //石头
            Null,
        };

        /// <summary>
        /// Members are numbered implicitly from Hero = 0, so inserting a voice shifts every later
        /// value.
        /// </summary>
        public enum Voicer
        {
            /// <summary>
            /// 英雄声音
            /// </summary>
            Hero,
            /// <summary>
            /// 男：标准声
            /// </summary>
            MaleDefault, 
            /// <summary>
            /// 男：猥琐男
            /// </summary>
            MaleFat,
            /// <summary>
            /// 男：碎嘴男
            /// </summary>
            MalePoor,
            /// <summary>
            /// 男：骷髅男
            /// </summary>
            MaleCreepy,
            /// <summary>
            /// 男：弱智男
            /// </summary>
            MaleFool,
            /// <summary>
            /// 男：白痴男
            /// </summary>
            MaleFool_B,
            /// <summary>
            /// 男：酷B男
            /// </summary>
            MaleCool,
            /// <summary>
            /// 男：猛男
            /// </summary>
            MaleMighty,
            /// <summary>
            /// 男：疯子男
            /// </summary>
            MaleCrazy,
            /// <summary>
            /// 男：奸男
            /// </summary>
            MaleTricky,
            /// <summary>
            /// 男：老人
            /// </summary>
            MaleElder,
            /// <summary>
            /// 男：皇帝
            /// </summary>
            MaleEmperor,
            /// <summary>
            /// 女：标准声
            /// </summary>
            FemaleDefault,
            /// <summary>
            /// 女：淫荡
            /// </summary>
            FemaleNaughty,
            /// <summary>
            /// 女：性感
            /// </summary>
            FemaleSexy,
            /// <summary>
            /// 女：泼妇
            /// </summary>
            FemaleCrazy,
            /// <summary>
            /// 女：帅小姐
            /// </summary>
            FemaleCool,
            /// <summary>
            /// 女：太后
            /// </summary>
            FemaleQueen,
            /// <summary>
            /// Max is a count sentinel equal to the number of real voices, not a voice; keep it
            /// last.
            /// </summary>
            Max
        };

    }

}
