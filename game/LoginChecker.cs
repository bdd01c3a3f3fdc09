/*
 * Finds the player's login id and sets readyToLaunch once it is known. In the web player this runs
 * as a chain of ExternalCall requests, each naming the method that should receive the reply:
 * IsLoggedIn, then CheckAuthorization, then LaunchReady. Outside the web player a guest id goes
 * straight to ready, and any other id launches directly. Start records the static instance and
 * begins the check.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LoginChecker : MonoBehaviour
{
	public string tegId;

	public bool readyToLaunch;

	[NonSerialized]
	private static LoginChecker instance;

	public GameObject FirstLaunch;

	public float LoginInverval;

	public float LoginTimer;

	public bool hasHandledLogin;

	public LoginChecker()
	{
		tegId = "guest";
		LoginInverval = 5f;
		LoginTimer = LoginInverval;
	}

	public virtual void DoExternalCall(string responce_func, string request_name, string request_param)
	{
		// Calls the page's UnityRequest function with this object's name, the reply method, the
		// request name and its parameter.
		Application.ExternalCall("UnityRequest", new object[]
		{
			gameObject.name,
			responce_func,
			request_name,
			request_param
		});
	}

	public static LoginChecker getInstance()
	{
		return instance;
	}

	public virtual void DoLogin()
	{
		LoginTimer = LoginInverval;
		if (Application.isWebPlayer)
		{
			DoExternalCall("IsLoggedIn", "isLoggedIn", string.Empty);
		}
		else if (tegId == "guest")
		{
			// A guest outside the web player takes the not-logged-in path, which marks ready and
			// keeps the guest id.
			IsLoggedIn("Nope");
		}
		else
		{
			LaunchReady(tegId);
		}
	}

	public virtual void Start()
	{
		instance = this;
		DoLogin();
	}

	public virtual void Update()
	{
	}

	public virtual void IsLoggedIn(string responce)
	{
		// Any reply other than LOGGED marks ready with the current id.
		if (responce == "LOGGED")
		{
			DoExternalCall("CheckAuthorization", "checkAuthorization", string.Empty);
		}
		else
		{
			readyToLaunch = true;
		}
	}

	public virtual void CheckAuthorization(string responce)
	{
		// Any other reply does nothing, so readyToLaunch is not set on this path.
		if (responce == "AUTHORIZED")
		{
			// Asks the page to read the TEGid cookie and send its value to LaunchReady.
			DoExternalCall("LaunchReady", "readCookie", "TEGid");
		}
	}

	public virtual void HandleLogin(string response)
	{
		// Runs the login check at most once per instance; later calls are ignored.
		if (!hasHandledLogin)
		{
			hasHandledLogin = true;
			DoLogin();
			Debug.Log("HandleLogin");
		}
	}

	public virtual void LaunchReady(string _tegId)
	{
		tegId = _tegId;
		Persistenciator.USER_NAME = tegId;
		readyToLaunch = true;
	}

	public virtual void RegistrationReady(string _tegId)
	{
		tegId = _tegId;
		Persistenciator.USER_NAME = tegId;
		WebDebug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RegistrationReady(", tegId), ")"));
		// For a non-guest, hides the sign-up container, turns player control back on, unlocks
		// companions and saves the player.
		if (!Persistenciator.IsGuestPlayer())
		{
			guiRefresher.getGuiRefresher().signGameContainer.enabled = false;
			((PlayerController)PlayerController.getPlayer().GetComponent(typeof(PlayerController))).SetControllerOn(true);
			CompanionManager.lockCompanions(false);
			Persistenciator.getInstance().savePlayer();
		}
	}
}
