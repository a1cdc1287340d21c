/*
 * Holds one frame of skill data as a value type: a fan-shaped hit area, pose, body rotation, three
 * speeds, hit and effect values, a sound name and a 64-bit state mask. Fight states occupy the
 * mask from bit 0, move states from bit 24 and AI states from bit 48, each offset by the enum's
 * distance from None. Most property setters call the _pchange callback before storing, so a
 * listener sees the old value. Because this is a struct, the mask methods change only the copy
 * they are called on.
 */
using System;
using System.ComponentModel;


using Engine.Base;
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public struct SkillFrame
    {
        public FanSize _attackArea;
        private UInt64 _crtStateFlag;
        public delegate void PropertyChangeevent();
		/// <summary>
		/// PropertyWillChange calls this with no arguments; null means no listener.
		/// </summary>
		public	PropertyChangeevent _pchange;
        private int _poseIndex;
        private float _bodyRotation;
        private float _speedFront, _speedLeft, _speedZ;
        private float _beHitDirection;
        private string _soundName;
        private int _hitProp;
        private int _dustEffect;
        private int _skillEffect;
        /// <summary>
        /// HitArea, UsePart and PlayerState set their fields without calling _pchange.
        /// </summary>
        [Description(""), Category("")]
        public FanSize HitArea
        {
            get { return _attackArea; }
            set{ 
                _attackArea = value; 
            }
        }
        private UInt32 _usePart;
        /// <summary>
        /// Browsable(false) hides UsePart from property-grid editors.
        /// </summary>
        [Browsable(false)]
        public UInt32 UsePart
        {
            get { return _usePart; }
            set { _usePart = value; }
        }
        /// <summary>
        /// The speeds start at Single.MaxValue, while the other numbers start at 0 and the callback
        /// is cleared.
        /// </summary>
        public void Init()
        {
            _attackArea = new FanSize();
            _crtStateFlag = 0;
            _bodyRotation = 0;
            _speedFront = Single.MaxValue;
            _speedLeft = Single.MaxValue;
            _speedZ = Single.MaxValue;
            _soundName = "";
            _pchange = null;
            _poseIndex = 0;
            _beHitDirection = 0;
            _hitProp = 0;
            _dustEffect = 0;
            _skillEffect = 0;
            _usePart = 0;
        }
        public SkillFrame Clone()
        {
            // The callback is copied last, so the setters used while filling sf fire nothing. The
            // hit area gets a new FanSize with its five fields copied.
            SkillFrame sf = default(SkillFrame);
            sf.BodyRotation = BodyRotation;
            
            sf._attackArea = new FanSize();
            sf._attackArea.AttackHeightBottom = HitArea.AttackHeightBottom;
            sf._attackArea.AttackHeightTop = HitArea.AttackHeightTop;
            sf._attackArea.AttackDirectionStart = HitArea.AttackDirectionStart;
            sf._attackArea.AttackDirectionEnd = HitArea.AttackDirectionEnd;
            sf._attackArea.AttackDistance = HitArea.AttackDistance;
            
            
            sf.PoseIndex = PoseIndex;
            // All three speeds are copied, including the not-set marker.
            sf.SpeedFront = SpeedFront;
            sf.SpeedLeft = SpeedLeft;
            sf.SpeedZ = SpeedZ;
            sf.BeHitDirection = BeHitDirection;
            sf.SoundName = SoundName;
            sf.UsePart = UsePart;
            sf.HitProp = HitProp;
            sf.DustEffect = DustEffect;
            sf.SkillEffect = SkillEffect;
            
            
            sf.PlayerState = PlayerState;
            sf._pchange = _pchange;
            return sf;
        }
        public void PasteFrom(SkillFrame sf)
        {
            // This frame's callback fires once per setter used here. The pose index, the side and
            // vertical speeds, and the callback itself keep their current values.
            BodyRotation = sf.BodyRotation;
            
            _attackArea = new FanSize();
            _attackArea.AttackHeightBottom = sf.HitArea.AttackHeightBottom;
            _attackArea.AttackHeightTop = sf.HitArea.AttackHeightTop;
            _attackArea.AttackDirectionStart = sf.HitArea.AttackDirectionStart;
            _attackArea.AttackDirectionEnd = sf.HitArea.AttackDirectionEnd;
            _attackArea.AttackDistance = sf.HitArea.AttackDistance;
            
            
            SpeedFront = sf.SpeedFront;
            BeHitDirection = sf.BeHitDirection;
            SoundName = sf.SoundName;
            UsePart = sf.UsePart;
            HitProp = sf.HitProp;
            DustEffect = sf.DustEffect;
            SkillEffect = sf.SkillEffect;
            
           
            PlayerState = sf.PlayerState;
        }
        public void AddFightState(FightState fs)
        {
            // None has no bit. The first value after None maps to bit 0.
            if (fs == FightState.None)
                return;
            UInt64 value = 1;
            // Example: the third value after None gives a shift of 2, so bit 2 is set.
            value <<= fs - FightState.None - 1;
            _crtStateFlag |= value;
        }
        public void AddMoveState(MoveStateData msd)
        {
            // None has no bit, so adding, removing or testing it changes nothing or returns false.
            if (msd == MoveStateData.None)
                return;
            UInt64 value = 1;
            // Move states start at bit 24, so the second value after None gives a shift of 25.
            value <<= msd - MoveStateData.None - 1 + 24;
            _crtStateFlag |= value;
        }
        public void AddAIState(AISignal aisignal)
        {
            if (aisignal == AISignal.None)
                return;
            UInt64 value = 1;
            // AI states start at bit 48. A shift count above 63 wraps, because C# masks ulong
            // shift counts to six bits.
            value <<= aisignal - AISignal.None - 1 + 48;
            _crtStateFlag |= value;
        }
        public void RemoveMoveState(MoveStateData msd)
        {
            if (msd == MoveStateData.None)
                return;
            UInt64 value = 1;
            value <<= msd - MoveStateData.None - 1 + 24;
            // Inverting the single bit leaves a mask that clears only that state.
            value = ~value;
            _crtStateFlag &= value;
        }
        public bool CheckMoveState(MoveStateData msd)
        {
            if (msd == MoveStateData.None)
                return false;
            UInt64 value = 1;
            value <<= msd - MoveStateData.None - 1 + 24;
            // On an unsigned value, <= 0 holds only for 0, so this tests that the bit is clear.
            if ((value & _crtStateFlag) <= 0)
                return false;
            return true;
        }
        public void SwitchMoveState(MoveStateData msd)
        {
            if (msd == MoveStateData.None)
                return;
            // Toggles the state: a set state is cleared, and a clear one is set.
            if ( CheckMoveState(msd) )
            {
                RemoveMoveState(msd);
                return;
            }
            AddMoveState(msd);
        }
        /// <summary>
        /// Raw mask that Clone and PasteFrom read and write whole; no callback fires here.
        /// </summary>
        public UInt64 PlayerState
        {
            get{ return _crtStateFlag; }
            set{ 
                _crtStateFlag = value; 
            }
        }
        public void PropertyWillChange()
        {
            if (_pchange != null)
                _pchange();
        }
        public int PoseIndex
        {
            get { return _poseIndex; }
            set{ 
                // PropertyWillChange runs before the store, here and in every setter below.
                PropertyWillChange();
                _poseIndex = value; 
            }
        }
        public float BodyRotation
        {
            get { return _bodyRotation; }
            set{ 
                PropertyWillChange();
                _bodyRotation = value; 
            }
        }
        public float SpeedFront
        {
            get { return _speedFront; }
            set{ 
                PropertyWillChange();
                _speedFront = value; 
            }
        }
        public float SpeedLeft
        {
            get { return _speedLeft; }
            set{ 
                PropertyWillChange();
                _speedLeft = value; 
            }
        }
        public float SpeedZ
        {
            get { return _speedZ; }
            set{ 
                PropertyWillChange();
                _speedZ = value; 
            }
        }
        public float BeHitDirection
        {
            get { return _beHitDirection; }
            set{ 
                PropertyWillChange();
                _beHitDirection = value; 
            }
        }
        public string SoundName
        {
            get { return _soundName; }
            set{ 
                PropertyWillChange();
                _soundName = value; 
            }
        }
        public int HitProp
        {
            get { return _hitProp; }
            set{ 
                PropertyWillChange();
                _hitProp = value; 
            }
        }
        public int DustEffect
        {
            get { return _dustEffect; }
            set{ 
                PropertyWillChange();
                _dustEffect = value; 
            }
        }
        public int SkillEffect
        {
            get { return _skillEffect; }
            set{ 
                PropertyWillChange();
                _skillEffect = value; 
            }
        }
    }
}
