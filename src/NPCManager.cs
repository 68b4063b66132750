/*
 * Fills up to five NPC slots with rows from the NPC data table, keeping one NPCController per slot
 * in npcConts and reusing them on later calls. GetAvailableRows filters the table by scene, quest,
 * outfit-need and item-drop conditions and removes rows already saved in playerData.lastNPCRowID.
 * Init then picks each slot's row from a forced ID array, the saved ID or a random available row.
 * RefreshList clears the saved IDs before re-running Init so every slot is re-rolled.
 */
using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

public class NPCManager : MonoBehaviour
{
	public const int NPC_COUNT = 5;

	public List<NPCController> npcConts;

	void Awake()
	{
		npcConts = new List<NPCController>();
	}

	public static bool IsUnlocked()
	{
		return true;
	}

	/// <summary>
	/// Must run before RegenerateNPCWithEventId, which indexes npcConts up to NPC_COUNT.
	/// forceTotalNPC of -1 means all slots may be filled; other values cap how many slots get
	/// activated.
	/// </summary>
	public void Init(int forceTotalNPC = -1, int[] npcEventIDAr = null)
	{
		var availableRows = GetAvailableRows();

		var lastPicID = -1;
		int maxID = forceTotalNPC == -1 ? NPC_COUNT : forceTotalNPC;
		for (int i=0; i < NPC_COUNT; i++)
		{
			GameObject npc;
			NPCController npcCont;
			if (npcConts.Count <= i)
			{
				npc = Instantiate(Resources.Load<GameObject>("LevelSelectScene/NPC"), transform, false);
				npcCont = npc.GetComponent<NPCController>();
			}
			else
			{
				npc = npcConts[i].gameObject;
				npcCont = npcConts[i];
			}

			// availableRows is reassigned each pass, so the filter accumulates: every picture used
			// by an earlier slot stays excluded, not only the previous one.
			if (i > 0)
			{ // do not repeat pic
				availableRows = availableRows.Where(data => data._UsePic != lastPicID).ToList();
			}

			// Even a forced or saved row is only placed while the filtered pool is non-empty;
			// otherwise the slot is deactivated.
			if (availableRows.Count > 0 && i < maxID)
			{
				NPCDataRow npcData;
				// The forced and saved IDs are 1-based row numbers, hence the -1. A saved ID is
				// used only in the range 1..Rows.Count, so -1 from RefreshList falls through to a
				// random pick. Random.Range with ints excludes the upper bound.
				if (forceTotalNPC > 0 && npcEventIDAr != null)
				{
					npcData = NPCData.Instance.Rows[npcEventIDAr[i]-1];
				}
				else if (SaveManager.playerData.lastNPCRowID[i] > 0 && SaveManager.playerData.lastNPCRowID[i] <= NPCData.Instance.Rows.Count)
				{
					npcData = NPCData.Instance.Rows[SaveManager.playerData.lastNPCRowID[i]-1];
				}
				else
				{
					npcData = availableRows[Random.Range(0, availableRows.Count)];
				}

				npcCont.Init(npcData, i);
				lastPicID = npcData._UsePic;
				npc.SetActive(true);
			}
			else
			{
				npc.SetActive(false);
			}

			if (!npcConts.Contains(npcCont))
				npcConts.Add(npcCont);
		}
	}

	public void RefreshList()
	{
		for (int i=0;i<NPC_COUNT;i++)
		{
			SaveManager.playerData.lastNPCRowID[i] = -1;
		}
		Init();
	}

	public void RegenerateNPCWithEventId(int eventID)
	{
		for (var i = 0; i < NPC_COUNT; i++)
		{
			if (npcConts[i].gameObject.activeSelf && npcConts[i].npcData._No == eventID)
			{
				npcConts[i].Regenerate();
			}
		}
	}

	public List<NPCDataRow> GetAvailableRows()
	{
		return NPCData.Instance.Rows.Where(data =>
		{
			var unlockedLvlAppearance = true;
			var unlockedRewards = true;
			var matchedDemands = true;
			
			foreach (var lvlAppearance in data._LvlAppearance)
			{
				if (string.IsNullOrEmpty(lvlAppearance)) continue;
				var splitStr = lvlAppearance.Split('_');
				// Entries have the form prefix_number, e.g. "Scene_3" requires sceneUnlocked[2].
				// Any Christmas or Halloween entry excludes the row outright.
				int.TryParse(splitStr[1], out var id);
				if (splitStr[0].Equals("Scene"))
				{
					unlockedLvlAppearance &= SaveManager.playerData.sceneUnlocked[id-1];
				}
				else if (splitStr[0].Equals("Quest"))
				{
					unlockedLvlAppearance &= !Core.Instance.questManager.IsLocked(id);
				}
				else if (splitStr[0] == "Christmas" || splitStr[0] == "Halloween")
				{
					unlockedLvlAppearance = false;
				}
			}

			if (data._RewardType[0].Equals("Cat's_Outfit"))
			{
				unlockedRewards &= SaveManager.playerData.catOwned;
				if (unlockedRewards)
				{
					// The third token is looked up in TEXTURE_NAMES and turned into a 1-based
					// category index, and the fourth is the variation. The row stays available
					// only while at least one "npc" piece of that outfit is still unset in
					// catCostumePieceStatus.
					var dataStr = data._Rewards[0].Split(' ');
					var categoryIdx = System.Array.IndexOf(CatCharacterController.TEXTURE_NAMES, dataStr[2]) + 1;
					var variationIdx = int.Parse(dataStr[3]);
					
					var cat1OutfitRow = CatOutfit.Instance.Rows.FirstOrDefault(dat => dat._CategoryIdx == categoryIdx && dat._OptionsIdx == variationIdx);
					
					var npcPieceList = Enumerable.Range(0, cat1OutfitRow._Pieces.Count).Where(i => cat1OutfitRow._Pieces[i] == "npc").ToList();
					var totalNeededPart = 0;
					foreach (var npcPieceIdx in npcPieceList)
					{
						if (!SaveManager.playerData.catCostumePieceStatus[cat1OutfitRow._CategoryIdx-1][cat1OutfitRow._OptionsIdx-1].TestBinaryIntValue(npcPieceIdx))
						{
							totalNeededPart++;
						}
					}

					unlockedRewards &= totalNeededPart > 0;
				}
			}

			if (data._DemandType.Equals("Item_Collection"))
			{
				foreach (var itemName in data._Demands)
				{
					// The key is the text from the first space onward. A demand counts as found if
					// any unlocked scene among the first totalAvailableScenes lists it in either
					// drop field, and every demand must be found.
					var key = itemName.Substring(itemName.IndexOf(' '));
					bool found = false;
					for (int i=0;i<Elvevan.HM4.Settings.totalAvailableScenes;i++)
					{
						if (!SaveManager.playerData.sceneUnlocked[i]) continue;
						if (SceneInfo.Instance.Rows[i]._ItemDrop.Contains(key) || SceneInfo.Instance.Rows[i]._ItemDrop2.Contains(key))
						{
							found = true;
						}
					}
					matchedDemands &= found;
				}
			}

			// Rows whose _No is already saved in a slot are excluded, so random picks never
			// duplicate a kept NPC.
			return !(SaveManager.playerData.lastNPCRowID.Contains(data._No) || !unlockedLvlAppearance || !unlockedRewards || !matchedDemands);
		}).ToList();
	}

	/// <summary>
	/// Uses only the first parsed entry of each demand. Every demand is checked without an early
	/// exit, and an empty demand list returns true.
	/// </summary>
	public bool CheckHaveEnoughItemsToTrade(NPCDataRow npcData)
	{
		var canTrade = true;
		foreach (var data in npcData._Demands)
		{
			var dataStruct = data.ParseRegular()[0];
			var haveItem = dataStruct.GetRegularOwned();
			if (haveItem < dataStruct.amount)
			{
				canTrade = false;
			}
		}

		return canTrade;
	}
}
