/*
 * Holds one team's status flags (shield, attack speed-up, magnet, frozen, paralysed, slowed,
 * invulnerable), each set through its own method and read through a public getter. Slowing has two
 * independent sources, an effect and terrain, so IsSlowDown is kept as their OR. The constructor
 * and Reset both return every flag, the two slow sources included, to false.
 */
using UnityEngine;

namespace DataStructs
{
    public class TeamState
    {
        //states
        public bool IsShielded { get; private set; }

        public void SetShield(bool isActive)
        {
            IsShielded = isActive;
        }

        public bool IsAttackAccel { get; private set; }

        public void SetAttackAccel(bool isActive)
        {
            IsAttackAccel = isActive;
        }

        public bool IsMagnet { get; private set; }

        public void SetMagnet(bool isActive)
        {
            IsMagnet = isActive;
        }

        public bool IsFrozen { get; private set; }

        public void SetFrozen(bool isActive)
        {
            IsFrozen = isActive;
        }

        public bool IsParalysed { get; private set; }

        public void SetParalysed(bool isActive)
        {
            IsParalysed = isActive;
        }

        /// <summary>
        /// The sources behind IsSlowDown; change them only through SetSlowDown and SetTerrainSlow
        /// so the combined flag stays in step.
        /// </summary>
        private bool _isSlowDown;
        private bool _isTerrainSlow;

        public bool IsSlowDown { get; private set; }

        public void SetSlowDown(bool isActive)
        {
            _isSlowDown = isActive;

            // Clears only when both sources are off: terrain on and effect removed gives false ||
            // true, so IsSlowDown stays true.
            IsSlowDown = _isSlowDown || _isTerrainSlow;
        }

        public void SetTerrainSlow(bool isActive)
        {
            _isTerrainSlow = isActive;

            IsSlowDown = _isSlowDown || _isTerrainSlow;
        }

        public bool IsInvulnerable { get; private set; }

        public void SetInvulnerable(bool isActive)
        {
            IsInvulnerable = isActive;
        }

        //init
        public TeamState()
        {
            IsShielded = false;
            IsAttackAccel = false;
            IsMagnet = false;
            IsFrozen = false;
            IsParalysed = false;
            IsSlowDown = false;
            _isSlowDown = false;
            _isTerrainSlow = false;
            IsInvulnerable = false;
        }

        //reset
        public void Reset()
        {
            IsShielded = false;
            IsAttackAccel = false;
            IsMagnet = false;
            IsFrozen = false;
            IsParalysed = false;
            IsSlowDown = false;
            _isSlowDown = false;
            _isTerrainSlow = false;
            IsInvulnerable = false;
        }
    }
}
