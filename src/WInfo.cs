/*
 * A general message dialog. It takes a title and message packed into one string, can show a
 * loading spinner, can be made closeable or not, and invokes closedAction when the window closes.
 * WMailDetail uses SetIsLoading, SetCloseable and SetMessage to turn the same dialog from a
 * waiting state into an error message.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Elvevan.UI.LoadingSpinner;

public class WInfo : MonoBehaviour
{
    public LoadingSpinnerController spinner;
    public GameObject goTitle;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtMessage;
    public Button btnClose;
	public Action closedAction;

    void InitWithData(string titleAndMessage)
    {
        // The text is split on '|'. "Body" gives no title and the message "Body". "Head|Body"
        // gives the title "Head" and the message "Body". "A|B|C" shows A and B, logs a warning and
        // drops C.
        string[] titleAndMessageArr = titleAndMessage.Split('|');
        if (titleAndMessageArr.Length == 1)
        {
            SetTitle(string.Empty);
            SetMessage(titleAndMessageArr[0]);
        }
        else
        {
            SetTitle(titleAndMessageArr[0]);
            SetMessage(titleAndMessageArr[1]);

            if (titleAndMessageArr.Length > 2)
            {
                Debug.LogWarning("Winfo:InitWithData() : more than two parts of data being sent into here, only displays first (as title) and second part (as message)");
            }
        }
    }


    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "close":
			case "ok":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }

    public void SetTitle(string title)
    {
        txtTitle.SetText(title);
        // The title object is hidden when the title is null or empty.
        goTitle.SetActive(!string.IsNullOrEmpty(title));
    }

    public void SetMessage(string desc)
    {
        txtMessage.SetText(desc);
    }

    public void SetIsLoading(bool state)
    {
        spinner.isLoading = state;
        spinner.gameObject.SetActive(state);
    }

    public void SetCloseable(bool state)
    {
        // One flag controls both closing with the back action and the visibility of the close
        // button.
        GetComponent<WindowController>().closableByPressingBack = state;
        btnClose.gameObject.SetActive(state);
    }

    public void OnWindowClosed()
    {
        if(closedAction != null)
            closedAction();
    }
}
