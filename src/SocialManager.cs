/*
 * A singleton whose Twitter and Facebook button handlers each open one fixed web page through
 * Application.OpenURL.
 */
using UnityEngine;

public class SocialManager : SingletonScript<SocialManager>
{

    public string twitterKeyIOS;
    public string twitterSecretKeyIOS;
    public string twitterKeyAndroid;
    public string twitterSecretKeyAndroid;


    void Start()
    {

    }
	
    public void TwitterButtonPressed()
    {
        Application.OpenURL("http://www.twitter.com/examplestudio");
    
    }

    public void FacebookButtonPressed()
    {
        Application.OpenURL("http://www.facebook.com/examplegamepage");
    }

    public void BAGButtonPressed()
    {
        
    }
}
