/*
 * Serializable snapshot of one game state. Each array has one entry per slot index, sized by
 * Reg.MAX_SUSHI_TIERS. A value of -1 in slotTiers or slotBoxType marks a slot with no sushi or no
 * box. A fresh save starts with 3 hard currency.
 */
using UnityEngine;

namespace SuperSushiMerge
{
	[System.Serializable]
	public class SaveData
	{
		public int level;
		public int exp;
		/// <summary>
		/// Money is stored as text and passed back through SetMoney as a string.
		/// </summary>
		public string money = "0";
		public ulong moneyHard = 3;
		public int[] slotTiers;
		public int[] slotBoxType;
		public int[] slotBoxTier;
		public bool[] itemOnBelt;
		public int[] sushiBuyCount;
		public bool upgradeDoubleIncome;
		public int upgradeBoxesLevel;

		public SaveData()
		{
			slotTiers = new int[Reg.MAX_SUSHI_TIERS];
			slotBoxType = new int[Reg.MAX_SUSHI_TIERS];
			slotBoxTier = new int[Reg.MAX_SUSHI_TIERS];
			itemOnBelt = new bool[Reg.MAX_SUSHI_TIERS];
			sushiBuyCount = new int[Reg.MAX_SUSHI_TIERS];

			for (int i = 0; i < Reg.MAX_SUSHI_TIERS; i++)
			{
				slotTiers[i] = -1;
				slotBoxType[i] = -1;
				slotBoxTier[i] = 0;
				itemOnBelt[i] = false;
				sushiBuyCount[i] = 0;
			}
		}
	}
}
