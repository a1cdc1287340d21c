/*
 * Decides how a combat actor reacts when struck or when it lands a hit. ApplyBump checks
 * UnitData.belongVersion: version 1 units get a reaction chosen from impact level and hit height,
 * and later versions go to ApplyDirectionalBump, which also uses the hit angle to pick back and
 * side reactions. Both bump paths play a hurt voice, set a turn direction and start a skill
 * through UseSkill. If health is empty they then call TryDie, which either plays Die directly or
 * goes to TryAirHurt. ApplyHurtReaction and ApplyBodyStateSkill choose the skill that follows a
 * hurt skill, and RegisterHit and MarkHitVictim record in hitVictims which targets the current
 * action has struck.
 */
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.GameLogic;
using static com.talrerex.HurricaneXOL.GameLogic.UnitDB;
using static com.talrerex.HurricaneXOL.GameLogic.SkillDB;
using static com.talrerex.HurricaneXOL.GameLogic.HurricanePhysics;
using Engine.Base;
using Race = com.talrerex.HurricaneXOL.GameLogic.UnitDB.Sort;

namespace CombatAi
{
	partial class ActorBody: IDObject
	{
		///<summary>检查能否重新加入战局,如果状态可以就加上</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void UpdateJoinState(){
			// Joining is wanted only by Human units that have no combo running and are in Normal
			// body state; in every other case the flag is cleared and Stickers are emptied.
			if(UnitData.race!=Race.Human||
				comboCount>0||
				CurrentBodyState!=BodyState.Normal)
			{
				BattleMark.wantJoin=false;
				Stickers.Clear();
				return;
			}
			BattleMark.wantJoin=true;
		}


		///<summary>当角色在非眩晕中受伤时调用</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public bool ApplyHurtReaction()
		{
			// The hurt count is reset before the liveness check, so a dead actor also has it
			// cleared when it returns false.
			ClearHurtCount();
			if(!IsLiving())
			{
				return false;
			}
			// Only Hurt and LightHurt skills get a follow-up; for any other skill type the method
			// returns true without starting a new skill.
			if(CurrentSkill.type==SkillClass.Hurt|| CurrentSkill.type == SkillClass.LightHurt)
			{
				if(CurrentSkill.type==SkillClass.Hurt)
				{
					// An airborne heavy hurt either breaks out in the air, if the unit's base
					// props allow waking up in air, or returns false and leaves the hurt skill
					// running.
					if(IsAirborne)
					{
						if(UnitInstance.baseProp.wakeUpInAir)
						{
							UseSkill(
								Skill.AirBreak,
								0,
								GetFacing(),
								false,
								-3.0f);
							return true;
						}
						else
						{
							return false;
						}
					}
					else
					if(CurrentSkill.skill==Skill.AirUpperHurt||CurrentSkill.skill==Skill.AirMidHurt)
					{
						UseSkill(
							Skill.LieGetUp,
							0,
							GetFacing());
					}
					else
					if(CurrentSkill.skill==Skill.WallCrash||CurrentSkill.skill==Skill.BackFall)
					{
						UseSkill(
							Skill.LieGetUp,
							0,
							GetFacing());
					}
					else
					{
						UseSkill(
							Skill.CrawlGetUp,
							0,
							GetFacing());
					}
					// Velocity is zeroed only after one of the grounded get-ups, so leftover
					// knockback does not carry into the get-up.
					Velocity=Vector3.Zero;
				}
				else
				if(CurrentSkill.type==SkillClass.LightHurt&&IsAirborne)
				{
					UseSkill(
						Skill.AirBreak,
						0,
						GetFacing(),
						false,
						-3.0f);
				}
				else
				{
					// A grounded light hurt goes back to the skill that matches the current body
					// state.
					ApplyBodyStateSkill();
				}
			}
			return true;
		}
		

		///<summary>让角色从眩晕中恢复</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void ApplyBodyStateSkill()
		{
			// Stand is the default and the first matching condition wins, so empty health wins
			// over any body state; for example, a Freeze actor at zero health gets Die, not
			// FreezeHurt.
			Skill	skill=Skill.Stand;
			bool	changed=false;							
			if(GetHealth().IsEmpty)
			{
				skill=Skill.Die;
			}
			else
			if(CurrentBodyState==BodyState.Stone)
			{
				skill=Skill.Wait;
			}
			else
			if(CurrentBodyState==BodyState.BlindGuard)
			{
				skill=Skill.BlindGuard;
			}
			else
			if(CurrentBodyState==BodyState.CheerUp)
			{
				skill=Skill.CheerUp;
			}
			else
			if(CurrentBodyState==BodyState.BadlyStun)
			{
				skill=Skill.Stun;
			}
			else
			if(CurrentBodyState==BodyState.Freeze)
			{
				skill=Skill.FreezeHurt;
			}
			// Only units with belongVersion below 2 pass true here, and only when prevBlocking
			// differs from IsFlipped; newer units always pass false.
			if(UnitData.belongVersion<2)
			{
				if(prevBlocking!=IsFlipped)
				{
					changed=true;
				}
			}
			// The skill faces the stored target direction rather than the current facing.
			UseSkill(
				skill,
				0,
				GetTargetDirection(),
				changed);
		}

		///<summary>死亡</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public bool TryDie()
		{
			// An actor already in a Die skill is not restarted, and the method returns false.
			if(CurrentSkill.type==SkillClass.Die)
			{
				return false;
			}
			// Units with staticPos play Die at once, passing true when prevStatic differs from
			// IsFlipped; all other units go through TryAirHurt.
			if(UnitData.staticPos)
			{
				bool	changed=false;		
				if(prevStatic!=IsFlipped)
				{																
					changed=true;
				}
				UseSkill(
					Skill.Die,
					0,
					GetFacing(),
					changed);
				return true;
			}
			return TryAirHurt();
		}


		///<summary>普通死亡方式</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public bool TryAirHurt()
		{
			// Die and heavy Hurt skills both reject the change and return false.
			if(CurrentSkill.type==SkillClass.Die)
			{
				return false;
			}
			else
			if(CurrentSkill.type==SkillClass.Hurt)
			{
				return false;
			}
			// Velocity is saved so that every path except the grounded dying one leaves it as it
			// was before the skill switch.
			Vector3	savedVelocity=Velocity;
			// A grounded light hurt with empty health turns into a death. Back-hurt variants play
			// DieBackHurt with velocity along the facing, and the others play Die with velocity
			// set from facing plus pi. This path returns before the restore, so the new velocity
			// is kept.
			if(GetHealth().IsEmpty&&!IsAirborne&&CurrentSkill.type==SkillClass.LightHurt)
			{
				if(
					CurrentSkill.skill==Skill.BackHurt||
					CurrentSkill.skill==Skill.LightBackHurt)
				{
					UseSkill(
						Skill.DieBackHurt,//死亡后仰
						0,
						GetFacing());
					Common.GetSpeed(
						ref Velocity,
						GetFacing(),
						0.0f,
						3.0f);
				}
				else
				{
					UseSkill(
						Skill.Die,//死亡
						0,
						GetFacing());
					Common.GetSpeed(
						ref Velocity,
						GetFacing()+3.1415927f,
						0.0f,
						3.0f);
				}
				return true;
			}
			// The remaining cases map a grounded hurt to its air version. Break becomes Die or
			// AirBreak depending on health, and any unmatched skill falls back to AirUpperHurt.
			if(CurrentSkill.skill==Skill.Break)
			{
				if(GetHealth().IsEmpty)
				{
					UseSkill(
						Skill.Die,//死亡
						0,
						GetFacing());
				}
				else
				{
					UseSkill(
						Skill.AirBreak,
						0,
						GetFacing());
				}
			}
			else
			if(CurrentSkill.skill==Skill.MidHurt||CurrentSkill.skill==Skill.LightMidHurt)
			{
				UseSkill(
					Skill.AirMidHurt,
					0,
					GetFacing());
			}
			else
			if(CurrentSkill.skill==Skill.UpperHurt||CurrentSkill.skill==Skill.LightUpperHurt)
			{
				UseSkill(
					Skill.AirUpperHurt,
					0,
					GetFacing());
			}
			else
			if(CurrentSkill.skill==Skill.LowerHurt||CurrentSkill.skill==Skill.LightLowerHurt)
			{
				UseSkill(
					Skill.AirLowerHurt,
					0,
					GetFacing());
			}
			else
			if(CurrentSkill.skill==Skill.LightRotateHurt)
			{
				UseSkill(
					Skill.RotateHurt,
					0,
					GetFacing());
			}
			else
			{
				UseSkill(
					Skill.AirUpperHurt,
					0,
					GetFacing());
			}
			// The saved velocity is written back after the switch, so the actor keeps moving as it
			// was.
			Velocity=savedVelocity;//恢复速度
			return true;
		}

		///<summary>处于空中,然后如果是防御技,则播放空中防御技</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void PlayAirGuard()
		{
			// Only the three grounded guard skills are mapped to their air versions, facing the
			// target direction; any other skill is left running.
			if(CurrentSkill.skill==Skill.UpperGuard)
			{
				UseSkill(
					Skill.AirUpperGuard,
					0,
					GetTargetDirection());
				return;
			}
			else
			if(CurrentSkill.skill==Skill.MidGuard)
			{
				UseSkill(
					Skill.AirMidGuard,
					0,
					GetTargetDirection());
				return;
			}
			else
			if(CurrentSkill.skill==Skill.LowerGuard)
			{
				UseSkill(
					Skill.AirLowerGuard,
					0,
					GetTargetDirection());
				return;
			}
		}

		///<summary>根据攻击信息， 长阶段被选入特定的受伤类技能。</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public bool ApplyBump(
				float			hitHeight,	//受击高度
				float			hitAngle,	//受击角度
				bool			sameDirection,		//是否同向受击
				float			flyAccel,		//受伤后的飞行加速度
				BumpProp		bumpProp		//受击反应属性
		)
		{
			// A hit with positive impact level ends Freeze and returns the actor to Normal before
			// the reaction is chosen.
			if(bumpProp!=null)
			{
				if(bumpProp.impactLevel>0 &&CurrentBodyState==BodyState.Freeze)
				{
					ChangeState(BodyState.Normal,1);
				}
			}
			// belongVersion above 1 uses the directional path; this is the same split as the
			// below-2 test in ApplyBodyStateSkill.
			if(UnitData.belongVersion>1)
			{
				return ApplyDirectionalBump(hitHeight,hitAngle,sameDirection,flyAccel,bumpProp);
			}

			// With a null bumpProp these defaults apply: a light hit with no speed and no lift.
			int				impactLevel=1;					
			float			speedXY = 0.0f,					
							speedZ = 0.0f;					
			bool			liftFromGround = false;			
			if(bumpProp!=null)
			{
				impactLevel = bumpProp.impactLevel;
				speedXY = bumpProp.speedXY;
				speedZ = bumpProp.speedZ;
				liftFromGround = bumpProp.liftFromGround;
			}
			PlayHurtVoice(impactLevel);		
			// A grounded hit that does not lift the actor drops its vertical speed, so any later
			// speedZ != 0 test means the actor is airborne or lifted.
			if(!IsAirborne&&!liftFromGround)
			{
				speedZ=0;
			}
			// Super armor sets recoverTimer to 200 and returns false before any skill or facing
			// changes.
			if(IsSuperArmor())
			{
				recoverTimer=200;		
				return false;
			}
			Skill	skill=Skill.Stand;
			// Level 3 freezes the actor, level 2 and above gives a heavy hurt, and anything lower,
			// including 0 or negative, gives a light hurt.
			if(impactLevel==3)
			{
				if(IsAirborne||speedZ!=0)
				{
					skill=Skill.AirFreezeHurt;
				}
				else
				{
					skill=Skill.FreezeHurt;
				}
			}
			else
			if(impactLevel>=2)
			{
				//位置计算
				hitHeight=(hitHeight-Position.Z-Frame.minHeight)/(Frame.maxHeight-Frame.minHeight);
				// The height is normalised over the frame's height range above the actor's Z. For
				// example, Z 0, minHeight 0, maxHeight 100 and a hit at 80 give 0.8, which is at
				// least 0.7 and so gives UpperHurt.
				if(hitHeight<=0.3f)
				{
					skill=Skill.LowerHurt;
				}
				else
				if(hitHeight>=0.7f)
				{
					skill=Skill.UpperHurt;
				}
				else
				{
					skill=Skill.MidHurt;
				}
				// An airborne or lifted actor swaps the chosen grounded heavy hurt for its air
				// version.
				if(IsAirborne||speedZ!=0.0f)
				{
					if(skill==Skill.UpperHurt)
					{
						skill=Skill.AirUpperHurt;
					}
					else
					if(skill==Skill.MidHurt)
					{
						skill=Skill.AirMidHurt;
					}
					else
					if(skill==Skill.LowerHurt)
					{
						skill=Skill.AirLowerHurt;
					}
				}
			}
			else
			{
				// A light hit normalises the height itself, because the heavy branch did not run;
				// any airborne or rising case becomes LightAirHurt.
				if(!IsAirborne&&speedZ<=0)
				{
					hitHeight=(hitHeight-Position.Z-Frame.minHeight)/(Frame.maxHeight-Frame.minHeight);
					if(hitHeight<=0.3f)
					{
						skill=Skill.LightLowerHurt;
					}
					else
					if(hitHeight>=0.7f)
					{
						skill=Skill.LightUpperHurt;
					}
					else
					{
						skill=Skill.LightMidHurt;
					}
				}
				else
				{
					skill=Skill.LightAirHurt;
				}

			}
			//角度计算
			if(!sameDirection)
			{
				// Unless the hit comes from the same direction, the target direction is hitAngle
				// turned by pi, so the actor turns around to face the attack.
				SetTargetDirection(
					3.1415927f+hitAngle);		//受伤后角色转身
			}
			else
			{
				SetTargetDirection(
					hitAngle);		//受伤后角色转身
			}
			UseSkill(
				skill,	//技能ID
				0,							
				GetTargetDirection(),
				false);								
			// Empty health sends the actor through TryDie, which can replace the hurt skill just
			// started.
			if(GetHealth().IsEmpty)
			{
				TryDie();
			}
			else
			if(skill==Skill.LostBalance)
			{
				Velocity.Z=HurricaneDB.skills[(int)skill].setSpeedZ_ByLaunch;
			}
			p8We521WYPP=-1;
			// The follower is given the facing the actor has after the hit.
			if(Follower!=null)
			{
				Follower.LastHurtFacing=GetFacing();
			}
			return true;
		}

		///<summary>受到攻击,新版本的受击方法</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public bool ApplyDirectionalBump(
				float			hitHeight,	//受击高度
				float			hitAngle,	//受击角度
				bool			sameDirection,		//是否同向受击
				float			flyAccel,		//受伤后的飞行加速度
				BumpProp		bumpProp		//受击反应属性
		)
		{
			//重要的参数
			int				impactLevel=1;					
			float			speedXY = 0.0f,					
							speedZ = 0.0f;					
			bool			liftFromGround = false;			
			if(bumpProp!=null)
			{
				impactLevel = bumpProp.impactLevel;
				speedXY = bumpProp.speedXY;
				speedZ = bumpProp.speedZ;
				liftFromGround = bumpProp.liftFromGround;
				// A negative horizontal knockback speed turns the hit angle by pi, and every angle
				// test below uses the turned value.
				if(bumpProp.speedXY<0)
				{
					hitAngle+=3.1415927f;
				}
			}
			PlayHurtVoice(impactLevel);
			if(!IsAirborne&&!liftFromGround)
			{
				speedZ=0;
			}
			// Backing out through IsSuperArmor only happens when CanBePushed rejects this flyAccel.
			// The old ApplyBump checks IsSuperArmor on every hit.
			if(CanBePushed(flyAccel)==false)					//在不能被推动的情况下,跳过本次受击
			{
				// If CanBePushed accepts flyAccel, super armor is not checked and the reaction
				// continues.
				if(IsSuperArmor())
				{
					recoverTimer=200;		
					return false;
				}
			}
			Skill			skill=Skill.Stand;						
			bool			backHit=false;
			// The height is normalised in the same way as in ApplyBump, but only once, before any
			// branch.
			float			hitPosition = (hitHeight-Position.Z-Frame.minHeight)/(Frame.maxHeight-Frame.minHeight);
			//技能计算
			if(impactLevel==1)
			{
				if(!IsAirborne&&speedZ<=0)
				{
					// A difference under 60 degrees between facing and hitAngle means the hit
					// comes from behind. backHit then keeps the facing equal to hitAngle instead
					// of turning the actor around.
					if(Common.AngleDiffToDegree(GetFacing(),hitAngle)<60.0f)
					{
						//受击者背对攻击者,则变成背后受击.简化为 : 角色与攻击角度和攻击角度偏差小于60度静态化
						skill=Skill.LightBackHurt;
						backHit=true;
					}
					else if(hitPosition<=0.3f)
					{
						skill=Skill.LightLowerHurt;
					}
					else if(hitPosition>=0.7f)
					{
						skill=Skill.LightUpperHurt;
					}
					else
					{
						skill=Skill.LightMidHurt;
					}
				}
				else//角色在天空中
				{
					//飞行中的角色 受小伤
					skill=Skill.LightAirHurt;
				}
			}
			else if(impactLevel==2)
			{
				// Airborne heavy tests run in this order: falling at speedZ <= -5 gives a slam,
				// then speedXY >= 10 gives a blow, then back, then side, then height. For example,
				// speedZ 9, hitPosition 0.65 and an angle difference of 170 degrees give
				// AirUpperHurt.
				if(IsAirborne||speedZ!=0)
				{
					//空中受重伤
					if( speedZ <= -5)//下落状态
					{
						//空中被击落
						skill=Skill.AirSlamHurt;
					}
					else
					if(speedXY>=10)
					{
						//空中被击飞
						skill=Skill.AirBlowHurt;
					}
					else
					if(Common.AngleDiffToDegree(GetFacing(),hitAngle)<60)
					{
						//空中背后受击
						skill=Skill.AirBackHurt;
						backHit=true;
					}
					else
					if(Common.AngleDiffToDegree(GetFacing(),hitAngle)<150)
					{
						//空中侧翻
						if(Common.NormalizeAngleLR(hitAngle-GetFacing())>0)
						{
							if(facingRight)
							{
								skill=Skill.AirSideHurt;
							}
							else
							{
								skill=Skill.AirSideHurtR;
							}
						}
						else
						{
							if(facingRight)
							{
								skill=Skill.AirSideHurtR;
							}
							else
							{
								skill=Skill.AirSideHurt;
							}
						}
					}
					else
					if(speedZ>=8&&hitPosition>=0.6f)
					{
						skill=Skill.AirUpperHurt;
					}
					else
					if(hitPosition<=0.3f)
					{
						skill=Skill.AirLowerHurt;
					}
					else
					{
						skill=Skill.AirMidHurt;
					}
				}
				else
				{
					//角色不在天空中
					if(Common.AngleDiffToDegree(GetFacing(),hitAngle)<60)
					{
						//受击者背对攻击者,则变成背后受击.简化为 : 角色与攻击角度和攻击角度偏差小于60度静态化
						skill=Skill.BackHurt;
						backHit=true;
					}
					else
					if(Common.AngleDiffToDegree(GetFacing(),hitAngle)<150)
					{
						//侧翻
						if(Common.NormalizeAngleLR(hitAngle-GetFacing())>0)
						{
							if(facingRight)
							{
								skill=Skill.SideHurt;
							}
							else
							{
								skill=Skill.SideHurtR;
							}
						}
						else
						{
							if(facingRight)
							{
								skill=Skill.SideHurtR;
							}
							else
							{
								skill=Skill.SideHurt;
							}
						}
					}
					else
					if(hitPosition<=0.3f)
					{
						skill=Skill.LowerHurt;
					}
					else if(hitPosition>=0.7f)
					{
						skill=Skill.UpperHurt;
					}
					else
					{
						skill=Skill.MidHurt;
					}
				}
			}
			else if(impactLevel==3)
			{
				// Level 3 freezes the actor; a level outside 1 to 3 matches no branch here and
				// leaves the skill as Stand.
				if(IsAirborne||speedZ!=0)
				{
					skill=Skill.AirFreezeHurt;
				}
				else
				{
					skill=Skill.FreezeHurt;
				}
			}
			//角度计算
			if(backHit)
			{
				SetTargetDirection(
					hitAngle);		//受伤后角色转身
			}
			else
			{
				SetTargetDirection(
					3.1415927f+hitAngle);		//受伤后角色转身
			}
			UseSkill(
				skill, //技能ID
				0,
				GetTargetDirection(),
				false);
			if(GetHealth().IsEmpty)
			{
				TryDie();
			}
			else
			if(skill==Skill.LostBalance)
			{
				Velocity.Z=HurricaneDB.skills[(int)skill].setSpeedZ_ByLaunch;
			}
			p8We521WYPP=-1;
			if(Follower!=null)
			{
				Follower.LastHurtFacing=GetFacing();
			}
			return true;
		}



		///<summary>受伤后,根据血量切换角色所演示的特效</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public bool ShowHurtEffect()
		{
			// Returns false when Character is set, when there is no ActorEffect, or when resource
			// props are missing. At or below half health the damaged effect is used if it is
			// defined; otherwise the normal hurt effect is used. The result is true even when
			// neither effect name is set.
			if(Character!=null)
			{
				return false;
			}
			if(ActorEffect==null)
			{
				return false;
			}
			if(UnitInstance==null||UnitInstance.resourceProp==null)
			{
				return false;
			}
			//根据价质，执行相应的特效
			if(GetHealth().CurrentPercent<=0.5f)
			{
				if(UnitInstance.resourceProp.effectName_OnHurt_Damaged!=null)
				{
					ActorEffect.SwtichActorState(UnitInstance.resourceProp.effectName_OnHurt_Damaged);//受伤后切换所演示的特效
					return true;
				}
			}
			if(UnitInstance.resourceProp.effectName_OnHurt!=null)
			{
				ActorEffect.SwtichActorState(UnitInstance.resourceProp.effectName_OnHurt);//受伤后切换所演示的特效
			}
			return true;
		}


		///<summary>被攻击后,播放反应语言,播放角色受伤语音</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void PlayHurtVoice(int a)
		{
			// No voice plays for a dead actor, for material other than FreshAndBlood, under super
			// armor, or for an impact level of 0 or below.
			if(GetHealth().IsEmpty)
			{
				return;
			}
			if(UnitInstance.baseProp.meterialType!=UnitDefine.Material.FreshAndBlood)
			{
				return;
			}
			if(IsSuperArmor())
			{
				return;
			}
			if(a<=0)
			{
				return;
			}
			if(a>=2)
			{
				// VoiceLevel 0 always plays a voice, HurtHeavy for heavy hits. Otherwise the
				// chance is 100 minus 10 times VoiceLevel, floored at 40: VoiceLevel 3 gives 70
				// percent and any VoiceLevel of 6 or more gives 40 percent. This chance-based
				// voice is Hurt in both branches.
				if(VoiceLevel==0)
				{
					PlayVoice(Voice.HurtHeavy);
				}
				else
				{
					int	chance=100;
					chance-=VoiceLevel*10;
					if(chance<40)
					{
						chance=40;
					}
					if(FastFunctions.Instance.FastRandInt()%100<chance)
					{
						PlayVoice(Voice.Hurt);
					}
				}
			}
			else
			{
				if(VoiceLevel==0)
				{
					PlayVoice(Voice.Hurt);
				}
				else
				{
					int	chance=100;
					chance-=VoiceLevel*10;
					if(chance<40)
					{
						chance=40;
					}
					if(FastFunctions.Instance.FastRandInt()%100<chance)
					{
						PlayVoice(Voice.Hurt);
					}
				}
			}

		}

		///<summary>记录当前动作,已经受伤过的对象</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void RegisterHit(int a)
		{
			// Only the first registration sets this actor's own ID entry and plays the current
			// skill's hit voice, so the voice plays once; a victim index of 0 or more is marked on
			// every call.
			ResetHitTimer();
			if(!hitVictims[ID])
			{
				hitVictims[ID]=true;
				if(CurrentSkill!=null)
				{
					PlayVoice(CurrentSkill.voice_Hit);
				}
			}
			if(a>=0)
			{
				hitVictims[a]=true;
			}
		}

		///<summary>记录当前动作,已经受伤过的对象</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void MarkHitVictim(int a)
		{
			// Marks the victim the same way as RegisterHit but plays no voice; a negative index
			// only resets the timer.
			ResetHitTimer();
			if(a>=0)
			{
				hitVictims[a]=true;
			}
		}

		///<summary>开始新的动作,让角色状态重新设置</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void ResetHitTimer()
		{
			// Both hit-registration methods reset this timer on each call.
			hitTimer=0;		//动作计时器归0
		}


		///<summary>处理命中碰撞物体后的反作用力(通过速度减缓)</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

		public void ApplyHitPhysics()
		{
			// Nothing happens while the actor is halted or when there is no HitData.
			if(IsHaltedLongerThan(0))
				return;
			if(HitData==null)
				return;
			if(HitData.hitSpring!=0)
			{
				Launch(HitData.hitSpring,true);//角色撞击到物体后应该弹动
			}
			// Horizontal velocity is scaled by one minus the deplete factor, so 0.25 leaves 75
			// percent of X and Y speed; Z is not changed.
			if(HitData.depleteSpeedXY!=0)
			{
				Velocity.X=Velocity.X*(1-HitData.depleteSpeedXY);
				Velocity.Y=Velocity.Y*(1-HitData.depleteSpeedXY);
			}
		}
	}
}
