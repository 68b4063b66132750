// Stand-in for PlayFab (PlayFab.ClientModels): the request, result and model classes the game reads and fills.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    /// <summary>
    /// Only four of PlayFab's login identity providers are listed here.
    /// </summary>
    public enum LoginIdentityProvider { Unknown, PlayFab, Custom, Facebook }

    public class LoginResult
    {
        public string PlayFabId;
    }

    /// <summary>
    /// PlayFab's UserDataRecord also carries a LastUpdated time, which this stub lacks.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
        public UserDataPermission? Permission;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
        public string PlayFabId;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult
    {
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;

        public override string ToString() { return Error + ": " + Message; }
    }

    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public object FunctionResult;
        public ScriptExecutionError Error;
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowDisplayName;
        public bool ShowLinkedAccounts;
    }

    public class GetPlayerProfileRequest
    {
        public string PlayFabId;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class LinkedPlatformAccountModel
    {
        public LoginIdentityProvider? Platform;
        public string PlatformUserId;
        public string Username;
    }

    public class PlayerProfileModel
    {
        public string DisplayName;
        public List<LinkedPlatformAccountModel> LinkedAccounts;
    }

    public class GetPlayerProfileResult
    {
        public PlayerProfileModel PlayerProfile;
    }

    public class RedeemCouponRequest
    {
        public string CouponCode;
    }

    public class ItemInstance
    {
        public string ItemId;
        public List<string> BundleContents;
        public int? UsesIncrementedBy;
    }

    public class RedeemCouponResult
    {
        public List<ItemInstance> GrantedItems;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class GetPlayFabIDsFromFacebookIDsRequest
    {
        public List<string> FacebookIDs;
    }

    public class FacebookPlayFabIdPair
    {
        public string PlayFabId;
    }

    public class GetPlayFabIDsFromFacebookIDsResult
    {
        public List<FacebookPlayFabIdPair> Data;
    }

    public class GetTimeRequest
    {
    }

    public class GetTimeResult
    {
        public DateTime Time;
    }
}
