/*
 * Value record of one lottery draw: a type code, an item id and an amount, all set by the
 * constructor.
 */
using UnityEngine;

namespace DataStructs
{
    public struct LotteryResult
    {
        public int type;
        public int id;
        public int amount;

        public LotteryResult(int type, int id, int amount)
        {
            this.type = type;
            this.id = id;
            this.amount = amount;
        }
    }
}
