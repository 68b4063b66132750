// Stand-in for PlayFab (PlayFabClientAPI, PlayFabError): the game server, kept in the process; answers through the callbacks on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Unknown,
        CouponCodeNotFound,
        LimitExceeded
    }

    public class PlayFabError
    {
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return "/" + HttpStatus + " " + Error + ": " + ErrorMessage;
        }

        public override string ToString() { return GenerateErrorReport(); }
    }

    /// <summary>
    /// Each call is answered on the next frame, in call order. User data, display names and
    /// statistics are kept per player for the life of the process. No session is opened here
    /// (the game makes no login call), so IsClientLoggedIn is false.
    /// </summary>
    public static class PlayFabClientAPI
    {
        const string OwnId = "local-player";

        static readonly Dictionary<string, Dictionary<string, UserDataRecord>> userData = new Dictionary<string, Dictionary<string, UserDataRecord>>();
        static readonly Dictionary<string, string> displayNames = new Dictionary<string, string>();
        static readonly Dictionary<string, int> statistics = new Dictionary<string, int>();


        /// <summary>
        /// Every call here is answered without a session, even though IsClientLoggedIn is false,
        /// while the PlayFab SDK refuses client calls until a login has finished.
        /// </summary>
        static void Later(Action answer) => Engine.Later(answer);

        static void Answer<T>(Action<T> resultCallback, Func<T> result)
        {
            Later(() => { T r = result(); if (resultCallback != null) resultCallback(r); });
        }

        static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, int httpCode, string message)
        {
            Later(() =>
            {
                if (errorCallback != null)
                {
                    errorCallback(new PlayFabError { HttpStatus = httpCode == 404 ? "NotFound" : "BadRequest", Error = code, ErrorMessage = message });
                }
            });
        }

        static Dictionary<string, UserDataRecord> DataOf(string playFabId)
        {
            Dictionary<string, UserDataRecord> data;
            if (!userData.TryGetValue(playFabId, out data))
            {
                data = new Dictionary<string, UserDataRecord>();
                userData[playFabId] = data;
            }
            return data;
        }

        public static bool IsClientLoggedIn()
        {
            return false;
        }

        /// <summary>The player's own data, or another player's public data when PlayFabId names someone else.</summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string id = string.IsNullOrEmpty(request.PlayFabId) ? OwnId : request.PlayFabId;
            List<string> keys = request.Keys == null ? null : new List<string>(request.Keys);
            Answer(resultCallback, () =>
            {
                var result = new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>() };
                foreach (var pair in DataOf(id))
                {
                    if (keys != null && !keys.Contains(pair.Key)) continue;
                    if (id != OwnId && pair.Value.Permission != UserDataPermission.Public) continue;
                    result.Data[pair.Key] = new UserDataRecord { Value = pair.Value.Value, Permission = pair.Value.Permission };
                }
                return result;
            });
        }

        /// <summary>Sets the keys given (a null value removes its key) with the request's permission, private by default.</summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var values = request.Data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(request.Data);
            UserDataPermission permission = request.Permission ?? UserDataPermission.Private;
            Answer(resultCallback, () =>
            {
                var data = DataOf(OwnId);
                foreach (var pair in values)
                {
                    if (pair.Value == null) data.Remove(pair.Key);
                    else data[pair.Key] = new UserDataRecord { Value = pair.Value, Permission = permission };
                }
                return new UpdateUserDataResult();
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Any name is accepted here, null or of any length, unlike PlayFab, which requires a
            // display name of 3 to 25 characters.
            string name = request.DisplayName;
            Answer(resultCallback, () =>
            {
                displayNames[OwnId] = name;
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            });
        }

        /// <summary>The profile with its display name; no accounts are linked here.</summary>
        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string id = string.IsNullOrEmpty(request.PlayFabId) ? OwnId : request.PlayFabId;
            // ProfileConstraints is ignored here: the display name is always filled when one is
            // stored and linked accounts are always empty, whereas PlayFab returns only the fields
            // the constraints allow.
            Answer(resultCallback, () =>
            {
                string name;
                displayNames.TryGetValue(id, out name);
                return new GetPlayerProfileResult
                {
                    PlayerProfile = new PlayerProfileModel { DisplayName = name, LinkedAccounts = new List<LinkedPlatformAccountModel>() }
                };
            });
        }

        /// <summary>The game server's own functions are not here: every call answers with a script error.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            string functionName = request.FunctionName;
            Answer(resultCallback, () => new ExecuteCloudScriptResult
            {
                FunctionName = functionName,
                Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "The function '" + functionName + "' is not available." }
            });
        }

        /// <summary>No coupons exist here.</summary>
        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Fail(errorCallback, PlayFabErrorCode.CouponCodeNotFound, 404, "Coupon code not found: " + request.CouponCode);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var updates = request.Statistics == null ? new List<StatisticUpdate>() : request.Statistics.ToList();
            Answer(resultCallback, () =>
            {
                // Each value replaces the stored one, kept by statistic name alone, while PlayFab
                // applies the statistic's configured aggregation, such as Sum or Max.
                foreach (var update in updates) statistics[update.StatisticName] = update.Value;
                return new UpdatePlayerStatisticsResult();
            });
        }

        /// <summary>Each Facebook id stands for a player whose id is made from it.</summary>
        public static void GetPlayFabIDsFromFacebookIDs(GetPlayFabIDsFromFacebookIDsRequest request, Action<GetPlayFabIDsFromFacebookIDsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var fbIds = request.FacebookIDs == null ? new List<string>() : request.FacebookIDs.ToList();
            Answer(resultCallback, () => new GetPlayFabIDsFromFacebookIDsResult
            {
                Data = fbIds.Select(fbId => new FacebookPlayFabIdPair { PlayFabId = "FB" + fbId }).ToList()
            });
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // The time comes from this machine's clock, not from PlayFab's servers.
            Answer(resultCallback, () => new GetTimeResult { Time = DateTime.UtcNow });
        }
    }
}
