/*
 * Declares two callback delegate types that take a playfabId string, plus four plain structs whose
 * public fields carry values between callers and hold no behavior.
 */
using UnityEngine;

public delegate void FriendActionDelegate(string playfabId);

public delegate void PlayfabVisitDelegate(string playfabId, string playerName, string fbId, string fbName, Sprite displayPicture, bool isFriend);

/// <summary>
/// Copying this struct copies the list references, so both copies share the same usedHint and
/// itemDropped lists. A default instance has both lists null and every number at zero.
/// </summary>
public struct HOGameplayData
{
	public int sceneIdx;
	public int sceneLevel;
	public string gameMode;
	public double completionTime;
	public int achievedExperience;
	public int customerServedCount;
	public int itemSoldCount;
	public float achievedMoney;
	public System.Collections.Generic.List<string> usedHint;
	public float averageSatisfaction;
	public float accuration;
	public System.Collections.Generic.List<string> itemDropped;
	public int coinCollected;
	public int oriLogoCount;
	public int chainBonusCount;
}

public struct M3LevelCompleteData
{
	public Match3Mode mode;
	public int mat1;
	public int mat2;
	public int mat3;
	public int mat4;
	public int mat5;
	public int itemsMatched;
	public int match5;
	public int flowersCollected;
	public int materialsCollected;
	public int coinSacksCollected;
	public double moneyEarned;
}

public struct SolitaireCompleteData
{
    public int solve;
    public int combo;
}

public struct EventBoxData
{
    public System.Collections.Generic.List<string> rewards;
}
