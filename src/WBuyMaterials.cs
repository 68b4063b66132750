/*
 * Offers to buy the materials still missing for a decor option, paying with coins. InitWithData
 * lists each missing material and prices the lot, and the coin event rebuilds the view so the
 * button colour follows the balance. Paying sets willBuy and closes the window. The materials are
 * added to storage only in OnWindowClosed, so closing without paying grants nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class WBuyMaterials : MonoBehaviour
{
    #region Variables

            public TextMeshProUGUI titleText;
            public Image previewImage;
            public Image[] materialCollectedImages;
            public TextMeshProUGUI[] materialCollectedTexts;
            public TextMeshProUGUI buyButtonText;
            public Image buyButtonImage;

            /// <summary>
            /// The coin cost is computed in InitWithData, and the buy case charges this stored
            /// value.
            /// </summary>
            double price = 0;
            bool canBuy = false;

            /// <summary>
            /// Missing materials as material id and amount, kept so OnWindowClosed adds exactly
            /// what was priced.
            /// </summary>
            List<PairInt> missingMaterials;
            bool willBuy = false;

            Google2u.DecorDataRow decorData;
        #endregion

        #region Unity Methods

            /// <summary>
            /// The handler is subscribed while the window is enabled; the unsubscribe is skipped
            /// during quitting.
            /// </summary>
            void OnEnable()
            {
                Core.Instance.coinsManager.OnValueUpdated += OnCoinsUpdated;    
            }

            void OnDisable()
            {
                if (Core.isQuitting)
                    return;
                Core.Instance.coinsManager.OnValueUpdated -= OnCoinsUpdated;    
            }
        
        #endregion

        #region Internal Methods

        void InitWithData(Google2u.DecorDataRow data){
            
            decorData = data;
            
            titleText.text = Core.Instance.decorManager.GetDecorLocalizedName(data._CategoryIdx, data._OptionsIdx);        
            
            previewImage.sprite = Core.Instance.iconsAtlas[ DecorManager.DECOR_NAMES[data._CategoryIdx] +"_"+data._OptionsIdx+"_icon"];
            previewImage.SetNativeSize();
            
            //Init Materials
            missingMaterials = Core.Instance.decorManager.GetMissingRequiredMaterials(data._CategoryIdx, data._OptionsIdx);

            int totalMissing = 0;

            // Slots beyond the missing materials are hidden. Shown slots display the missing
            // amount, not a held/required pair.
            for (int i = 0; i < materialCollectedImages.Length; i++)
            {
                if( i < missingMaterials.Count ){

                    string name = ((MaterialType)missingMaterials[i].first).ToString();
                    
                    materialCollectedImages[i].sprite = Core.Instance.iconsAtlas[name.ToLower()];
                    
                    materialCollectedTexts[i].text = Utilities.AddCommas(missingMaterials[i].second);

                    totalMissing += missingMaterials[i].second;

                }else{
                    materialCollectedImages[i].gameObject.SetActive(false);
                    materialCollectedTexts[i].gameObject.SetActive(false);
                }
            }

            // The price is 100 coins per missing unit. Example: 3 of one material and 5 of another
            // give totalMissing 8 and a price of 800.
            price = Mathf.CeilToInt((float)(100 * totalMissing));
            canBuy = Core.Instance.coinsManager.HasAmount(price);
            
            buyButtonText.text = Utilities.GetIcon("money")+Utilities.AddCommas(price);

            // This only sets the colour; the buy case still relies on TrySubtract.
            buyButtonImage.sprite = Core.Instance.windowAtlas[canBuy ? "btn_light_green" : "btn_red"];
        }

        #endregion

        #region Public Methods

        public void OnButtonClick(string btnName){
            
            SoundManager.PlaySFX("button_click");

            switch(btnName){
                
                case "close":
                    
                    Core.Instance.windowManager.CloseActiveWindow();
                    
                break;
                
                case "buy":
                    
                    // Coins are taken before the window closes. If TrySubtract fails, the window
                    // stays open and nothing is granted.
                    if(Core.Instance.coinsManager.TrySubtract(price)){

                        willBuy = true;
                        Core.Instance.windowManager.CloseActiveWindow();
                    }
                    
                break;
            }
        }

        void OnWindowClosed()
        {
            // willBuy is set only after payment, so materials are added only when the window
            // closes after a purchase.
            if(willBuy){
                for (int i = 0; i < missingMaterials.Count; i++)
                {
                    Core.Instance.storageManager.AddItem((MaterialType)missingMaterials[i].first, missingMaterials[i].second);
                }
            }

        }

        /// <summary>
        /// The view is rebuilt from the stored row, so affordability and the button colour follow
        /// the coin balance.
        /// </summary>
        void OnCoinsUpdated(){
            InitWithData(decorData);
        }

        #endregion
    
}
