// Stand-in for the native plug-ins (InstallCheckPlugin, NativeAlertObject): the stand-in device has
// no other app installed and shows no alert; each call is logged.
using UnityEngine;

public class InstallCheckPlugin : MonoBehaviour
{
	public bool isInstalled(string packageName)
	{
		Debug.Log("InstallCheckPlugin.isInstalled(" + packageName + ") = false");
		return false;
	}
}

public static class NativeAlertObject
{
	public static void ShowAlert(string message) { Debug.Log("NativeAlertObject.ShowAlert(" + message + ")"); }
}
