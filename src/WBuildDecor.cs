/*
 * Shows what a decor option needs to be built and lets the player either build it or go gather
 * materials. InitWithData stores the decor row and redraws the title, preview, per-material counts
 * and build button. The same method runs again whenever stored materials change, through the
 * storage event the window subscribes to while enabled. Building goes through DecorManager,
 * applies the decor in the scene and opens WBuyMaterials when Build fails. Gathering spends one
 * ticket and switches to the match-3 scene in material mode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class WBuildDecor : MonoBehaviour
{
    #region Variables

        public GameObject ticketPanel;
        public TextMeshProUGUI titleText;
        public Image previewImage;
        public Image[] materialCollectedImages;
        public TextMeshProUGUI[] materialCollectedTexts;
        public TextMeshProUGUI getMaterialsText;
        public Image buildButtonImage;

        Google2u.DecorDataRow decorData;

    #endregion

    #region Unity Methods

        /// <summary>
        /// The handler is subscribed here and removed in OnDisable, so the window reacts to storage
        /// changes only while enabled.
        /// </summary>
        void OnEnable()
        {
            Core.Instance.storageManager.StorageItemCountChanged += OnStorageItemCountChanged;
        }

        void OnDisable()
        {
            // The unsubscribe is skipped while quitting, so Core.Instance isn't touched during
            // shutdown.
            if (Core.isQuitting)
                return;
            
         Core.Instance.storageManager.StorageItemCountChanged -= OnStorageItemCountChanged;
        }

    #endregion

    #region Internal Methods            

        void Start(){

            // The ticket panel is registered here and cleared again in OnWindowClosed.
            Core.Instance.ticketManager.SetPanel(ticketPanel,true,true);
        }

        void InitWithData(Google2u.DecorDataRow data){
            
            decorData = data;
            
            titleText.text = Core.Instance.decorManager.GetDecorLocalizedName(data._CategoryIdx, data._OptionsIdx);        
            
            previewImage.sprite = Core.Instance.iconsAtlas[ DecorManager.DECOR_NAMES[data._CategoryIdx] +"_"+data._OptionsIdx+"_icon"];
            previewImage.SetNativeSize();

            //Init Materials
            List<PairInt> materialNeeded = Core.Instance.decorManager.GetRequiredMaterials(data._CategoryIdx, data._OptionsIdx);

            // Each slot up to the number of required materials shows an icon and a
            // current/required count, and extra slots are hidden. Example: 120 held of 100 needed
            // reads 120/100 in green; 80 of 100 reads 80/100 in red.
            for (int i = 0; i < materialCollectedImages.Length; i++)
            {
                if( i < materialNeeded.Count ){

                    // The material id is cast to MaterialType; its name in lowercase is the icon
                    // key, and unchanged it is the storage key.
                    string name = ((MaterialType)materialNeeded[i].first).ToString();

                    materialCollectedImages[i].sprite = Core.Instance.iconsAtlas[name.ToLower()];
                    
                    int currentMaterialCount = Core.Instance.storageManager.GetItemCount(StorageItemType.Material, name);
                    int requiredMaterialCount = materialNeeded[i].second;

                    materialCollectedTexts[i].text = Utilities.AddCommas(currentMaterialCount) +"/"+ Utilities.AddCommas(requiredMaterialCount);

                    if(currentMaterialCount >= requiredMaterialCount)
                        materialCollectedTexts[i].color = Color.green;
                    else{
                        materialCollectedTexts[i].color = Color.red;
                    }

                }else{
                    materialCollectedImages[i].gameObject.SetActive(false);
                    materialCollectedTexts[i].gameObject.SetActive(false);
                }
            }

            getMaterialsText.text = Lean.Localization.LeanLocalization.GetTranslationText("get_materials") +" -1"+ Utilities.GetIcon("ticket");

            // The blue or red sprite only signals whether the player can afford the build; the
            // build case still goes by the result of Build.
            bool canBuy = Core.Instance.decorManager.HasEnoughMaterialsFor(data._CategoryIdx, data._OptionsIdx);
            
            buildButtonImage.sprite = Core.Instance.windowAtlas[canBuy ? "btn_blue" : "btn_red"];
        }

        void OnWindowOpened()
        {
            Core.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Decor_Tutorial_2);
        }

    #endregion

    #region Public Methods

        public void OnButtonClick(string btnName){
            
            SoundManager.PlaySFX("button_click");

            switch(btnName){
                
                case "close":
                    
                    Core.Instance.windowManager.CloseActiveWindow();
                    
                break;
                
                case "get_materials":

                    // The dialogue event fires on every press, even when no ticket is spent.
                    Core.Instance.dialogueManager.DialogueEvent.Invoke("clicked_gather");

                    // The scene change starts only if one ticket could be subtracted.
                    if(Core.Instance.ticketManager.TrySubtract(1)){
                        StartCoroutine(GoToGetMaterialsCor());
                    }
                    
                break;
                
                case "build":

                    // When Build returns false, the buy-materials window opens with the same decor
                    // row instead.
                    if(Core.Instance.decorManager.Build(decorData._CategoryIdx, decorData._OptionsIdx)){
                        
                        // The window closes first. Then the option is put into use, shown in the
                        // scene if a DecorItems container exists, and congratulated.
                        Core.Instance.windowManager.CloseActiveWindow(false);
                        Core.Instance.decorManager.Use(decorData._CategoryIdx, decorData._OptionsIdx);

                        GameObject decorContainer = GameObject.FindWithTag("DecorItems");

                        if(decorContainer != null){

                            DecorItemsController decorItemsController = decorContainer.GetComponent<DecorItemsController>();

                            decorItemsController.ChangeDecor(decorData._CategoryIdx, decorData._OptionsIdx);
                        }

                        Core.Instance.decorManager.ShowBuyItemCongratulatory(decorData._CategoryIdx, decorData._OptionsIdx);

                        // This needs an object tagged GameController that carries a
                        // HomeSceneController; an open options panel is closed after building.
                        HomeSceneController homeController = GameObject.FindGameObjectWithTag("GameController").GetComponent<HomeSceneController>();
                        
                        if(homeController.decorShopManager.decorateOptionsPanel.activeSelf){
                            homeController.decorShopManager.CloseOptionsPanel();
                        }
                    }
                    else{
                        //Show buy materials window...
                        Core.Instance.windowManager.ShowWindow("Home/WBuyMaterials", decorData);
                    }
                    
                break;
            }
        }

        IEnumerator GoToGetMaterialsCor(){
            
            // The match-3 mode and OpenLevel 2 are stored before loading. Input is then blocked
            // for one second, so no further taps land during the wait.
            Core.M3GameMode = Match3Mode.Material;
            
            PlayerPrefs.SetInt("OpenLevel", 2);
            PlayerPrefs.Save();

            Core.Instance.blockInput = true;
                    
            yield return new WaitForSeconds(1f);
            
            Core.Instance.blockInput = false;
                    
            Core.Instance.LoadScene(SceneID.Match3Scene);
        }

    #endregion

    /// <summary>
    /// Only material changes trigger a full redraw from the stored decor row.
    /// </summary>
    void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result){
        if(type == StorageItemType.Material){

            InitWithData(decorData);
        }
    }

    /// <summary>
    /// This undoes the panel registration made in Start.
    /// </summary>
    void OnWindowClosed()
    {
        Core.Instance.ticketManager.SetPanelToNull();
    }
}
