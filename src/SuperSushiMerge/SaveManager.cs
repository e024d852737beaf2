/*
 * Saves and restores the whole board and economy through HApi.Gameplay's custom save. SaveGame
 * builds a new SaveData, so any slot holding nothing keeps the -1 markers. LoadGame clears the
 * belt and every slot before respawning pieces and boxes from the saved arrays. It returns false
 * when no framework or no save exists, and leaves the game state untouched in that case.
 */
using UnityEngine;

using HFramework;
using HFramework.API;

namespace SuperSushiMerge
{
	public class SaveManager : MonoBehaviour
	{
		//
		// Static methods
		//

		//
		// Method that calls all those save/load methods and where we store and fetch all this data.
		//
		public static void SaveGame()
		{
			// Create save file
			SaveData save = new SaveData();

			// Create dto for level
			save.level = GameController.GetInstance().GetLevel();

			// Create dto for money
			save.money = GameController.GetInstance().GetMoney().ToString();
			save.moneyHard = GameController.GetInstance().GetMoneyHard();
			// This replaces the array the constructor allocated, so the saved length is whatever
			// EconomyManager returns.
			save.sushiBuyCount = EconomyManager.GetInstance().GetSushiBuyCount();
			save.upgradeDoubleIncome = Reg.upgradeDoubleIncome;
			save.upgradeBoxesLevel = Reg.upgradeBoxesLevel;

			// Save slot states
			Slot[] slots = SlotsManager.GetInstance().GetSlots();
			for (int i = 0; i < slots.Length; i++)
			{
				SushiPiece p = slots[i].GetSushiPiece();
				SushiBox b = slots[i].GetSushiBox();

				// A slot holds either a piece or a box. Only the matching fields are written and
				// the rest keep their defaults.
				if (p != null)
				{
					save.slotTiers[i] = p.GetTier();
					save.itemOnBelt[i] = p.IsOnBelt();
				}
				else if (b != null)
				{
					save.slotBoxType[i] = (int)b.GetBoxType();
					save.slotBoxTier[i] = b.tier;
				}
			}

			// Save data table
			if (HApi.Gameplay != null)
			{
				HApi.Gameplay.SetCustomSave(save);
			}
		}
		
		/// <summary>
		/// Returns true only after a save was found and applied.
		/// </summary>
		public static bool LoadGame()
		{
			// Is data valid?
			if (HApi.Gameplay == null)
			{
				return false;
			}
			SaveData save = HApi.Gameplay.GetCustomSave<SaveData>();
			if (save == null)
			{
				return false;
			}

			// Set dto for level
			GameController.GetInstance().SetLevel(save.level);

			// Set dto for money
			GameController.GetInstance().SetMoney(save.money);
			GameController.GetInstance().SetMoneyHard(save.moneyHard);
			EconomyManager.GetInstance().SetSushiBuyCount(save.sushiBuyCount);
			Reg.upgradeDoubleIncome = save.upgradeDoubleIncome;
			Reg.upgradeBoxesLevel = save.upgradeBoxesLevel;

			// Load slot states
			Slot[] slots = SlotsManager.GetInstance().GetSlots();
			
			// Reset slots first
			ConveyorBelt.GetInstance().CleanUp();
			// The belt is cleaned and every slot emptied first, so the loaded items never mix with
			// the ones already on the board.
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].ClearItem();
			}
			
			// Fill in
			if (save.slotTiers != null)
			{
				for (int i = 0; i < slots.Length; i++)
				{
					// A saved sushi tier takes precedence over a box in the same slot.
					if (save.slotTiers[i] >= 0)
					{	SushiPiece p = GameController.GetInstance().SpawnSushi(slots[i]);
						p.SetTier(save.slotTiers[i]);
						p.SetOnBelt(save.itemOnBelt[i]);
						// Belt progress is spread by slot index. With 10 slots, slot 3 starts at
						// 0.3.
						p.SetBeltProgress((float)i / slots.Length);
					}
					else if (save.slotBoxType[i] >= 0)
					{	GameController.GetInstance().SpawnSushiBox(slots[i], (SushiBox.Type)save.slotBoxType[i], save.slotBoxTier[i]);
					}
				}	
			}

			return true;
		}
	}
}
