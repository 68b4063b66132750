// Stand-in for the square match-3 kit (LevelManager, AI, M3TutorialManager): the board's members the game calls, as plain values.
using System.Collections;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager THIS;

    /// <summary>While true the board ignores the tutorial's input block.</summary>
    public bool gameFieldUnblockable;
    /// <summary>The ingredient icons of the level's targets.</summary>
    public GameObject[] ingrs;

    void Awake()
    {
        THIS = this;
    }
}

public class AI : MonoBehaviour
{
    public static AI THIS;

    void Awake()
    {
        THIS = this;
    }

    /// <summary>Looks for a possible match on the board; there is no board here, so it finds none.</summary>
    public IEnumerator CheckPossibleCombines(bool showTip)
    {
        yield break;
    }
}

public class M3TutorialManager : MonoBehaviour
{
    /// <summary>Moves the tutorial pointer to the next target; there is no pointer here.</summary>
    public void CheckNewTarget()
    {
    }
}
