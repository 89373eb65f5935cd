/*
 * Shows a five-star rating prompt. Each star button lights the stars up to itself and enables the
 * rate button. The rate button logs the chosen count, stores the submitted flag and, for four or
 * five stars, opens a store page built from the bundle identifier before hiding the panel. The
 * static flags are kept in persistent prefs through PlayerPrefsExtended.
 */
using UnityEngine;
using DorteTor;
using UnityEngine.UI;
using System.Collections.Generic;

public class AppRateMenu : MonoBehaviour
{
  public Button rateButton;
  public Button exitButton;
  public List<Image> starImages = new List<Image> ();
  public List<Button> starButtons = new List<Button> ();

  /// <summary>
  /// Chosen star count, 1 to 5; -1 means nothing is chosen yet, and then the rate button stays
  /// disabled.
  /// </summary>
  int selectedStar = -1;

  public static bool submitted
  {
    get
    {
      return PlayerPrefsExtended.GetBool ("AppRate.submitted", false);
    }
    set
    {
      PlayerPrefsExtended.SetBool ("AppRate.submitted", value);
    }
  }

  public static bool level6_shown
  {
    get
    {
      return PlayerPrefsExtended.GetBool ("AppRate.level6_shown", false);
    }
    set
    {
      PlayerPrefsExtended.SetBool ("AppRate.level6_shown", value);
    }
  }

  public static bool level20_shown
  {
    get
    {
      return PlayerPrefsExtended.GetBool ("AppRate.level20_shown", false);
    }
    set
    {
      PlayerPrefsExtended.SetBool ("AppRate.level20_shown", value);
    }
  }

	// Use this for initialization
	void Start ()
  {
    updateValues ();

    // Expects at least five entries in both starButtons and starImages; fewer throws an index
    // error here or on click.
    for (int i = 0; i < 5; i++)
    {
      // Copied per pass so each listener keeps its own index instead of the shared loop variable.
      int starIndex = i;
      // Example: clicking the third star (starIndex 2) whitens stars 0 to 2, blackens 3 and 4, and
      // sets selectedStar to 3.
      starButtons [i].onClick.AddListener (() => {
        for (int j = 0; j <= starIndex; j++)
          starImages [j].color = Color.white;
        for (int j = starIndex + 1; j < 5; j++)
          starImages [j].color = Color.black;
        rateButton.interactable = true;
        selectedStar = starIndex + 1;
      });
    }

    rateButton.onClick.AddListener (() => {
      submitted = true;

      GameSession.analytics.Log ("other", "AppRate.SelectedStar", ""+selectedStar, GameSession.currentLevel+1);
      // Ratings of 1 to 3 are only logged and the panel closes without opening the store.
      if (selectedStar >= 4)
        Application.OpenURL ("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
      
      gameObject.SetActive (false);
    });

    exitButton.onClick.AddListener (() => {
      gameObject.SetActive (false);
    });
	}

  public delegate void VoidFunction();

  public void updateValues()
  {
    // Clears any earlier pick so a reopened panel starts with no star lit and rate disabled.
    selectedStar = -1;
    rateButton.interactable = false;
    for (int j = 0; j < 5; j++)
      starImages [j].color = Color.black;
  }
}
