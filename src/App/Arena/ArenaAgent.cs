/*
 * Chooses, once per call, which skill a fighter starts next from its fight input, its body state
 * and its current skill. ChooseCombatMove and ChooseRevengeMove each read the CharacterState in
 * body.Follower for the input direction, steer the body relative to the camera held by the class's
 * eventHandler, and reduce the input to a ComboSet.Direct. They then try candidate skills in a
 * fixed priority order and return as soon as one starts. Both follow the current skill's combo set
 * first, then hand SkillGroups from the unit's playerSkillControlSet to TryUseSkillGroup, which
 * starts the first matching entry. Counter escapes go through TryStartSkill followed by
 * body.ConsumeCounter, and numbered feature flags switch whole methods or paths on or off.
 */
using FightInputs;
using CombatAi;
using Characters;
using FeatureSwitches;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace App.Arena {
    internal partial class ArenaAgent : com.talrerex.HurricaneXOL.Protocols.IGameArena 
    {

        /// <summary>
        /// Picks the next skill for one actor in normal combat, splitting first on control state. A
        /// fighter that has lost consciousness, or whose control mode is -1, may only escape with a
        /// counter. Control mode 0 gets a short list of escapes and no movement. Any other mode
        /// moves, chains combos, and then falls through get-up groups, block and evade, ultimate,
        /// jumps and directional attacks. Each start that succeeds ends the call, so earlier tries
        /// take priority over later ones.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void ChooseCombatMove (FightInput input,  ActorBody body) 
        {
            // Flag 1636 turns the whole method off; nothing below runs, not even movement.
            if (FeatureFlags.IsEnabled (1636)) 
            {
                return;
            }
            // state supplies InputDirection for most skill starts below, and is cleared at the end
            // of the control-mode-0 branch.
            CharacterState state = body.Follower;
            // Knocked-out fighters and control mode -1 only get counter escapes. Every path in
            // this branch returns, so no movement or attack logic runs for them.
            if (body.IsInFightState (com.talrerex.HurricaneXOL.GameLogic.FightState.LostConscious) || body.GetControlMode () == -1) 
            {
                // Without an available counter nothing is tried. The tries run in priority order:
                // each successful start spends the counter through ConsumeCounter and returns, and
                // a failed try moves on to the next.
                if (body.CanCounter ()) 
                {
                    // Airborne escape order is air ultimate, air dash, air hurt block, then back
                    // roll. The trailing float differs per skill and is passed through as it
                    // stands.
                    if (!body.IsGrounded ()) 
                    {
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.AirUltimateReady, 0, false, state.InputDirection, 5.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.AirDash, 0, false, state.InputDirection, 8.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.AirHurtBlock, 0, false, state.InputDirection, 0.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.JumpBackRoll, 0, false, state.InputDirection, 0.1f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                    }
                    else 
                    {
                        // Grounded escape order is ultimate, hurt block, evade, then back roll.
                        // HurtBlock is aimed along GetTargetDirection; the other tries use
                        // state.InputDirection.
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.UltimateReady, 0, false, state.InputDirection, 5.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.HurtBlock, 0, false, body.GetTargetDirection (), 0.1f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.Evade, 0, false, state.InputDirection, 0.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.JumpBackRoll, 0, false, state.InputDirection, 0.1f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                    }
                }
                // Reached when no counter is available or every escape failed; nothing else
                // happens this call.
                return;
            }
            // Control mode 0 allows only escapes from specific situations and never reaches the
            // movement code below.
            if (body.GetControlMode () == 0) 
            {
                // An airborne fighter whose current skill is LightAirHurt may break out with air
                // ultimate, air dash or air hurt block, in that order.
                if (body.IsAirborne && !body.IsInFightState (com.talrerex.HurricaneXOL.GameLogic.FightState.LostConscious) && body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.LightAirHurt) 
                {
                    if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.AirUltimateReady, 0, false, state.InputDirection, 5.0f)) 
                    {
                        body.ConsumeCounter ();
                        return;
                    }
                    if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.AirDash, 0, false, state.InputDirection, 8.0f)) 
                    {
                        body.ConsumeCounter ();
                        return;
                    }
                    if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.AirHurtBlock, 0, false, state.InputDirection, 0.0f)) 
                    {
                        body.ConsumeCounter ();
                        return;
                    }
                }
                else if (body.GetMoveState () == com.talrerex.HurricaneXOL.GameLogic.MoveStateData.Unlock) 
                {
                    // With move state Unlock, an airborne fighter can only air dash, while a
                    // grounded one tries ultimate, then hurt block toward the target, then evade.
                    if (body.IsAirborne) 
                    {
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.AirDash, 0, false, state.InputDirection, 8.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                    }
                    else 
                    {
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.UltimateReady, 0, false, state.InputDirection, 5.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.HurtBlock, 0, false, body.GetTargetDirection (), 0.1f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                        // Evade is skipped while the fighter is already evading, so an evade
                        // cannot restart itself from this branch.
                        if (body.CurrentSkill.skill != com.talrerex.HurricaneXOL.GameLogic.Skill.Evade && TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.Evade, 0, false, state.InputDirection, 0.0f)) 
                        {
                            body.ConsumeCounter ();
                            return;
                        }
                    }
                }
                // Runs only when no try above applied or every one failed, because each successful
                // start returns before this point.
                state.ClearInput ();
                return;
            }
            // From here on the fighter is in free control. A grounded body's MoveVector is reset
            // to zero before steering; an airborne body keeps the previous vector unless the
            // steering below overwrites it.
            if (!body.IsAirborne) 
            {
                body.MoveVector.X = 0.0f;
                body.MoveVector.Y = 0.0f;
            }
            // Speed scales linearly with stick strength. For example, a MoveSpeed of 4.0 at half
            // stick (0.5) gives 2.0, and a released stick gives 0.
            float speed = body.MoveSpeed;
            speed = speed *input.StickStrength;
            if (input.StickStrength > 0.0f) 
            {
                // The stick angle is taken relative to the camera with a quarter-turn offset:
                // heading = camera direction − π/2 + stick angle. With the camera at 0 and a stick
                // angle of π/2, the heading is 0, the camera's own direction.
                body.MoveToward (eventHandler.Camera.Direction - 90.0f /180.0f *3.14159265f + input.StickAngle, speed);
            }
            else 
            {
                // With the stick released, a steerable body is pointed along the stored input
                // direction at speed 0. Otherwise MoveVector is copied from the current velocity.
                if (body.CanSteer ()) 
                {
                    body.MoveToward (state.InputDirection, speed);
                }
                else 
                {
                    body.MoveVector = body.Velocity;
                }
            }
            // skillData is the current skill's record; its comboSet holds the follow-up entries
            // tested below.
            com.talrerex.HurricaneXOL.GameLogic.SkillDB.SkillData skillData = body.CurrentSkill;
            com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.None;
            int comboIndex = 100;
            com.talrerex.HurricaneXOL.GameLogic.MoveStateData moveState = body.GetMoveState ();
            // Two direction keys held together give a diagonal directly: keys 0 and 2 give
            // FrontLeft, 0 and 3 give FrontRight, 1 and 2 give BackLeft, and 1 and 3 give
            // BackRight. The pairs are checked in that order, so holding three keys picks the
            // first matching pair. Any other key state, including a single key, falls back to the
            // angle below.
            if (input.DirectionKeys[0] > 0 && input.DirectionKeys[2] > 0) 
            {
                direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontLeft;
            }
            else if (input.DirectionKeys[0] > 0 && input.DirectionKeys[3] > 0) 
            {
                direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontRight;
            }
            else if (input.DirectionKeys[1] > 0 && input.DirectionKeys[2] > 0) 
            {
                direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackLeft;
            }
            else if (input.DirectionKeys[1] > 0 && input.DirectionKeys[3] > 0) 
            {
                direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackRight;
            }
            else 
            {
                // The angle is measured in radians from the camera direction to the input
                // direction, or to the body's facing when UseInputDirection is false.
                float angle = 0.0f;
                if (input.UseInputDirection) 
                {
                    angle = state.InputDirection -eventHandler.Camera.Direction;
                }
                else 
                {
                    angle = body.GetDirection () -eventHandler.Camera.Direction;
                }
                // Normalizes into [0, 2π) by whole turns. For example, −0.3 becomes about 5.983,
                // and 7.0 becomes about 0.717.
                while (angle >= 2.0f *3.14159265f) 
                {
                    angle -= 2.0f *3.14159265f;
                }
                while (angle < 0.0f) 
                {
                    angle += 2.0f *3.14159265f;
                }
                // Splits the circle into eight sectors in units of π/16. Front, Left, Back and
                // Right each span two units (22.5°), centred on 0, 8, 16 and 24; each diagonal
                // spans the six units between them. Front wraps around zero, hence the OR, and
                // together the sectors cover all of [0, 2π). For example, 0.5 lies between π/16 ≈
                // 0.196 and 7π/16 ≈ 1.374, giving FrontLeft; 5.983 lies between 25π/16 ≈ 4.909 and
                // 31π/16 ≈ 6.087, giving FrontRight.
                if (angle >= 3.14159265f /16.0f *31.0f || angle < 3.14159265f /16.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Front;
                }
                else if (angle >= 3.14159265f /16.0f && angle < 3.14159265f /16.0f *7.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontLeft;
                }
                else if (angle >= 3.14159265f /16.0f *7.0f  && angle < 3.14159265f /16.0f *9.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Left;
                }
                else if (angle >= 3.14159265f /16.0f *9.0f  && angle < 3.14159265f /16.0f *15.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackLeft;
                }
                else if (angle >= 3.14159265f /16.0f *15.0f  && angle < 3.14159265f /16.0f *17.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Back;
                }
                else if (angle >= 3.14159265f /16.0f *17.0f  && angle < 3.14159265f /16.0f *23.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackRight;
                }
                else if (angle >= 3.14159265f /16.0f *23.0f  && angle < 3.14159265f /16.0f *25.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Right;
                }
                else if (angle >= 3.14159265f /16.0f *25.0f  && angle < 3.14159265f /16.0f *31.0f ) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontRight;
                }
            }
            // Combo chaining takes priority over every generic move below. Entries are tested in
            // array order, and the first one MatchesCombo accepts is started. The method returns
            // right after the start call without looking at its result.
            if (skillData.comboSet != null) 
            {
                for (comboIndex = 0; comboIndex < skillData.comboSet.Length; comboIndex++) 
                {
                    if (body.MatchesCombo (skillData.comboSet[comboIndex], input.StickStrength, direct)) 
                    {
                        com.talrerex.HurricaneXOL.GameLogic.SkillDB.SkillData nextSkillData = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.skills[(int) skillData.comboSet[comboIndex].nextSkill];
                        // keepCurrentDirection starts the follow-up along the body's present
                        // facing and does not pass skipInputCheck. Otherwise the follow-up is
                        // aimed along the input direction, through StartSkillForceReverse when
                        // forceSetReverse is set and through StartComboSkill when it is not.
                        if (skillData.comboSet[comboIndex].keepCurrentDirection) 
                        {
                            StartSkillKeepDirection (body, skillData.comboSet[comboIndex].nextSkill, skillData.comboSet[comboIndex].startFrame, skillData.comboSet[comboIndex].switchReverse, body.GetDirection (), skillData.comboSet[comboIndex].dashSpeed, skillData.comboSet[comboIndex].transferSet, skillData.comboSet[comboIndex].isChaseAttack);
                        }
                        else 
                        {
                            if (skillData.comboSet[comboIndex].forceSetReverse) 
                            {
                                StartSkillForceReverse (body, skillData.comboSet[comboIndex].nextSkill, skillData.comboSet[comboIndex].startFrame, skillData.comboSet[comboIndex].switchReverse, state.InputDirection, skillData.comboSet[comboIndex].dashSpeed, skillData.comboSet[comboIndex].transferSet, skillData.comboSet[comboIndex].isChaseAttack, skillData.comboSet[comboIndex].skipInputCheck);
                            }
                            else 
                            {
                                StartComboSkill (body, skillData.comboSet[comboIndex].nextSkill, skillData.comboSet[comboIndex].startFrame, skillData.comboSet[comboIndex].switchReverse, state.InputDirection, skillData.comboSet[comboIndex].dashSpeed, skillData.comboSet[comboIndex].transferSet, skillData.comboSet[comboIndex].isChaseAttack, skillData.comboSet[comboIndex].skipInputCheck);
                            }
                        }
                        return;
                    }
                }
            }
            // Fighters in a get-up skill consult the matching group from the unit's
            // playerSkillControlSet: ground get-ups use skillGroup_GetUp, air get-ups use
            // skillGroup_AirGetUp, and AirBreak uses skillGroup_AirBreak. If the group starts
            // nothing, control falls through to blocking and the generic moves.
            if (body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.LieGetUp || body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.CrawlGetUp || body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.BlowHurtGetUp) 
            {
                com.talrerex.HurricaneXOL.GameLogic.SkillGroup getUpGroup = body.UnitData.playerSkillControlSet.skillGroup_GetUp;
                if (TryUseSkillGroup (getUpGroup, input, body, direct)) 
                {
                    return;
                }
            }
            else if (body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.AirLieGetUp || body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.AirCrawlGetUp) 
            {
                com.talrerex.HurricaneXOL.GameLogic.SkillGroup airGetUpGroup = body.UnitData.playerSkillControlSet.skillGroup_AirGetUp;
                if (TryUseSkillGroup (airGetUpGroup, input, body, direct)) 
                {
                    return;
                }
            }
            else if (body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.AirBreak) 
            {
                com.talrerex.HurricaneXOL.GameLogic.SkillGroup airBreakGroup = body.UnitData.playerSkillControlSet.skillGroup_AirBreak;
                if (TryUseSkillGroup (airBreakGroup, input, body, direct)) 
                {
                    return;
                }
            }
            // Block and evade are offered in the Unlock fight state, in the WaitTouchGround or
            // DiveToGround move states, or when the current skill has type 0. The inner test also
            // requires a grounded body in move state Unlock, so a fighter admitted only through
            // the two landing move states tries nothing here.
            if (body.IsInFightState (com.talrerex.HurricaneXOL.GameLogic.FightState.Unlock) || moveState == com.talrerex.HurricaneXOL.GameLogic.MoveStateData.WaitTouchGround || moveState == com.talrerex.HurricaneXOL.GameLogic.MoveStateData.DiveToGround || (int) body.CurrentSkill.type == 0) 
            {
                if (!body.IsAirborne) 
                {
                    if (moveState == com.talrerex.HurricaneXOL.GameLogic.MoveStateData.Unlock) 
                    {
                        // No new block starts while the fighter is already in Block,
                        // EmergencyBlock or HurtBlock, and this also skips the evade. The block
                        // faces the target, while the evade follows the input direction and is
                        // skipped while already evading.
                        if (body.CurrentSkill.skill != com.talrerex.HurricaneXOL.GameLogic.Skill.Block && body.CurrentSkill.skill != com.talrerex.HurricaneXOL.GameLogic.Skill.EmergencyBlock && body.CurrentSkill.skill != com.talrerex.HurricaneXOL.GameLogic.Skill.HurtBlock) 
                        {
                            if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.Block, 0, false, body.GetTargetDirection (), 0.1f)) 
                            {
                                body.ConsumeCounter ();
                                return;
                            }
                            if (body.CurrentSkill.skill != com.talrerex.HurricaneXOL.GameLogic.Skill.Evade && TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.Evade, 0, false, state.InputDirection, 0.0f)) 
                            {
                                body.ConsumeCounter ();
                                return;
                            }
                        }
                    }
                }
            }
            // These are the defaults for the directional attacks. They switch to 0 and 8.5 in the
            // Unlock fight state or when the current skill has type 0, which is the same test that
            // guards the attack block below.
            int startFrame = -1;
            float dashSpeed = 5.0f;
            if (body.IsInFightState (com.talrerex.HurricaneXOL.GameLogic.FightState.Unlock) || (int) body.CurrentSkill.type == 0) 
            {
                // For ultimate preparation, a released stick starts the back-step variant toward
                // the target, and a held stick starts the forward one along the input direction.
                // Neither path spends a counter.
                if (input.StickStrength <= 0.0f) 
                {
                    if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.UltimateReady_BackStep, 0, false, body.GetTargetDirection (), 1.0f)) 
                    {
                        return;
                    }
                }
                else 
                {
                    if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.UltimateReady, 0, false, state.InputDirection, 1.0f)) 
                    {
                        return;
                    }
                }
                startFrame = 0;
                dashSpeed = 8.5f;
            }
            if (body.IsInFightState (com.talrerex.HurricaneXOL.GameLogic.FightState.Unlock) || (int) body.CurrentSkill.type == 0) 
            {
                // Grounded free moves run in priority order: a jump chosen by stick strength, then
                // CommonCombo01, then the directional attacks available to characters with
                // JetPunch.
                if (!body.IsAirborne) 
                {
                    // Stick strength above 0.1 tries BasicJump. Anything up to 0.1, including a
                    // released stick, tries JumpBackRoll instead. Both start at frame 2.
                    if (input.StickStrength > 0.1f) 
                    {
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.BasicJump, 2, false, state.InputDirection, 4.0f)) 
                        {
                            return;
                        }
                    }
                    else 
                    {
                        if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.JumpBackRoll, 2, false, state.InputDirection, 0.1f)) 
                        {
                            return;
                        }
                    }
                    // Tried whenever the jump try did not start, at any stick strength.
                    if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.CommonCombo01, 0, false, state.InputDirection, 0.1f)) 
                    {
                        return;
                    }
                    // The directional attack table is only open to characters whose state reports
                    // JetPunch through HasSkill.
                    if (state.HasSkill (com.talrerex.HurricaneXOL.GameLogic.Skill.JetPunch)) 
                    {
                        // reversed starts as the body's IsReversed value and goes through
                        // SwitchBool when AngleDiffToDegree between the input direction and the
                        // facing exceeds 90. This value decides which of the two side attacks
                        // Right and Left pick.
                        bool reversed = body.IsReversed ();
                        if (com.talrerex.HurricaneXOL.Protocols.Common.AngleDiffToDegree (state.InputDirection, body.GetDirection ()) > 90.0f) 
                        {
                            com.talrerex.HurricaneXOL.Protocols.Common.SwitchBool (ref reversed);
                        }
                        // A released stick starts JetPunch toward the target; a held stick picks
                        // an attack by the sector in direct.
                        if (input.StickStrength <= 0.0f) 
                        {
                            if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.JetPunch, 0, false, body.GetTargetDirection (), 0.1f)) 
                            {
                                return;
                            }
                        }
                        else 
                        {
                            // Front maps to ForwardKick and Back to ArmRush, both through
                            // TryStartSkill; the rest go through StartSkillForceReverse. Right and
                            // Left choose between SideBelineKick and SideArmRush with opposite
                            // reversed tests, passing switchReverse false for Right and true for
                            // Left. For example, with reversed false, Right starts SideArmRush and
                            // Left starts SideBelineKick. FrontRight and FrontLeft use RoundHorse
                            // with false and true, and BackRight and BackLeft use RoundPunch with
                            // true and false.
                            if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Front) 
                            {
                                if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.ForwardKick, startFrame, false, state.InputDirection, dashSpeed)) 
                                {
                                    return;
                                }
                            }
                            else if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Back) 
                            {
                                if (TryStartSkill (body, com.talrerex.HurricaneXOL.GameLogic.Skill.ArmRush, startFrame, false, state.InputDirection, dashSpeed)) 
                                {
                                    return;
                                }
                            }
                            else if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Right) 
                            {
                                if (reversed) 
                                {
                                    if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.SideBelineKick, startFrame, false, state.InputDirection, dashSpeed)) 
                                    {
                                        return;
                                    }
                                }
                                else 
                                {
                                    if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.SideArmRush, startFrame, false, state.InputDirection, dashSpeed)) 
                                    {
                                        return;
                                    }
                                }
                            }
                            else if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Left) 
                            {
                                if (!reversed) 
                                {
                                    if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.SideBelineKick, startFrame, true, state.InputDirection, dashSpeed)) 
                                    {
                                        return;
                                    }
                                }
                                else 
                                {
                                    if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.SideArmRush, startFrame, true, state.InputDirection, dashSpeed)) 
                                    {
                                        return;
                                    }
                                }
                            }
                            else if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontRight) 
                            {
                                if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.RoundHorse, startFrame, false, state.InputDirection, dashSpeed)) 
                                {
                                    return;
                                }
                            }
                            else if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontLeft) 
                            {
                                if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.RoundHorse, startFrame, true, state.InputDirection, dashSpeed)) 
                                {
                                    return;
                                }
                            }
                            else if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackRight) 
                            {
                                if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.RoundPunch, startFrame, true, state.InputDirection, dashSpeed)) 
                                {
                                    return;
                                }
                            }
                            else if (direct == com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackLeft) 
                            {
                                if (StartSkillForceReverse (body, com.talrerex.HurricaneXOL.GameLogic.Skill.RoundPunch, startFrame, false, state.InputDirection, dashSpeed)) 
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the next skill for one actor only while flag 1640 is on, and does nothing
        /// otherwise. Unlike ChooseCombatMove, it returns at once when the skill control set is
        /// missing or the control mode is negative. It uses the revenge group for control mode 0,
        /// and after the shared movement, direction and combo steps it relies on SkillGroups rather
        /// than fixed skill lists.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void ChooseRevengeMove (FightInput input, ActorBody body) 
        {
            if (FeatureFlags.IsEnabled (1640)) 
            {
                CharacterState state = body.Follower;
                // The control set supplies every SkillGroup used below, so without it nothing can
                // be chosen.
                if (body.UnitData.playerSkillControlSet == null) 
                {
                    return;
                }
                // Any negative control mode ends the call, not only -1.
                if (body.GetControlMode () < 0) 
                {
                    return;
                }
                // Control mode 0 may only start a revenge-group entry, and only while a counter is
                // available. The direction is passed as None because no direction has been worked
                // out at this point. A started entry spends the counter, and the call ends either
                // way.
                if (body.GetControlMode () == 0) 
                {
                    if (body.CanCounter ()) 
                    {
                        com.talrerex.HurricaneXOL.GameLogic.SkillGroup revengeGroup = body.UnitData.playerSkillControlSet.skillGroup_Revenge;
                        if (TryUseSkillGroup (revengeGroup, input, body, com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.None)) 
                        {
                            body.ConsumeCounter ();
                        }
                    }
                    return;
                }
                // Movement, direction sectors and combo chaining below repeat the steps in
                // ChooseCombatMove with the same rules and numbers.
                if (!body.IsAirborne) 
                {
                    body.MoveVector.X = 0.0f;
                    body.MoveVector.Y = 0.0f;
                }
                float speed = body.MoveSpeed;
                speed = speed *input.StickStrength;
                if (input.StickStrength > 0.0f) 
                {
                    body.MoveToward (eventHandler.Camera.Direction - 90.0f /180.0f *3.14159265f + input.StickAngle, speed);
                }
                else 
                {
                    if (body.CanSteer ()) 
                    {
                        body.MoveToward (state.InputDirection, speed);
                    }
                    else 
                    {
                        body.MoveVector = body.Velocity;
                    }
                }
                com.talrerex.HurricaneXOL.GameLogic.SkillDB.SkillData skillData = body.CurrentSkill;
                com.talrerex.HurricaneXOL.GameLogic.SkillClass skillClass = skillData.type;
                com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.None;
                int comboIndex = 100;
                com.talrerex.HurricaneXOL.GameLogic.MoveStateData moveState = body.GetMoveState ();
                if (input.DirectionKeys[0] > 0 && input.DirectionKeys[2] > 0) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontLeft;
                }
                else if (input.DirectionKeys[0] > 0 && input.DirectionKeys[3] > 0) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontRight;
                }
                else if (input.DirectionKeys[1] > 0 && input.DirectionKeys[2] > 0) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackLeft;
                }
                else if (input.DirectionKeys[1] > 0 && input.DirectionKeys[3] > 0) 
                {
                    direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackRight;
                }
                else 
                {
                    float angle = 0.0f;
                    if (input.UseInputDirection) 
                    {
                        angle = state.InputDirection -eventHandler.Camera.Direction;
                    }
                    else 
                    {
                        angle = body.GetDirection () -eventHandler.Camera.Direction;
                    }
                    while (angle >= 2.0f *3.14159265f) 
                    {
                        angle -= 2.0f *3.14159265f;
                    }
                    while (angle < 0.0f) 
                    {
                        angle += 2.0f *3.14159265f;
                    }
                    if (angle >= 3.14159265f /16.0f *31.0f || angle < 3.14159265f /16.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Front;
                    }
                    else if (angle >= 3.14159265f /16.0f && angle < 3.14159265f /16.0f *7.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontLeft;
                    }
                    else if (angle >= 3.14159265f /16.0f *7.0f  && angle < 3.14159265f /16.0f *9.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Left;
                    }
                    else if (angle >= 3.14159265f /16.0f *9.0f  && angle < 3.14159265f /16.0f *15.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackLeft;
                    }
                    else if (angle >= 3.14159265f /16.0f *15.0f  && angle < 3.14159265f /16.0f *17.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Back;
                    }
                    else if (angle >= 3.14159265f /16.0f *17.0f  && angle < 3.14159265f /16.0f *23.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.BackRight;
                    }
                    else if (angle >= 3.14159265f /16.0f *23.0f  && angle < 3.14159265f /16.0f *25.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.Right;
                    }
                    else if (angle >= 3.14159265f /16.0f *25.0f  && angle < 3.14159265f /16.0f *31.0f ) 
                    {
                        direct = com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct.FrontRight;
                    }
                }
                // The first matching entry of the current skill's combo set ends the call, ahead
                // of any SkillGroup.
                if (skillData.comboSet != null) 
                {
                    for (comboIndex = 0; comboIndex < skillData.comboSet.Length; comboIndex++) 
                    {
                        if (body.MatchesCombo (skillData.comboSet[comboIndex], input.StickStrength, direct)) 
                        {
                            com.talrerex.HurricaneXOL.GameLogic.SkillDB.SkillData nextSkillData = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.skills[(int) skillData.comboSet[comboIndex].nextSkill];
                            if (skillData.comboSet[comboIndex].keepCurrentDirection) 
                            {
                                StartSkillKeepDirection (body, skillData.comboSet[comboIndex].nextSkill, skillData.comboSet[comboIndex].startFrame, skillData.comboSet[comboIndex].switchReverse, body.GetDirection (), skillData.comboSet[comboIndex].dashSpeed, skillData.comboSet[comboIndex].transferSet, skillData.comboSet[comboIndex].isChaseAttack);
                            }
                            else 
                            {
                                if (skillData.comboSet[comboIndex].forceSetReverse) 
                                {
                                    StartSkillForceReverse (body, skillData.comboSet[comboIndex].nextSkill, skillData.comboSet[comboIndex].startFrame, skillData.comboSet[comboIndex].switchReverse, state.InputDirection, skillData.comboSet[comboIndex].dashSpeed, skillData.comboSet[comboIndex].transferSet, skillData.comboSet[comboIndex].isChaseAttack, skillData.comboSet[comboIndex].skipInputCheck);
                                }
                                else 
                                {
                                    StartComboSkill (body, skillData.comboSet[comboIndex].nextSkill, skillData.comboSet[comboIndex].startFrame, skillData.comboSet[comboIndex].switchReverse, state.InputDirection, skillData.comboSet[comboIndex].dashSpeed, skillData.comboSet[comboIndex].transferSet, skillData.comboSet[comboIndex].isChaseAttack, skillData.comboSet[comboIndex].skipInputCheck);
                                }
                            }
                            return;
                        }
                    }
                }
                if (body.UnitData.playerSkillControlSet == null) 
                {
                    return;
                }
                // In the Unlock fight state the UnlockFight group is tried first; if nothing in it
                // matches, the get-up groups still get their turn.
                if (body.IsInFightState (com.talrerex.HurricaneXOL.GameLogic.FightState.Unlock)) 
                {
                    com.talrerex.HurricaneXOL.GameLogic.SkillGroup unlockGroup = body.UnitData.playerSkillControlSet.skillGroup_UnlockFight;
                    if (TryUseSkillGroup (unlockGroup, input, body, direct)) 
                    {
                        return;
                    }
                }
                // Get-up and AirBreak skills use the same groups as in ChooseCombatMove. The
                // AirBreak result is ignored because no step follows it.
                if (body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.LieGetUp || body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.CrawlGetUp || body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.BlowHurtGetUp) 
                {
                    com.talrerex.HurricaneXOL.GameLogic.SkillGroup getUpGroup = body.UnitData.playerSkillControlSet.skillGroup_GetUp;
                    if (TryUseSkillGroup (getUpGroup, input, body, direct)) 
                    {
                        return;
                    }
                }
                else if (body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.AirLieGetUp || body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.AirCrawlGetUp) 
                {
                    com.talrerex.HurricaneXOL.GameLogic.SkillGroup airGetUpGroup = body.UnitData.playerSkillControlSet.skillGroup_AirGetUp;
                    if (TryUseSkillGroup (airGetUpGroup, input, body, direct)) 
                    {
                        return;
                    }
                }
                else if (body.CurrentSkill.skill == com.talrerex.HurricaneXOL.GameLogic.Skill.AirBreak) 
                {
                    com.talrerex.HurricaneXOL.GameLogic.SkillGroup airBreakGroup = body.UnitData.playerSkillControlSet.skillGroup_AirBreak;
                    TryUseSkillGroup (airBreakGroup, input, body, direct);
                }
            }
        }

        /// <summary>
        /// Starts the first entry of a SkillGroup that MatchesCombo accepts for the given stick
        /// strength and direction, trying entries in array order. It returns true once an entry is
        /// started, without checking the start call's own result, and false when nothing matched.
        /// Callers use false to move on to their next option.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private bool TryUseSkillGroup (com.talrerex.HurricaneXOL.GameLogic.SkillGroup group, FightInput input, ActorBody body, com.talrerex.HurricaneXOL.GameLogic.ComboSet.Direct direct) 
        {
            int index;
            // With flag 1644 on, the first entry starts unconditionally along the current facing.
            // A null or empty group goes on to the checks below.
            if (FeatureFlags.IsEnabled (1644) && group != null && group.comboSet != null && group.comboSet.Length > 0) 
            {
                StartSkillKeepDirection (body, group.comboSet[0].nextSkill, group.comboSet[0].startFrame, group.comboSet[0].switchReverse, body.GetDirection (), group.comboSet[0].dashSpeed, group.comboSet[0].transferSet, group.comboSet[0].isChaseAttack);
                return true;
            }
            // Reached only when the flagged path above did not run. That path reads the facing
            // rather than Follower, but the loop below needs Follower.InputDirection, hence the
            // null check here.
            if (group == null || group.comboSet == null || body.Follower == null) {
                return false;
            }
            for (index = 0; index < group.comboSet.Length; index++) 
            {
                if (!body.MatchesCombo (group.comboSet[index], input.StickStrength, direct)) {
                    continue;
                }
                com.talrerex.HurricaneXOL.GameLogic.SkillDB.SkillData nextSkillData = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.skills[(int) group.comboSet[index].nextSkill];
                // Dispatch matches the combo chain in the callers: keepCurrentDirection uses the
                // facing, and otherwise the follower's input direction is used, with or without
                // forced reversal.
                if (group.comboSet[index].keepCurrentDirection) 
                {
                    StartSkillKeepDirection (body, group.comboSet[index].nextSkill, group.comboSet[index].startFrame, group.comboSet[index].switchReverse, body.GetDirection (), group.comboSet[index].dashSpeed, group.comboSet[index].transferSet, group.comboSet[index].isChaseAttack);
                    return true;
                }
                if (group.comboSet[index].forceSetReverse) {
                    StartSkillForceReverse (body, group.comboSet[index].nextSkill, group.comboSet[index].startFrame, group.comboSet[index].switchReverse, body.Follower.InputDirection, group.comboSet[index].dashSpeed, group.comboSet[index].transferSet, group.comboSet[index].isChaseAttack, group.comboSet[index].skipInputCheck);
                }
                else {
                    StartComboSkill (body, group.comboSet[index].nextSkill, group.comboSet[index].startFrame, group.comboSet[index].switchReverse, body.Follower.InputDirection, group.comboSet[index].dashSpeed, group.comboSet[index].transferSet, group.comboSet[index].isChaseAttack, group.comboSet[index].skipInputCheck);
                }
                return true;
            }
            // No entry matched, which includes an empty group.
            return false;
        }

    }
}
