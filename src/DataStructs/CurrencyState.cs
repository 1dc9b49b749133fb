/*
 * Tracks coin and diamond balances with lifetime totals earned, and derives the amount spent as
 * total minus balance. The Init methods load saved values and need the balance set first, because
 * each total is raised to at least the current balance. The Mod methods add gains to both numbers
 * but spends only to the balance.
 */
using UnityEngine;

namespace DataStructs
{
    public class CurrencyState
    {
        //vars
        private long _coin;
        private long _accumCoin;
        private long _diamond;
        private long _accumDiamond;

        //props
        public long Coin { get { return _coin; } }
        public long AccumCoin { get { return _accumCoin; } }
        /// <summary>
        /// E.g. 500 earned with 120 left gives 380 used.
        /// </summary>
        public long CoinUsed { get { return _accumCoin - _coin; } }
        public long Diamond { get { return _diamond; } }
        public long AccumDiamond { get { return _accumDiamond; } }
        public long DiamondUsed { get { return _accumDiamond - _diamond; } }

        //logics
        public void InitCoin(long value)
        {
            _coin = value;
        }

        public void InitAccumCoin(long value)
        {
            _accumCoin = (value >= _coin) ? value : _coin;
        }

        public void InitDiamond(long value)
        {
            _diamond = value;
        }

        public void InitAccumDiamond(long value)
        {
            _accumDiamond = (value >= _diamond) ? value : _diamond;
        }

        public void ModCoin(long mod)
        {
            _coin += mod;

            if (mod > 0)
            {
                _accumCoin += mod;
            }
        }

        public void ModDiamond(long mod)
        {
            _diamond += mod;

            if (mod > 0)
            {
                _accumDiamond += mod;
            }
        }
    }
}
