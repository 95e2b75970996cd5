/*
 * Runs a consent dialog made of switchable pages with two toggles, analytics and adverts, which
 * both start on. Each toggle moves its switch knob, recolours the switch background and flips its
 * flag. Accepting with either flag off opens page 3; otherwise CloseGDPR passes the flags to
 * AppsFlyer and the ad controller, saves them, and hides the dialog.
 */
using UnityEngine;

public class GDPR : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake, so it holds the most recently awakened instance.
	/// </summary>
	public static GDPR gdprInstance;
	public GameObject[] pages;
	public SpriteRenderer[] consentSwitchBGs;
	public Transform[] consentSwitches;
	public Color[] consentSwitchBGColors;
	
	private bool analyticsConsent = true;
	private bool advertsConsent = true;
	

	// Use this for initialization
	void Awake ()
	{
		gdprInstance = this;
	}

	public void Start()
	{
	}

	/// <summary>
	/// Deactivates every active page so that OpenPage leaves only the requested page shown.
	/// </summary>
	void ClosePages()
	{
		for (int i = 0; i < pages.Length; i++)
		{
			if (pages[i].activeInHierarchy)
			{
				pages[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// An index outside pages throws after all pages have already been closed.
	/// </summary>
	public void OpenPage(int number)
	{
		ClosePages();
		pages[number].SetActive(true);
	}


    public void CloseGDPR()
    {
        if (analyticsConsent == false)
        {
            AppsFlyer.stopTracking(true);
        }
        else
        {
            AppsFlyer.stopTracking(false);
        }

        AdController.adControllerInstance.GDPRConsent(advertsConsent);
        // Stores 1 when either consent was refused and 0 only when both were given.
        if (advertsConsent == false || analyticsConsent == false)
        {
            CryptoPlayerPrefs.SetInt("GDPR", 1);
        } else
            CryptoPlayerPrefs.SetInt("GDPR", 0);
        MenuController.menuCInstance.CheckGDPRExclamation();
        CryptoPlayerPrefs.SetInt("DidShowGDPR", 1);

        gameObject.SetActive(false);
    }
    	
	public void ToggleAnalyticsConsent()
	{
		// Index 0 is the analytics switch: turning it off moves the knob to x -0.32 with colour 0,
		// and turning it on moves it to +0.32 with colour 1.
		if (analyticsConsent)
		{
			consentSwitches[0].transform.localPosition = new Vector3(-0.32f, 0, -0.01f);
			consentSwitchBGs[0].color = consentSwitchBGColors[0];
			
		}
		else
		{
			consentSwitches[0].transform.localPosition = new Vector3(0.32f, 0, -0.01f);
			consentSwitchBGs[0].color = consentSwitchBGColors[1];
			
		}
		analyticsConsent = !analyticsConsent;
	}
	
	
	/// <summary>
	/// Works like the analytics toggle, but on index 1 of each array.
	/// </summary>
	public void ToggleAdvertsConsent()
	{
		if (advertsConsent)
		{
			consentSwitches[1].transform.localPosition = new Vector3(-0.32f, 0, -0.01f);
			consentSwitchBGs[1].color = consentSwitchBGColors[0];
			
		}
		else
		{
			consentSwitches[1].transform.localPosition = new Vector3(0.32f, 0, -0.01f);
			consentSwitchBGs[1].color = consentSwitchBGColors[1];
			
		}
		advertsConsent = !advertsConsent;
	}
	
	/// <summary>
	/// Sets both flags on without updating the switches, because CloseGDPR hides the dialog right
	/// away.
	/// </summary>
	public void AwesomeButtonPressed()
	{
		advertsConsent = true;
		analyticsConsent = true;
		CloseGDPR();
	}

	public void AcceptBtnPressed()
	{
		if (advertsConsent == false || analyticsConsent == false)
			OpenPage(3);
		else
			CloseGDPR();
	}
	
	/// <summary>
	/// Opens a privacy page for indexes 0 to 4; any other number does nothing.
	/// </summary>
	public void ClickedPrivacyLink(int number)
	{
		switch (number)
		{
			case 0:
				Application.OpenURL("https://policies.google.com/privacy");
				break;
			case 1:
				Application.OpenURL("https://www.mopub.com/legal/privacy");
				break;
			case 2:
				Application.OpenURL("https://www.appsflyer.com/privacy-policy");
				break;
			case 3:
                Application.OpenURL("https://www.applovin.com/privacy");
                break;
			case 4:
                Application.OpenURL("https://www.mopub.com/legal/partners");
                break;
		}
	}
}
