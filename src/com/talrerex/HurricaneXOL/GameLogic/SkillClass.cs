/*
 * Declares the categories a skill or action can belong to, with None as the zero default.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum SkillClass
    {
        None,
        Move,
        Common,
        Strong,
        Super,
        Snap,
        Technical,
        Reflect,
        Light,
        Hurt,
        LightHurt,
        AttackReady,
        Evade,
        Die
    }
}
