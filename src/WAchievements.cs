/*
 * Builds the achievement list. Awake sizes controllers to one slot per AchievementsData row, and
 * OnWindowOpened instantiates one item per slot and initialises it with its row index.
 * UpdateAchievementUI re-initialises a single existing row, so it needs OnWindowOpened to have
 * filled that slot first.
 */
using UnityEngine;

public class WAchievements : MonoBehaviour
{
    #region Variables

    public Transform itemListContainer;
    public GameObject itemPf;
    
    public AchievementItemController[] controllers;
    
    #endregion
    
    #region Unity Methods
    
    void Awake()
    {
        controllers = new AchievementItemController[Google2u.AchievementsData.Instance.Rows.Count];

        Core.Instance.decorManager.CheckForHomeMakeoverGuruCompletion();
    }
    
    void OnWindowOpened()
    {
        for (int i = 0; i < controllers.Length; i++)
        {
            AchievementItemController item = Instantiate(itemPf, itemListContainer, false).GetComponent<AchievementItemController>();
            item.Init(i);
            
            controllers[i] = item;
        }
    }
    
    #endregion

    #region Public Methods

    public void OnButtonClick(string btnName){
        
        SoundManager.PlaySFX("button_click");
        
        switch(btnName){
        
            case "close":
                
                Core.Instance.windowManager.CloseActiveWindow();
                
            break;
        }
    }

    public void UpdateAchievementUI(int idx){
        
        // Init runs again on the existing item instead of creating a new one, so idx must be below
        // the row count.
        controllers[idx].Init(idx);
    }
    #endregion
}
