// Stand-in for the ASC SDK (publisher's payment, sign-in, share, rating and gift codes): answers on the next frame; never pays unless a test asks; a rating may be asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum CallBackStatus
{
    PAY_SUCCESS,
    PAY_FAILED
}

/// <summary>The kind of reward a gift code carries (the SDK's gift callback type).</summary>
public enum GiftBagType
{
    Golds,
    Diamonds,
    Other
}

public class ASCLoginResult
{
    public bool isSuc;
    public bool isSwitchAccount;
}

public class ASCPayParams
{
    public string productId;
    public int price;
    public string productName;
    public string productDesc;
}

public class ASCExtraGameData
{
    public int dataType;
    public string roleID;
    public string roleName;
    public string roleLevel;
    public int serverID;
    public string serverName;
    public int moneyNum;
    public string roleCreateTime;
    public string roleLevelUpTime;
}

public class ShareParams
{
    public string title;
    public string sourceName;
    public string imgUrl;
    public string comment;
    public bool dialogMode;
}

public class ASCSDKInterface
{
    public delegate void PayHandler(CallBackStatus status, int productId);
    public delegate void LoginSucHandler(ASCLoginResult result);
    public delegate void LogoutHandler();
    public delegate void GetGiftInfo(int propNumber, string msg, GiftBagType type);

    public PayHandler OnPayCallBack;
    public LoginSucHandler OnLoginSuc;
    public LogoutHandler OnLogout;
    public GetGiftInfo OnGetGiftInfo;

    /// <summary>The status the next Pay answers with; it goes back to PAY_FAILED after each answer. Only tests set it.</summary>
    public static CallBackStatus NextPayResult = CallBackStatus.PAY_FAILED;

    static ASCSDKInterface instance;

    static ASCSDKInterface()
    {
        Engine.Resetting += () => { instance = null; NextPayResult = CallBackStatus.PAY_FAILED; };
    }

    public static ASCSDKInterface Instance
    {
        get
        {
            if (instance == null) instance = new ASCSDKInterface();
            return instance;
        }
    }


    static void Later(Action answer) => Engine.Later(answer);

    public void Init() { }

    public void Login()
    {
        Later(() => { if (OnLoginSuc != null) OnLoginSuc(new ASCLoginResult { isSuc = true, isSwitchAccount = false }); });
    }

    public void Logout()
    {
        Later(() => { if (OnLogout != null) OnLogout(); });
    }

    public void Pay(ASCPayParams payParams)
    {
        CallBackStatus status = NextPayResult;
        NextPayResult = CallBackStatus.PAY_FAILED;
        int productId;
        if (!int.TryParse(payParams.productId, out productId)) productId = -1;
        Later(() => { if (OnPayCallBack != null) OnPayCallBack(status, productId); });
    }

    /// <summary>No gift code is valid here: the answer carries message "0".</summary>
    public void ExchangeGift(string code)
    {
        Later(() => { if (OnGetGiftInfo != null) OnGetGiftInfo(0, "0", GiftBagType.Other); });
    }

    /// <summary>A rate prompt is no payment: the SDK allows it.</summary>
    public bool GetRateFlag() { return true; }

    public void SDKExit() { Application.Quit(); }

    public void Share(ShareParams shareParams) { }
    public void SubmitGameData(ASCExtraGameData data) { }
    public void UploadUserInfo(string a, string b, string c) { }
    public void StartLevel(string level) { }
    public void FinishLevel(string level) { }
    public void Evaluation() { }
    public void NativeLog(string msg) { }
}
