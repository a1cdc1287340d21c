/*
 * Identifies each tutorial topic that IGameEventHandler2 can open or check as already displayed,
 * and the arena takes a flag to turn tutorials on.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum GameTutorialType
    {
        BasicControl,
        CombatScores,
        HeatLevel,
        BreakGuard,
        DragonPower,
        MoveTech,
        AttacTech,
        CounterAttack,
        SkillList,
        Emblem,
        /// <summary>
        /// The CT_ members form one run, bracketed by CT_Start and CT_End.
        /// </summary>
        CT_Start,
        CT_SnapAttack,
        CT_SnapProperty,
        CT_BasicAttack,
        CT_ComboMoves,
        CT_SuperAttack,
        CT_Dash,
        CT_AirDash,
        CT_AirSnap,
        CT_SpringJump,
        CT_CounterAttack,
        CT_JumpAttack,
        CT_ProjectileCounter,
        CT_ExplosiveObj,
        CT_Basic,
        CT_End,
    }
}
