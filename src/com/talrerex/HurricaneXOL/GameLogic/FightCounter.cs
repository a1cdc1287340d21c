/*
 * Keeps a timed streak of hits and guards, plus two running totals of damage received and dealt
 * that shrink over time. Hitted and Guard add to the streak and restart the countdown, and Update
 * counts it down and calls Clear when it runs out. Init must run first to set the decay rate and
 * the window length.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public struct FightCounter //connect attack
    {
        int mWaitTime ;
        int mWaiedTime ;
        int mTimePassedTotally ;
        float mDamageTaked ;
        int mGuarded;
        int mHitted ;
        float mAttackRation;

        public float hurtCumulation;
        public float damageCumulation;


        float mHurtCumulation;
        float mDamageCumulation;
        float hurtThreshold;

        public  void Init(int time)
        {
            mAttackRation = 0.010000001f;
            SetWaitTime(time);
            Clear();
            hurtCumulation = 0;
            damageCumulation =0;
        }

        public  void SetWaitTime(int time)
        {
            mWaitTime = time ;

        }

        public void Clear()
        {
            mWaiedTime = mWaitTime ;
            mTimePassedTotally = 0 ;
            mGuarded = 0 ;
            mDamageTaked = 0 ;
            mHitted = 0 ;
        }

        public void Hitted(float damage)
        {
            mDamageTaked += damage ;
            mHitted ++ ;
            mWaiedTime = mWaitTime ;

            hurtCumulation += damage;
        }

        public void HitTarget(float damage)
        {

            damageCumulation += damage;
        }


        public void Guard()
        {
            mGuarded ++ ;
            mWaiedTime = mWaitTime ;

            // A guard adds a fixed 5 to the received total, whatever the blow was worth.
            hurtCumulation += 5;

        }

        public void Update(int timePassed)
        {
            // Nothing decays or counts down while this feature check returns true.
            if (FeatureSwitches.FeatureFlags.IsLowerPerformance(3100))
            {
                return;
            }

            if(this.damageCumulation > 0)
            {
                // The check comes before the subtraction, so the total can end slightly below
                // zero. At a rate of about 0.01, a step of 100 removes about 1.
                this.damageCumulation -= mAttackRation * timePassed;
            }

            if(this.hurtCumulation >0 )
            {
                this.hurtCumulation -= mAttackRation * timePassed;
            }

            // This stays true only when the wait time itself is zero or less, because Clear resets
            // the countdown to the full window.
            if(mWaiedTime <= 0)
                return ;

            mWaiedTime -= timePassed ;
            mTimePassedTotally += timePassed ;

            if(mWaiedTime <= 0)
            {
                Clear();
            }

        }

        public  float HittedDensity()
        {
            // Gives hits per 1000 time units: 3 hits over 1500 gives 2.
            return 1000.0f * mHitted / mTimePassedTotally;
        }

        /**  评价每次被打中的伤害 */
        public  float EverageTakedDamage()
        {
            return (float) mDamageTaked / mHitted;
        }


    }

}
