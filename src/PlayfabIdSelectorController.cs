/*
 * Button handler that requests data for the id typed into text through the loader controller. It
 * shows the result there, decompressed and indented as JSON, or "DATA is null".
 */
using UnityEngine;
using TMPro;
using Newtonsoft.Json.Linq;

public class PlayfabIdSelectorController : MonoBehaviour 
{
	public TextMeshProUGUI text;
	public TextMeshProUGUI counterText;
	public OldPlayfabLoaderSceneController sceneController;

	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}

	public void OnButtonClicked(){
		sceneController.LoadDataFromId(text.text, result =>
		{
			// The id is shown before the null check, so it updates even when no data came back.
			sceneController.txtplayfabid.text = text.text;
			if(result == null){
				Debug.LogError("PlayfabIdSelectorController.OnButtonClicked() with id " + text.text + ", data is null");
				sceneController.txtdata.text = "DATA is null";
				return;
			}
			string decompressedStarlingData = SaveManager.DecompressStarlingData(result);
			sceneController.txtdata.text = JToken.Parse(decompressedStarlingData).ToString(Newtonsoft.Json.Formatting.Indented);

		});
	}



}
