/*
 * Drives one Facebook sign-in attempt. Initialize starts a timeout timer and runs FB.Init once per
 * component, logs in if needed, then checks that every entry in Permissions was granted before
 * reporting the outcome to FacebookInitialize.Singleton.OnLoggedIn. Control passes through the SDK
 * callbacks onInitComplete, onLogin and onCheckPermissions, and each of these steps is guarded by
 * FacebookInitialize.isInited so that work stops once it has a value. The shared initTimer is
 * restarted between steps; when it expires it shows an alert that ends the attempt as failed.
 * Failed attempts are counted through xDataPrefs, and reaching disableAfterInitFailed turns
 * Facebook off.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;

public class FacebookLogin : MonoBehaviour
{
    /// <summary>
    /// Permissions are joined with commas for FB.Login, and each one must appear as a key in the
    /// first entry of the /me/permissions data for the check to pass.
    /// </summary>
    List<string> Permissions = new List<string>() { "publish_actions" };

    public float timeout = 15;

    /// <summary>
    /// Number of consecutive failures at which IsEnabled is cleared; with 3, the third failure in a
    /// row disables Facebook and later Initialize calls go straight to FinishDisabled.
    /// </summary>
    public int disableAfterInitFailed = 3;

    void Start() {}

    /// <summary>
    /// Failure counter stored through xDataPrefs, so consecutive failures add up between attempts;
    /// a successful finish and a disabled finish both reset it to 0.
    /// </summary>
    int InitFailed
    {
        get { return xDataPrefs.Get<int>("Facebook", "InitFailed"); }
        set { xDataPrefs.Set("Facebook", "InitFailed", value); }
    }

    System.Nullable<bool> isInited
    {
        get { return FacebookInitialize.isInited; }
        set { FacebookInitialize.isInited = value; }
    }

    /// <summary>
    /// Write-only. A true or false result closes initTimer and updates the failure count, while
    /// null starts the timer.
    /// </summary>
    System.Nullable<bool> attemptResult
    {
        set
        {
            if (value.HasValue)
            {
                if (initTimer != null) initTimer.Close();

                if (value == true)
                    InitFailed = 0;
                else
                {
                    ++InitFailed;
                    if (InitFailed >= disableAfterInitFailed)
                    {
                        Debug.Log("Facebook init to much fail.");

                        FacebookInitialize.IsEnabled = false;
                    }
                }
            }
            else
                if (initTimer != null) initTimer.Start();
        }
    }

    public void Initialize()
    {
        if (FacebookInitialize.IsEnabled)
        {
            UIMessage.ShowProgressing();

            // The timer fires only if a step stalls; its alert handler ends the attempt through
            // Finish(false).
            initTimer = InitCoroutine.Timer(timeout, () =>
            {
                UIMessage.HideProgressing();

                UIMessage.ShowAlert("FacebookLoginTimeout", () => { Finish(false); }, false);
            }, ICTType.Idle, true);

            // Clearing isInited lets the callback guards accept this attempt. Setting
            // attemptResult to null starts initTimer, so it must come after the timer is created.
            isInited = null;
            attemptResult = null;

            Debug.Log("Facebook enabled.");

            // FB.Init runs once per component instance; repeat attempts go straight to
            // afterInitComplete.
            if (!inited)
            {
                Debug.Log("FB.Init");
                FB.Init(onInitComplete, onHideUnity);
            }
            else
                afterInitComplete();
        }
        else
        {
            Debug.Log("Facebook disabled.");

            FinishDisabled();
        }
    }

    bool inited = false;

    ICT initTimer;

    void onInitComplete()
    {
        Debug.Log("FB.Init completed");

        inited = true;
        
        afterInitComplete();
    }

    void onHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    /// <summary>
    /// The HasValue check drops a late init callback once the attempt already has a result.
    /// </summary>
    void afterInitComplete()
    {
        if (!isInited.HasValue)
        {
            initTimer.Restart();

            Login();
        }
    }

    //================

    void Login()
    {
        // Reset on every login so each attempt gets maxPermissionRetries re-prompts.
        permissionRetries = 0;

        if (FB.IsLoggedIn)
            onLoggedIn();
        else
            requestLogin();
    }

    void requestLogin()
    {
        Debug.Log("FB.Login");
        FB.Login(string.Join(",", Permissions.ToArray()), onLogin);
    }

    void onLogin(FBResult result)
    {
        Debug.Log("FB.Login completed");

        // A parse failure and a cancelled login both end the attempt as failed.
        if (result.TryParse())
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log(FB.UserId);

                if (!isInited.HasValue)
                {
                    initTimer.Restart();

                    onLoggedIn();
                }
            }
            else
            {
                Debug.Log("User cancelled login");
                
                Finish(false);
            }
        }
        else
            Finish(false);
    }

    //================

    void onLoggedIn()
    {
        Debug.Log("CheckPermissions...");

        FBExt.API("/me/permissions", HttpMethod.GET, onCheckPermissions, null);
    }

    int maxPermissionRetries = 1;
    int permissionRetries = 0;

    /// <summary>
    /// attemptResult is set before notifying, so the timer is closed and the counter updated first.
    /// </summary>
    void Finish(bool IsOK)
    {
        attemptResult = IsOK;

        FacebookInitialize.Singleton.OnLoggedIn(IsOK);
    }

    /// <summary>
    /// A disabled Facebook does not count as a failure, so the counter is reset.
    /// </summary>
    void FinishDisabled()
    {
        InitFailed = 0;

        FacebookInitialize.Singleton.OnLoggedIn(false);
    }

    void onCheckPermissions(FBResult result)
    {
        Debug.Log("CheckPermissions:");

        // Ignore the response once the attempt already has a result.
        if (isInited.HasValue) return;

        initTimer.Stop();

        bool IsOK = false;

        Dictionary<string, object> dict;

        if (result.TryParse(out dict))
        {
            // Only the first element of data is read; a granted permission shows up as a key
            // there.
            Dictionary<string, object> data = dict["data"].ToFBList()[0].ToFBDict();

            List<string> missingPermissions = new List<string>();

            foreach (string perm in Permissions)
                if (!data.ContainsKey(perm))
                    missingPermissions.Add(perm);

            if (missingPermissions.Count == 0)
                IsOK = true;
        }

        // Success finishes at once. Otherwise, with maxPermissionRetries at 1, the user gets one
        // re-login prompt, and a second failure shows the final alert, which clears permissible
        // and fails.
        if (IsOK)
        {
            FacebookInitialize.permissible = true;

            Finish(true);
        }
        else if (++permissionRetries <= maxPermissionRetries)
            UIMessage.ShowAlert("FB-Permissions", () =>
            {
                // Logging out forces a fresh login dialog so the permissions can be granted. The
                // timer restarts because it was stopped above.
                FB.Logout();

                initTimer.Start();

                requestLogin();
            }, false);
        else
        {
            Debug.Log("Permissions check failed.");

            UIMessage.HideProgressing();

            UIMessage.ShowAlert("FB-PermissionsFail", () =>
            {
                FacebookInitialize.permissible = false;

                Finish(false);
            }, false);
        }
    }
}
