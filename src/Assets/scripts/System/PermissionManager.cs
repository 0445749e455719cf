/*
 * Singleton bridge to the Android PermissionPlugin. Callers set OnCheckPermissions and
 * OnRequestPermissions, then call CheckPermissions or RequestPermissions, and the answer arrives
 * later through those actions. The two private result methods take a string and report true only
 * when it equals PERMISSION_GRANTED exactly. In the Windows editor the plugin is skipped: a check
 * reports false at once, and a request reports true after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PermissionManager : MonoBehaviour {

    private const string PERMISSION_GRANTED = "PERMISSION_GRANTED";

    public static PermissionManager Instance;

    public DCAction<bool> OnCheckPermissions;
    public DCAction<bool> OnRequestPermissions;

    void Awake ()
    {
        // A second manager destroys its own object, so Instance stays the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        // Passes this object's name to the plugin, so the plugin can address its results to this
        // object.
        PermissionPlugin.InitActivity(this.gameObject.name);

    }

    public void SendTestMessage (string msg)
    {
        PermissionPlugin.TestMethod(msg);
    }
    
    public void CheckPermissions(PermissionPlugin.AndroidPermission[] permission)
    {
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnCheckPermissions.doAction(false);
            return;
        }

        PermissionPlugin.CheckPermissions(permission);
    }

    public void RequestPermissions(PermissionPlugin.AndroidPermission[] permission)
    {
        StartCoroutine(RequestPermission(permission));
    }

    private IEnumerator RequestPermission(PermissionPlugin.AndroidPermission[] permission)
    {
        yield return null; //Java Plugin 등록까지 대기 시간

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnRequestPermissions.doAction(true);
        }
        else
        {
            PermissionPlugin.RequestPermissions(permission);
        }
    }

    private void TestM(string msg)
    {
        Debug.Log(msg + "_by Unity");
    }

    private void CheckSelfPermissionsResult(string msg)
    {
        Debug.Log("CheckSelfPermissionResult : " + msg);

        bool permissionGranted = msg == PERMISSION_GRANTED;

        OnCheckPermissions.doAction(permissionGranted);
    }

    private void RequestPermissionsResult(string msg)
    {
        Debug.Log("RequestPermissionsResult : " + msg);

        bool permissionGranted = msg == PERMISSION_GRANTED;

        OnRequestPermissions.doAction(permissionGranted);
    }


}
