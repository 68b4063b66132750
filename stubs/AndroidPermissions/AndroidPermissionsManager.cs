// Stand-in for the Android runtime-permissions plug-in: every permission is granted.
using System;

public class AndroidPermissionCallback
{
    public event Action<string> OnPermissionGrantedAction;
    public event Action<string> OnPermissionDeniedAction;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        OnPermissionGrantedAction += onGrantedCallback;
        OnPermissionDeniedAction += onDeniedCallback;
    }

    public void onPermissionGranted(string permissionName)
    {
        if (OnPermissionGrantedAction != null) OnPermissionGrantedAction(permissionName);
    }

    public void onPermissionDenied(string permissionName)
    {
        if (OnPermissionDeniedAction != null) OnPermissionDeniedAction(permissionName);
    }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName) { return true; }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissionNames)
        {
            callback.onPermissionGranted(permission);
        }
    }
}
