// Stand-in for the Android runtime-permissions plug-in: every permission is granted.
using System;

public class AndroidPermissionCallback
{
    public event Action<string> OnPermissionGrantedAction;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        OnPermissionGrantedAction += onGrantedCallback;
    }

    public void onPermissionGranted(string permissionName)
    {
        if (OnPermissionGrantedAction != null) OnPermissionGrantedAction(permissionName);
    }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName) { return true; }

    /// <summary>
    /// Grants each permission at once, inside this call, with no system prompt. The denied callback
    /// passed to AndroidPermissionCallback is dropped, unlike the real plug-in, which can report
    /// refusal.
    /// </summary>
    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissionNames)
        {
            callback.onPermissionGranted(permission);
        }
    }
}
