/*
 * Tracks a combo level with an energy gauge capped at 10000 and a score that levels up when it
 * reaches a per-level threshold. The score and energy methods change the fields between calls.
 * UpdateGauge is called with a drain amount, applies any level change and returns true when the
 * level changed.
 */
using com.talrerex.HurricaneXOL.Engine;

namespace Combo
{
    internal class ComboMeter
    {
        public int Level;
        private int _energy;
        private int _levelUpScore;
        private int _score;
        private float _scoreRate;
        public ComboMeter()
        {
            _scoreRate = 1.0f;
            SetLevel(0);
        }
        public void SetLevel(int newlevel)
        {
            _energy = 10000;
            _score = 0;
            Level = newlevel;
            // The threshold grows by 5000 per level, so level 0 needs 15000 and level 2 needs
            // 25000. Every level change resets the score to 0 and the energy to full.
            _levelUpScore = 15000 + 5000 * newlevel;
        }
        public bool UpdateGauge(int subAIPoint)
        {

            // Level-up is checked before any drain, so a call that finds the threshold reached
            // skips draining entirely.
            if (_score >= _levelUpScore)
            {
                SetLevel(++Level);
                return true;
            }
            // Level 0 takes no drain here, though DrainEnergy can still push energy negative at
            // that level.
            if (Level > 0)
            {
                _energy -= subAIPoint;
            }
            if (_energy < 0)
            {
                if (_score > 0)
                {
                    if (Level > 1)
                    {
                        // The deficit comes out of the score, multiplied by the level when it is
                        // above 1. At level 2 with energy -200 and score 5000, the score becomes
                        // 4600.
                        _score += _energy * Level;
                    }
                    else
                    {
                        _score += _energy;
                    }
                    _energy = 0;
                    return false;
                }
                // The level drops only once the score is at or below zero, and SetLevel then
                // refills energy.
                if (Level > 0)//level降低
                {
                    SetLevel(--Level);
                    return true;
                }

                //已经是最低级别
                SetLevel(0);
                return false;
            }


            return false;
        }
        public void AddHitScore(float amount)
        {
            int t = (int)(amount * 10 * _scoreRate);
            _score += t;
        }

        public void RestoreEnergy()
        {
            _energy += 1000;
            if (_energy > 10000)
            {
                _energy = 10000;
            }
        }

        public void AddBaseScore()
        {
            _score += (int)(1000 * _scoreRate);
        }

        public void AddSmallScore()
        {
            _score += (int)(500 * _scoreRate);
        }
        public void AddParryScore()
        {
            _score += (int)(2000 * _scoreRate);
        }

        public void AddCriticalScore()
        {
            _score += (int)(2000 * _scoreRate);
        }

        public void AddMaxScore()
        {
            _score += (int)(4000 * _scoreRate);
        }



        public void RestoreSmallEnergy()
        {
            _energy += 200;
            if (_energy > 10000)
            {
                _energy = 10000;
            }
        }
        /// <summary>
        /// Unlike the restore methods, nothing clamps here, so energy may go negative until the
        /// next UpdateGauge handles it.
        /// </summary>
        public void DrainEnergy(float amount)
        {
            int t = (int)(amount * 50 * _scoreRate);
            _energy -= t;
        }


    }
}
