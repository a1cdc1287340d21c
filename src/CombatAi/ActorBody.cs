/*
 * ActorBody drives one combat actor: it starts skills, turns the actor, computes height and attack
 * data for the current act frame, switches its visual effects, and loads its state from unit data.
 * PerformSkill picks an act from HurricaneDB for the skill, resets the per-skill counters, works
 * out the frame delay and mirroring, and passes the pose to Character. It then calls
 * TurnTowardTarget, UpdateFrameData and RefreshAction. UpdateDamageBonus first calls
 * UpdateAttackForce, which fills HitData and attackForce for actId and actFrame, and then derives
 * attackDamage from them. InitializeUnit resets almost all fields, creates the shared effect and
 * shadow objects once, and calls ApplyUnitProps before it sets life and motion. Most methods with
 * a feature-flag check skip their whole body when the check returns true; TurnTowardTarget works
 * only when its check returns true.
 */
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;
using ArenaBattle;
namespace CombatAi 
{ 
  internal partial class ActorBody : Engine.Base.IDObject { 
     [MethodImpl(MethodImplOptions.NoInlining)] public void PerformSkill(com.talrerex.HurricaneXOL.GameLogic.Skill skill , int frame , float direction , com.talrerex.HurricaneXOL.GameLogic.ComboSet.MotionTransferSet transfer , bool reverse , bool keepFrame ) {  
      if ( FeatureSwitches.FeatureFlags.IsEnabled( 3148 ) ) { 
      } else {
         // ResolveSkill can replace the skill and can flip reverse through ref. Every later step
         // uses the resolved skill.
         skill = ResolveSkill( skill , ref reverse );
         com.talrerex.HurricaneXOL.GameLogic.ActIndexer indexer = null;
         // indexer starts as null and GetActId fills it by ref, picking the act with actSeed. A
         // negative id leaves all actor state unchanged. Once the id is non-negative, the lines
         // below read indexer fields directly.
         int newActId = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.GetActId( UnitData , skill , actSeed , ref indexer );
         if ( newActId
         < 0 ) {
            return;
         }
         // actSeed runs 0, 1, … 1000000 and then back to 0. At 999999 it is not above the limit,
         // so it becomes 1000000, and the next call resets it to 0.
         if ( actSeed > 999999 ) {
            actSeed = 0;
         } else {
            actSeed++;
         }
         com.talrerex.HurricaneXOL.GameLogic.SkillDB.SkillData skillData = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.skills[(int) skill];
         jumpSpeed = skillData.jumpSpeed;
         // A start frame past the end of the act list restarts at 0. For example, with a list
         // length of 8, frame 8 becomes 0.
         if ( frame >= com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.Length( newActId ) ) {
            frame = 0;
         }
         moveSpeed = GetSkillSpeed( skill );
         controlSpeed = GetSkillSpeedControl( skill );
         threatLevel = GetSkillThreat( skill );
         lastHitId = -1;
         comboState.Reset();
         frameTick = 0;
         frameDelay = indexer.frameDelay;
         // CurrentSkill still holds the previous skill here, because it is replaced only further
         // down. Casting the same skill again raises skillRepeatCount, which the repeat delay
         // below uses. A different skill resets both counters and cleans up the skill effects.
         if ( CurrentSkill.skill == skill ) {
            skillRepeatCount++;
         } else {
            skillRepeatCount = 0;
            skillComboCount = 0;
            // Effects with no data are deactivated. Effects whose data has liveOnSkill set are
            // deactivated and their data is dropped. Any other effect keeps running into the new
            // skill.
            for ( int index = 0 ; index
             < skillEffectData.Length ; index++ ) {
               if ( skillEffects[index] != null ) {
                  if ( skillEffectData[index] == null ) {
                     skillEffects[index].Deactivate();
                  } else if ( skillEffectData[index].liveOnSkill ) {
                     skillEffects[index].Deactivate();
                     skillEffectData[index] = null;
                  }
               }
            }
         }
         // The indexer's own delay wins when it is positive. Otherwise the act list's default
         // delay is used.
         if ( indexer.frameDelay > 0 ) {
            frameDelay = indexer.frameDelay;
         } else {
            frameDelay = (int) com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.FrameDelay( newActId );
         }
         // FrameDelayRand is cast to int before the multiply, so only whole multiples are added. A
         // base of 60 with a factor of 1 gives 120, while a factor below 1 adds nothing.
         frameDelay += frameDelay * (int) com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.FrameDelayRand( newActId );
         // With frameDelayAdd_ByRepeat at 10, the third cast in a row (skillRepeatCount 2) adds
         // 20.
         if ( indexer.frameDelayAdd_ByRepeat != 0 ) {
            frameDelay += indexer.frameDelayAdd_ByRepeat * skillRepeatCount;
         }
         if ( frameDelay
         <= 0 ) {
            frameDelay = 50;
         }
         // HitTimer is set back to 1 when there is no Follower, when the skill asks for a reset,
         // or when its value is above 1. Its value is passed to Character.SetActionSpeed further
         // down.
         if ( Follower == null || skillData.resetActPerformRate || HitTimer.Current() > 1f ) {
            HitTimer.Init( 1f );
         }
         // For noReverse acts, or for actors that cannot mirror, the caller's reverse is ignored
         // and replaced by the current mirror state.
         if ( indexer.noReverse || !CanMirror() ) {
            if ( isMirrored ) {
               reverse = true;
            } else {
               reverse = false;
            }
         }
         // reverse inverts the normal mirror choice. The result is stored in isMirrored only after
         // TurnTowardTarget has run with the old value.
         bool mirror = ShouldMirror();
         if ( reverse ) {
            mirror = !ShouldMirror();
         }
         // Dividing by actionSpeedScale comes after the floor of 50, so a faster actor can go
         // below it. For example, 100 at a scale of 2 gives 50.
         frameDelay = (int) ( frameDelay / actionSpeedScale );
         string motion = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.GetMotionString( newActId );
         int[] actIds = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.GetActListID( newActId );
         bool[] mirrors = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.GetActMirror( newActId );
         float[] rotations = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.GetActRotation( newActId );
         // Without a Character the pose and timing calls are skipped, but the logical skill state
         // below is still updated.
         if ( Character != null ) {
            Character.SkipFrame = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.GetSkipFrame( newActId );
            Character.ChangePoseKeyIndex( motion , actIds , mirrors , rotations , frame , mirror , keepFrame );
            Character.SetFrameDelay( frameDelay );
            Character.SetActionSpeed( HitTimer.Current() );
         }
         CurrentSkill = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.skills[(int) skill];
         actFrame = frame;
         actId = newActId;
         // Cycles per second times 2π gives radians per second. For example, 0.5 cycles gives
         // about 3.14 rad/s; skills without direct control get 0.
         if ( CurrentSkill.directControl ) {
            Facing.absRotateSpeed_DuringSkill = CurrentSkill.directControl_CyclePerSec * 6.2831855f;
         } else {
            Facing.absRotateSpeed_DuringSkill = 0f;
         }
         // TurnTowardTarget reads isMirrored before it is overwritten two lines below, so the turn
         // uses the previous mirror state.
         SetTargetDirection( direction );
         TurnTowardTarget( direction , reverse );
         isMirrored = mirror;
         // prevStatic and prevBlocking both take the new mirror value.
         prevStatic = isMirrored;
         prevBlocking = isMirrored;
         PlayVoice( skillData.voice_Launch );
         lostControlTicks = CurrentSkill.tick_LostControl;
         int offset = 0;
         // offset counts frames from the start frame (counted itself) to the next key face frame.
         // The face blend then lasts frameDelay × (offset + 1). For example, with a key frame two
         // ahead and a delay of 40, it lasts 120.
         for ( ; !com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.IsKeyFaceFrame( actId , frame + offset ) ; offset++ ) {
         }
         float faceDirect = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentFaceDirect( actId , frame + offset );
         BlendFaceDirection( bodyAngle.Current() , faceDirect , frameDelay * ( 1 + offset ) );
         // Frame heights and the action refresh come last, after actId, actFrame and the mirror
         // state are in place.
         UpdateFrameData();
         RefreshAction();
      }
   } 
   /// <summary>
   /// Turns the body toward direction, and optionally flips the mirror state first. It changes
   /// nothing unless its flag check returns true. An actor that cannot mirror is forced unmirrored
   /// and unreversed. Reversal negates the body angle and toggles isMirrored, so a second reversal
   /// restores both. A turn-locked actor keeps the reversal but skips the turn and does not store
   /// direction. Otherwise the body angle moves by the normalized gap between the new and current
   /// direction, added when mirrored and subtracted when not. SetDirection then stores direction as
   /// both face and target.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void TurnTowardTarget(float direction , bool reverse ) {
      if ( FeatureSwitches.FeatureFlags.IsEnabled( 3152 ) ) {
         if ( !CanMirror() ) {
            isMirrored = false;
            reverse = false;
         }
         if ( reverse ) {
            bodyAngle.SetCurrent( -bodyAngle.Current() );
            if ( isMirrored ) {
               isMirrored = false;
            } else {
               isMirrored = true;
            }
         }
         if ( IsTurnLocked() ) {
            return;
         }
         if ( isMirrored ) {
            bodyAngle.ChangeCurrent( bodyAngle.Current() + com.talrerex.HurricaneXOL.Protocols.Common.NormalizeAngleLR( direction - GetDirection() ) );
         } else {
            bodyAngle.ChangeCurrent( bodyAngle.Current() - com.talrerex.HurricaneXOL.Protocols.Common.NormalizeAngleLR( direction - GetDirection() ) );
         }
         SetDirection( direction );
      }
   } 
 /// <summary>
 /// Fills the Frame height bounds. With no Character, both minimums are 0 and the maximums come
 /// from the Z of baseProp.rectShape; a zero vector counts as unset and falls back to the default
 /// height. With a Character, CalcFrameData fills Frame, then minBodyHeight is scaled by 0.6 and
 /// 0.1 × bodySize is added to maxHeight. For example, with bodySize 1.5 and a maxHeight of 2.0,
 /// maxHeight becomes 2.15.
 /// </summary>
 [MethodImpl(MethodImplOptions.NoInlining)] public void UpdateFrameData() {  
      if ( FeatureSwitches.FeatureFlags.IsEnabled( 3156 ) ) {
      } else {
         if ( Character == null ) {
            Frame.minHeight = 0f;
            Frame.minBodyHeight = 0f;
            if ( UnitInstance != null && UnitInstance.baseProp != null && UnitInstance.baseProp.rectShape != Microsoft.Xna.Framework.Vector3.Zero ) {
               Frame.maxHeight = UnitInstance.baseProp.rectShape.Z;
            } else {
               Frame.maxHeight = GetDefaultHeight();
            }
            Frame.maxBodyHeight = Frame.maxHeight;
            return;
         }
         Character.CalcFrameData( bodySize , out Frame );
         Frame.minBodyHeight = Frame.minBodyHeight * 0.6f;
         Frame.maxHeight = Frame.maxHeight + 0.1f * bodySize;
      }
   } 
   /// <summary>
   /// Sets attackDamage for the current frame. UpdateAttackForce runs first so that HitData matches
   /// actId and actFrame, and CurrentUsePart then fills usePart. The base damage is HitData.damage,
   /// or 0 without HitData. A training bonus is added only when both Follower and its Training
   /// exist.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] private void UpdateDamageBonus() {  
      if ( FeatureSwitches.FeatureFlags.IsEnabled( 3160 ) ) {
      } else {
         UpdateAttackForce();
         com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentUsePart( actId , actFrame , usePart );
         attackDamage = 0f;
         if ( HitData != null ) {
            attackDamage = HitData.damage;
         }
         if ( Follower == null ) {
            return;
         }
         if ( Follower.Training == null ) {
            return;
         }
         float bonus = 0f;
         // The bonus is 5% of the base damage per training level of the part used. For example,
         // damage 40 with Arm level 3 adds 6, for a total of 46.
         if ( usePart.GetValue( com.talrerex.HurricaneXOL.GameLogic.UnitDB.UsePart.PartClass.Arm ) ) {
            bonus = 0.05f * attackDamage * Follower.Training.Level_UsePart( com.talrerex.HurricaneXOL.GameLogic.UnitDB.UsePart.PartClass.Arm );
         }
         if ( usePart.GetValue( com.talrerex.HurricaneXOL.GameLogic.UnitDB.UsePart.PartClass.Leg ) ) {
            bonus = 0.05f * attackDamage * Follower.Training.Level_UsePart( com.talrerex.HurricaneXOL.GameLogic.UnitDB.UsePart.PartClass.Leg );
         }
         if ( usePart.GetValue( com.talrerex.HurricaneXOL.GameLogic.UnitDB.UsePart.PartClass.Body ) ) {
            bonus = 0.05f * attackDamage * Follower.Training.Level_UsePart( com.talrerex.HurricaneXOL.GameLogic.UnitDB.UsePart.PartClass.Body );
         }
         attackDamage += bonus;
      }
   } 
   /// <summary>
   /// Fills attackForce for the current act frame. When TryGetHitData fails, the force is turned
   /// off and HitData is cleared. A frame that is not attacking is inactive and only keeps a
   /// direction while the act is still fighting; otherwise the direction is 0. An attacking frame
   /// is active, and its distance and heights come from the act list scaled by Size.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void UpdateAttackForce() {  
      if ( FeatureSwitches.FeatureFlags.IsEnabled( 3164 ) ) {
      } else {
         if ( !TryGetHitData( ref HitData ) ) {
            attackForce.isActive = false;
            HitData = null;
            return;
         }
         if ( !com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.IsAttacking( actId , actFrame ) ) {
            attackForce.isActive = false;
            if ( com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.IsFighting( actId , actFrame ) ) {
               attackForce.forceDirect = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentDamageDirect( actId , actFrame , isMirrored );
               return;
            }
            attackForce.forceDirect = 0f;
            return;
         }
         attackForce.isActive = true;
         // The distance also grows with rangeBonus. For example, 2.0 with Size 1.5 and rangeBonus
         // 0.2 gives 3.6. The heights scale by Size only.
         attackForce.forceRange_Dist = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentDamageDistance( actId , actFrame ) * Size * ( 1f + rangeBonus );
         attackForce.forceHeight = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentDamageHeight( actId , actFrame ) * Size;
         attackForce.forceRange_Height = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentDamageHeightRange( actId , actFrame ) * Size;
         // Full-range attacks use forceDirect -1 and leave forceRange_Angle at its previous value.
         if ( com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.IsFullRangeAttack( actId , actFrame ) ) {
            attackForce.forceDirect = -1f;
            return;
         }
         attackForce.forceDirect = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentDamageDirect( actId , actFrame , isMirrored );
         attackForce.forceRange_Angle = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.actLists.CurrentDamageAngleRange( actId , actFrame );
      }
   } 
   /// <summary>
   /// Sets the face and target directions to the same value.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void SetDirection(float direction ) {  
      SetFaceDirection( direction );
      SetTargetDirection( direction );
   } 
   /// <summary>
   /// Returns true exactly when CheckBusy does.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] [System.Runtime.CompilerServices.SpecialName] public bool IsBusy() {  
      if ( CheckBusy() ) {
         return true;
      }
      return false;
   } 
   /// <summary>
   /// A negative argument leaves that value unchanged. Milliseconds become seconds, so 250 gives
   /// 0.25. Ticks are stored as given.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void SetHaltTime(int haltMilliseconds , int haltTickCount ) {  
      if ( haltMilliseconds
      >= 0 ) {
         Character.HaltTime = haltMilliseconds * 0.001f;
      }
      if ( haltTickCount
      >= 0 ) {
         haltTicks = haltTickCount;
      }
   } 
   /// <summary>
   /// Stores the count in recoverTimer.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void SetPendingCount(int count ) {  
      recoverTimer = count;
   } 
   /// <summary>
   /// Activates each non-null entry of bodyEffects.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void ActivateEffects() {  
      for ( int index = 0 ; index
       < bodyEffects.Length ; index++ ) {
         if ( bodyEffects[index] != null ) {
            bodyEffects[index].Activate();
         }
      }
   } 
   /// <summary>
   /// A level of 0 or below is ignored. chiFightLevel only ever rises: calling with 3 and then 2
   /// leaves 3. The effects are switched on even when the level does not rise.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void StartChiFight(int level ) {  
      if ( level <= 0 ) {
         return;
      }
      if ( chiFightLevel
      < level ) {
         chiFightLevel = level;
      }
      ActivateChiFightEffects();
   } 
   /// <summary>
   /// Sets chiFightLevel to 0 and deactivates the chi-fight part effects.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void ResetChiFight() {  
      chiFightLevel = 0;
      DeactivateChiFightEffects();
   } 
   /// <summary>
   /// The loop runs over UnitData's chi-fight list but indexes chiFightEffects, and only effects
   /// that are not yet active are started. The PowerGlow material with 2f is applied even when the
   /// list is null.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] private void ActivateChiFightEffects() {  
      if ( UnitData.bodyPartEffects_ChiFight != null ) {
         for ( int index = 0 ; index
          < UnitData.bodyPartEffects_ChiFight.Length ; index++ ) {
            if ( chiFightEffects[index] != null && !chiFightEffects[index].IsActive ) {
               chiFightEffects[index].Activate();
            }
         }
      }
      SetSpecialMaterial( com.talrerex.HurricaneXOL.Protocols.SpecialMaterialType.PowerGlow , 2f );
   } 
   /// <summary>
   /// Deactivates every non-null chi-fight effect, whether or not it is active.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] private void DeactivateChiFightEffects() {  
      if ( UnitData.bodyPartEffects_ChiFight != null ) {
         for ( int index = 0 ; index
          < UnitData.bodyPartEffects_ChiFight.Length ; index++ ) {
            if ( chiFightEffects[index] != null ) {
               chiFightEffects[index].Deactivate();
            }
         }
      }
   } 
   /// <summary>
   /// Goes through six body-part slots and activates only the inactive effects whose part passes
   /// HasBodyPart with 100000. The combat aura is activated afterwards.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void ActivateCombatEffects() {  
      for ( int index = 0 ; index
      < 6 ; index++ ) {
         if ( combatEffects[index] != null && !combatEffects[index].IsActive && HasBodyPart( index , 100000 ) ) {
            combatEffects[index].Activate();
         }
      }
      combatAura.Activate();
   } 
   /// <summary>
   /// The aura is switched off whenever it exists. The six slot effects are switched off only while
   /// a Character is present.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void DeactivateCombatEffects() {  
      if ( combatAura != null ) {
         combatAura.Deactivate();
      }
      if ( Character != null ) {
         for ( int index = 0 ; index
          < 6 ; index++ ) {
            if ( combatEffects[index] != null && combatEffects[index].IsActive ) {
               combatEffects[index].Deactivate();
            }
         }
      }
   } 
   /// <summary>
   /// Needs a Character. Inactive self-burn effects are started for each slot of UnitData's
   /// self-burn list.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void ActivateSelfBurnEffects() {  
      if ( Character == null ) {
         return;
      }
      for ( int index = 0 ; index
       < UnitData.bodyPartEffects_SelfBurn.Length ; index++ ) {
         if ( selfBurnEffects[index] != null && !selfBurnEffects[index].IsActive ) {
            selfBurnEffects[index].Activate();
         }
      }
   } 
   /// <summary>
   /// Deactivates self-burn effects over the length of their own array, with no Character check.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void DeactivateSelfBurnEffects() {  
      for ( int index = 0 ; index
       < selfBurnEffects.Length ; index++ ) {
         if ( selfBurnEffects[index] != null ) {
            selfBurnEffects[index].Deactivate();
         }
      }
   } 
   /// <summary>
   /// Activates the inactive aura effects of the six slots whose part passes HasBodyPart with 300.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void ActivateAuraEffects() {  
      for ( int index = 0 ; index
      < 6 ; index++ ) {
         if ( auraEffects[index] != null && !auraEffects[index].IsActive && HasBodyPart( index , 300 ) ) {
            auraEffects[index].Activate();
         }
      }
   } 
   /// <summary>
   /// Camp 0 takes the red-camp skin, camp 1 the blue-camp skin, and any other camp the default
   /// resource name. Without a Character or resourceProp nothing changes.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public void ChangeSkinByCamp(int camp ) {  
      if ( Character == null ) {
         return;
      }
      if ( UnitInstance.resourceProp == null ) {
         return;
      }
      if ( camp
      == 0 ) {
         Character.ChangeSkin( UnitInstance.resourceProp.resourceName_RedCamp );
         return;
      }
      if ( camp
      == 1 ) {
         Character.ChangeSkin( UnitInstance.resourceProp.resourceName_BlueCamp );
         return;
      }
      Character.ChangeSkin( UnitInstance.resourceProp.resourceName );
   } 
   [MethodImpl(MethodImplOptions.NoInlining)] public void InitializeUnit(com.talrerex.HurricaneXOL.GameLogic.UnitInside unit , Microsoft.Xna.Framework.Vector3 position , bool controlled , int spawnIndex , ArenaState arena , com.talrerex.HurricaneXOL.Protocols.IGameEventHandler2 handler ) {  
      if ( FeatureSwitches.FeatureFlags.IsEnabled( 3168 ) ) {
      } else {
         // The handler is stored first, because the sound player, effect creation and
         // ApplyUnitProps below all use it.
         eventHandler = handler;
         SetPlatform( arena.World.currentPlatform );
         comboState.Reset();
         damageLog.Clear();
         targetAgent = null;
         lastTargetId = -1;
         targetLocked = false;
         lifeView = life;
         lastAttackerId = -1;
         lastAttacker = null;
         attackerCount = 0;
         HitData = null;
         // Every cooldown starts at 0.
         for ( int index = 0 ; index
          < cooldowns.Length ; index++ ) {
            cooldowns[index].Init( 0f );
         }
         soundPlayer.Init( eventHandler );
         CurrentSkill = com.talrerex.HurricaneXOL.GameLogic.HurricaneDB.skills[5];
         Movement.Reset();
         flowStep = 0;
         actRegion = com.talrerex.HurricaneXOL.GameLogic.AI.FlowActionDB.ActRegion.Near;
         Sight.SetTarget( -1 );
         skillRepeatCount = 0;
         skillComboCount = 0;
         idleTime = 0f;
         aggroTime = 0f;
         killCount = 0;
         comboHits = 0;
         dodgeCount = 0;
         OrderState = com.talrerex.HurricaneXOL.GameLogic.UnitDB.Order.Free;
         if ( UnitInstance != null ) {
            UnitInstance.specialId = -1;
         }
         // The camp tag effect and the shadow mesh are created only once and reused when the actor
         // is initialized again. The camp tag starts inactive until ApplyUnitProps switches it on.
         if ( campTagEffect == null ) {
            campTagEffect = eventHandler.CreateEffect( FeatureSwitches.FeatureFlags.GetString( 59478 ) );
            campTagEffect.Deactivate();
         }
         if ( shadowMesh == null ) {
            shadowMesh = eventHandler.CreateStaticMesh( FeatureSwitches.FeatureFlags.GetString( 59506 ) );
         }
         // Whether the shadow is attached follows the arena setting each time the actor is
         // initialized.
         if ( arena.Options.setting.useSimShadow ) {
            shadowMesh.AttachToScene();
         } else {
            shadowMesh.DeAttachToScene();
         }
         // Unit properties are applied before buffs and life. The life set here replaces any life
         // that ApplyUnitProps set.
         ApplyUnitProps( unit , arena );
         buffs.Init( eventHandler );
         // A MaxLife of 0 or below, or a missing baseProp, falls back to UnitData.MaxLife(999999).
         // SetToFull then fills life to its maximum.
         if ( UnitInstance.baseProp != null ) {
            if ( UnitInstance.baseProp.MaxLife
            <= 0f ) {
               life.Init( 0f , UnitData.MaxLife( 999999 ) , 0f );
            } else {
               life.Init( 0f , UnitInstance.baseProp.MaxLife , UnitInstance.baseProp.MaxLife );
            }
         } else {
            life.Init( 0f , UnitData.MaxLife( 999999 ) , 0f );
         }
         life.SetToFull();
         isControlled = controlled;
         respawnTimer.Init( 3000 );
         // Speeds are reset to the unit defaults. PerformSkill later replaces them with skill
         // speeds.
         moveSpeed = UnitData.Speed( 999999 );
         controlSpeed = UnitData.SpeedControl( 999999 );
         frameTick = 0;
         chiFightLevel = 0;
         haltTicks = 0;
         recoverTimer = 0;
         knockback = Microsoft.Xna.Framework.Vector3.Zero;
         shadowCount = 0;
         Position = position;
         threatLevel = 0f;
         Velocity = Microsoft.Xna.Framework.Vector3.Zero;
         acceleration = Microsoft.Xna.Framework.Vector3.Zero;
         externalForce = Microsoft.Xna.Framework.Vector3.Zero;
         SetScale( 1f );
         ResetSkillState();
         hurtCount = 0;
         VoiceLevel = 0;
         stunCount = 0;
         guardCooldown = 0;
         isMirrored = false;
         prevStatic = false;
         prevBlocking = false;
         fallCount = 0;
         fallHeight = 0f;
         ApplyBodyStateSkill();
         SetFaceDirection( 0f );
         SetTargetDirection( 0f );
         Facing.Clear();
         invincibleTimer.Init( 0f );
         BattleMark.Leave();
         Stickers.Clear();
         // The frame delay starts at 200 until the first skill sets its own.
         frameDelay = 200;
         this.spawnIndex = spawnIndex;
         comboTargetId = -1;
         comboOwnerId = -1;
         deathTicks = 0;
         deadWish = com.talrerex.HurricaneXOL.GameLogic.DeadWish.None;
         timeScale = 1f;
         // Frame heights are computed last, so they use the bodySize that ApplyUnitProps set.
         UpdateFrameData();
      }
   } 
   /// <summary>
   /// Copies each non-null property group of unit into UnitInstance, and returns false only for a
   /// null unit. The part after the flag block runs either way.
   /// </summary>
   [MethodImpl(MethodImplOptions.NoInlining)] public bool ApplyUnitProps(com.talrerex.HurricaneXOL.GameLogic.UnitInside unit , ArenaState arena ) {  
      bool hasFightProp = true;
      if ( FeatureSwitches.FeatureFlags.IsEnabled( 3172 ) ) {
      } else {
         if ( unit == null ) {
            return false;
         }
         // A specialId of -1 keeps the current value.
         if ( unit.specialId != -1 ) {
            UnitInstance.specialId = unit.specialId;
         }
         // When neither side has a baseProp, life gets the unit default maximum.
         if ( unit.baseProp == null && UnitInstance.baseProp == null ) {
            life.Init( 0f , UnitData.MaxLife( 999999 ) , 0f );
         }
         if ( unit.baseProp != null ) {
            // Life is set and filled only the first time a baseProp arrives. Later calls keep the
            // current life.
            if ( UnitInstance.baseProp == null ) {
               if ( unit.baseProp.MaxLife
               <= 0f ) {
                  life.Init( 0f , UnitData.MaxLife( 999999 ) , 0f );
               } else {
                  life.Init( 0f , unit.baseProp.MaxLife , unit.baseProp.MaxLife );
               }
               life.SetToFull();
            }
            UnitInstance.baseProp = unit.baseProp;
            // UnitData is chosen again from unitTable by baseProp.type.
            UnitData = unitTable.datas[(int) UnitInstance.baseProp.type];
            cash = UnitInstance.baseProp.Cash;
            // A null or empty carryEffect deactivates any current instance. Otherwise a new
            // instance is created and activated.
            if ( UnitData.carryEffect == null || UnitData.carryEffect == "" ) {
               if ( carryEffectInstance != null ) {
                  carryEffectInstance.Deactivate();
               }
            } else {
               carryEffectInstance = eventHandler.CreateEffect( UnitData.carryEffect );
               carryEffectInstance.Activate();
            }
            // A positive tickSelfBlow schedules the self blow.
            if ( unit.baseProp.tickSelfBlow
            > 0 ) {
               ScheduleSelfBlow( unit.baseProp.tickSelfBlow );
            }
         }
         if ( unit.resourceProp != null ) {
            UnitInstance.resourceProp = unit.resourceProp;
            // A size of 0 or below means scale 1.
            if ( UnitInstance.resourceProp.size
            <= 0f ) {
               bodySize = 1f;
            } else {
               bodySize = UnitInstance.resourceProp.size;
            }
         }
         if ( unit.fightProp != null ) {
            UnitInstance.fightProp = unit.fightProp;
            Sight.underlingCube = UnitInstance.fightProp.index_UnderlingCube;
            Sight.leadership = UnitInstance.fightProp.level_Leadership;
            bodyState = UnitInstance.fightProp.defaultBodyState;
            SetBodyState( bodyState , true );
            // The active plan is cleared unless a plan is in progress that is not interrupted by a
            // change of AI.
            if ( ActivePlan.performing ) {
               if ( ActivePlan.flowAction.interruptByAIChange ) {
                  ActivePlan.Clear();
               }
            } else {
               ActivePlan.Clear();
            }
            Movement.SetToDefault( UnitInstance.fightProp.index_MoveStyle );
            // The allowed target direction range spans 0 to 2π.
            Movement.keepTargetDirect.Init( 0f , 6.2831855f );
         } else {
            hasFightProp = false;
         }
      }
      if ( hasFightProp ) {
         // Keep-distance and active range come from UnitData.
         Movement.keepTargetDistance.Init( UnitData.minActDistance , UnitData.bestActDistance );
         Movement.activeRange = UnitData.maxActDistance;
         // A battle sign whose index differs from the new one is removed. A new sign is added only
         // for a non-negative index, so a negative index leaves the actor without a sign.
         if ( battleSign != null && UnitInstance.fightProp.index_BattleSign != battleSign.SignIndex ) {
            arena.SignObjects.RemoveObjectByID( battleSign.ID );
            battleSign = null;
         }
         if ( UnitInstance.fightProp.index_BattleSign
         >= 0 && battleSign == null ) {
            battleSign = arena.SignObjects.AddObject();
            battleSign.Setup( UnitInstance.fightProp.index_BattleSign , eventHandler );
         }
         ApplyFightProps();
         Sight.LoadUnderlings( UnitInstance.fightProp.index_UnderlingCube );
      } else {
         // A unit that has never had a fightProp falls back to the Normal body state.
         if ( UnitInstance.fightProp == null ) {
            bodyState = com.talrerex.HurricaneXOL.GameLogic.BodyState.Normal;
         }
         SetBodyState( bodyState , true );
      }
      if ( unit.boostFightProp != null ) {
         UnitInstance.boostFightProp = unit.boostFightProp;
      }
      if ( unit.vsModeProp != null ) {
         UnitInstance.vsModeProp = unit.vsModeProp;
      }
      if ( unit.sideProp != null ) {
         UnitInstance.sideProp = unit.sideProp;
         group = UnitInstance.sideProp.group;
      }
      if ( unit.posProp != null ) {
         UnitInstance.posProp = unit.posProp;
      }
      if ( unit.kickOffProp != null ) {
         UnitInstance.kickOffProp = unit.kickOffProp;
      }
      if ( unit.lifeShow != null ) {
         UnitInstance.lifeShow = unit.lifeShow;
      }
      // When the camp tag is on, the effect switches to the default resource name if one is set
      // and is simply activated if not. When it is off, the effect is deactivated.
      if ( unit.campTag != null ) {
         UnitInstance.campTag = unit.campTag;
         if ( UnitInstance.campTag.on ) {
            if ( UnitInstance.campTag.defaultResoureName != null ) {
               campTagEffect.ChangeTo( UnitInstance.campTag.defaultResoureName , true );
            } else {
               campTagEffect.Activate();
            }
         } else {
            campTagEffect.Deactivate();
         }
      }
      // The hit and target ids are cleared before RefreshProps rebuilds the derived values.
      lastHitId = -1;
      lastTargetId = -1;
      RefreshProps();
      return true;
   } 
} 
 } 
