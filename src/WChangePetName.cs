/*
 * Lets the player rename the pet, either free or for 10 gems. InitWithData sets the mode, the ok
 * label and the button colour, and marks this window as unblockable, which OnWindowClosed undoes.
 * A successful ok press saves the name to player data and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WChangePetName : MonoBehaviour
{
    #region Variables

    public TMP_InputField nameInput;
    public Button closeButton, cancelButton;
    public TextMeshProUGUI okButtonText;
    public Image okButtonImg;

    bool freeEdit = false;

    /// <summary>
    /// These names are the pool for the random button.
    /// </summary>
    string[] petNameString = new string[] {
        "Bella", "Tigger", "Lucy", "Molly", "Olivia", "Oliver", "Kitty", "Oscar", "Luna",
        "Simba", "Charlie", "Mittens", "Peanut", "Pumpkin", "Callie", "Maggie", "Zoe", "Sebastian", "Max",
        "Mozard", "Moo Moo Cat", "Mr Bigglesworth", "Morty", "Mr Brown", "Ms Fluff", "Ms Katt", "Ms Meowkins",
        "Ms President", "Ms Scott", "Munchkin"
    };
    #endregion
    
    #region Private Methods

    void InitWithData(bool freeEdit = false){
        
        this.freeEdit = freeEdit;
        
        // In free mode cancel and close are disabled, so entering a name and pressing ok is the
        // only way out.
        if(freeEdit){
            
            cancelButton.interactable = false;
            closeButton.interactable = false;
            
            okButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("ok");
            
        }else{

            okButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("ok")+" -10"+Utilities.GetIcon("gem");
            
            // Blue or red shows whether 10 gems are available; the gems are only charged when ok
            // is pressed.
            if(Core.Instance.gemsManager.HasAmount(10))
                okButtonImg.sprite = Core.Instance.windowAtlas["btn_blue"];
            else{
                okButtonImg.sprite = Core.Instance.windowAtlas["btn_red"];
            }
        }

        Core.Instance.SetUnblockableObject(gameObject);
    }
    #endregion
    
    #region Public Methods

    public void OnButtonClick(string btnName){
        
        SoundManager.PlaySFX("button_click");

        switch(btnName){

            case "close":
            case "cancel":

                Core.Instance.windowManager.CloseActiveWindow();

            break;
            
            case "random":

                // Random.Range with ints excludes the maximum, so r is always a valid index into
                // the array.
                int r = Random.Range(0, petNameString.Length);
                nameInput.text = petNameString[r];
                
            break;

            case "ok":

                // Only an empty input is rejected. In paid mode, a failed TrySubtract leaves the
                // window open and the name unsaved.
                if(nameInput.text.Length > 0){
                    
                    if(freeEdit){
                        ChangeName();
                    }else{
                        if(Core.Instance.gemsManager.TrySubtract(10)){
                            ChangeName();
                        }
                    }

                }else{

                    Core.Instance.tooltipManager.ShowGotSomethingText("Please enter a name to proceed", Vector2.zero,Color.red,24);
                }
                
            break;
        }
    }

    /// <summary>
    /// The name is written to player data and saved before the window closes.
    /// </summary>
    void ChangeName(){
        SaveManager.playerData.petName = nameInput.text;
        SaveManager.SaveGame();
        
        Core.Instance.windowManager.CloseActiveWindow();
    }

    #endregion

    void OnWindowClosed()
    {
        Core.Instance.RemoveUnblockableObject(gameObject);
    }
}
