/*
 * On start, activates Google Play Games as the Social platform and authenticates the local user if
 * not yet authenticated and no earlier failure is recorded. On success it sends a "login" custom
 * event with the user name as player_id. On failure it sets the shared failure flag, so later
 * attempts are skipped.
 */
using UnityEngine;
using System.Collections.Generic;


public class SuperSimpleSocialScript : MonoBehaviour
{

	// Use this for initialization
	void Start () {
        // Activation comes before Authenticate, so Social calls go to Play Games.
        GooglePlayGames.PlayGamesPlatform.Activate();
        if (SocialManager.failedAuthentication==false && !Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(SocialSuccess);
        }
	}

    void SocialSuccess(bool success)
    {
        if(success)
        {
            Dictionary<string, string> playerLogin = new Dictionary<string, string>();
            playerLogin.Add("player_id", Social.localUser.userName);
            CustomUpsightManager.CustomEvent("login", playerLogin);
            Debug.Log("Social Authentication Successful!");
        }
        else
        {
            Debug.LogWarning("Social Authentication Failed!");
            SocialManager.failedAuthentication = true;
        }
    }
}
