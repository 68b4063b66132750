/*
 * Shows old player data for a list of ids and converts it into PlayerData, which reinitialises
 * Core, one id at a time or in an automated loop. An automated run keeps its place in the static
 * counter and isAutomating. These outlive the scene reload each step triggers, so the next
 * instance's Start resumes at the next id. Fetched data is shown decompressed and indented, kept
 * in loadedData, then passed to SaveManager.ReadFromOldPlayerData and Core.ReInit. PostToServer
 * sends a JSON POST and reports the body text or the error through callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using Newtonsoft.Json.Linq;

public class OldPlayfabLoaderSceneController : MonoBehaviour
{
    public static int counter=0;

    public GameObject scrollViewContent;
    public TextMeshProUGUI txtdata;
    public TextMeshProUGUI txtplayfabid;
    public TMP_InputField txtcounter;
    public Button btnAutomate;

    string loadedData;
    string[] playfabids;
    Coroutine automateCoroutine;
    public static bool isAutomating;

    void Start()
    {
        Debug.Log("start");
        if (playfabids == null)
        {
            string url = "https://TITLEID_A.playfabapi.com/Server/GetTitleData";
        }


        // A reload started by AutomateEnumerator arrives here with isAutomating still true. The
        // counter is written into the field first because Automate reads the start index back from
        // it.
        if (isAutomating)
        {
            txtcounter.text = counter.ToString();
            Automate();
        }

    }

    public void LoadDataFromId(string playfabid, System.Action<string> callback)
    {

        string url = "https://TITLEID_B.playfabapi.com/Server/GetUserData";
    }

    /// <summary>
    /// Stops any automated run, then converts the last loaded data, if any, and reinitialises Core
    /// with it.
    /// </summary>
    public void Reinit()
    {
        if (automateCoroutine != null)
            StopCoroutine(automateCoroutine);

        if (loadedData != null)
        {
            PlayerData playerData = SaveManager.ReadFromOldPlayerData(loadedData);
            Core.ReInit(playerData);

        }
    }

    public void BackToTitle()
    {
        if (automateCoroutine != null)
            StopCoroutine(automateCoroutine);
        Singleton<Core>.Instance.LoadScene(SceneID.TitleScene);

    }

    public void Automate()
    {

        // Works as a toggle: a running coroutine is stopped and the button label restored,
        // otherwise a run starts.
        if (automateCoroutine != null)
        {
            isAutomating = false;
            StopCoroutine(automateCoroutine);
            automateCoroutine = null;
            btnAutomate.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Automate";
        }
        else
        {
            // int.Parse throws FormatException on empty or non-numeric text, and then no run
            // starts.
            counter = int.Parse(txtcounter.text);
            isAutomating = true;
            DontDestroyOnLoad(this);
            automateCoroutine = StartCoroutine(AutomateEnumerator());
            txtcounter.text = counter.ToString();
            btnAutomate.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "Stop Auto";
        }
    }


    public IEnumerator AutomateEnumerator()
    {
        Debug.Log("automating");
        // Past the last id the run ends and this object is removed, with no reload.
        if(counter >= playfabids.Length){
            Destroy(gameObject);
            yield break;
        }

        LoadDataFromId(playfabids[counter], result =>
        {
            if (result == null)
            {
                Debug.LogError("OldPlayfabLoaderSceneController.AutomateEnumerator() with id " + playfabids[counter] + ", data is null");
                txtdata.text = "DATA is null";
                return;
            }
            txtplayfabid.text = playfabids[(int)counter];
            string decompressedStarlingData = SaveManager.DecompressStarlingData(result);
            txtdata.text = JToken.Parse(decompressedStarlingData).ToString(Newtonsoft.Json.Formatting.Indented);
            loadedData = result;

        });
        // The fixed two-second wait gives the data callback time to set loadedData. If it hasn't,
        // the conversion is skipped but counter still advances.
        yield return new WaitForSeconds(2);
        if (loadedData != null)
        {
            Debug.Log("converting playerdata");
            PlayerData playerData = SaveManager.ReadFromOldPlayerData(loadedData);
            Core.ReInit(playerData);

        }
        counter += 1;
        yield return new WaitForSeconds(3);
        Debug.Log("reloading this scene");
        // Reloading build index 10 starts a fresh instance, whose Start continues the run at the
        // new counter.
        UnityEngine.SceneManagement.SceneManager.LoadScene(10);
        Destroy(gameObject);
    }


    /// <summary>
    /// The coroutine runs on Core's instance, so destroying the calling object doesn't stop the
    /// request.
    /// </summary>
    public static void ReadFromWeb(string url, string secretkey, string body, System.Action<string> callback, System.Action<string> errorCallback)
    {
        Singleton<Core>.Instance.StartCoroutine(PostToServer(url, secretkey, body, callback, errorCallback));
    }

    public static IEnumerator PostToServer(string url, string secretkey, string body, System.Action<string> callback, System.Action<string> errorCallback)
    {
        UnityEngine.Networking.UnityWebRequest request = new UnityEngine.Networking.UnityWebRequest();
        request.url = url;
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("X-SecretKey", secretkey);
        request.method = UnityEngine.Networking.UnityWebRequest.kHttpVerbPOST;
        byte[] uploadByte = System.Text.Encoding.UTF8.GetBytes(body);
        // An empty body sends the POST with no upload handler.
        if (uploadByte.Length > 0) request.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(uploadByte);

        request.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
        yield return request.Send();
        // Either callback may be null; the matching result is then dropped.
        if (!request.isError)
        {
            if (callback != null)
                callback(request.downloadHandler.text);
        }
        else
        {
            if (errorCallback != null)
                errorCallback(request.error);
        }
    }
}
