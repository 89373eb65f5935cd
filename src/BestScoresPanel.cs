/*
 * Loads and shows a level's leaderboard, switching four UI groups (loading, success, login
 * failure, network failure) through setState. loadNow requests scores after a real-time delay and
 * forces a failure state if still loading after the timeout. loadWithQueue only records the level;
 * updateQueue, run each frame from Update, starts one request at a time and times it out. Both
 * paths drop replies for a level other than currentLevel. The login button shows loading, starts a
 * login, reloads when the login call answers, and also reloads after five seconds if it has not
 * answered by then.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;

#pragma warning disable

public class BestScoresPanel : MonoBehaviour {

	public Text 		     bestScoresValueText;
	public Text 		     bestScoresNameText;
	public Text          playerRankText;

  public GameObject    loadingObjects;
  public GameObject    successObjects;
  public GameObject    failLoginObjects;
  public GameObject    failNetworkObjects;
  public Button        loginPlayGamesButton;

	/// <summary>
	/// Level whose scores are wanted; replies for any other level are ignored.
	/// </summary>
	private int 		     currentLevel;

	static readonly float LOAD_BEST_SCORE_TIMEOUT = 4f;

	/// <summary>
	/// -1 means no request in flight (current) or none waiting (next); loadBestScoreStart is 0
	/// while no request is being timed.
	/// </summary>
	private int currentLoadBestScore = -1;
	private int nextLoadBestScore = -1;
	private float loadBestScoreStart = 0;
	public enum State{ SUCCCESS, FAIL_NETWORK, FAIL_LOGIN, LOADING }

	private State currentState = State.LOADING;

	void Start () {
    loginPlayGamesButton.onClick.AddListener (() => {
      // just visual, must close it on login end or timeout
      setState (State.LOADING);
      // Tells the five-second fallback whether the login callback has already run.
      loginButtonRunning = true;
      GameSession.googlePlayUtility.Login (() => {
        loginButtonRunning = false;
        loadNow (currentLevel, 0);
      });

      InvokeRealTime.invoke (() => {
        if (loginButtonRunning) {
          loginButtonRunning = false;
          loadNow (currentLevel, 0);
        }
      }, 5);
    });
	}
  bool loginButtonRunning = false;

	void Update () {
		updateQueue ();
	}

	public void loadWithQueue ( int level )
  {
    // Only records the request; the load starts from updateQueue on a later frame. A newer call
    // before then replaces the waiting level, so rapid switching sends one request for the last
    // level.
    setState (State.LOADING);
    this.currentLevel = level;
		this.nextLoadBestScore = this.currentLevel;
	}

	public void loadNow ( int level , float waitTime){

    setState (State.LOADING);
    this.currentLevel = level;

    // level is captured by the callback so the reply can be compared with the level in view when
    // it arrives.
    InvokeRealTime.invoke (() => {
      GameSession.googlePlayUtility.LoadScores (
        LevelInfo.l [level].leaderboardId,
        ( scores, error) => {
          // An answer for a level the player has since left is ignored.
          if (level != this.currentLevel)
            return;
          if (!error){
            updateBestScores (scores);
            setState (State.SUCCCESS);
          }
          else{
            if (!GameSession.googlePlayUtility.isLoggedIn)
              setState (State.FAIL_LOGIN);
            else
              setState (State.FAIL_NETWORK);
          }

      });
    }, waitTime);

    // If still loading at waitTime plus 4 seconds, a failure is shown based on login status; with
    // waitTime 0 the deadline is 4 seconds.
    InvokeRealTime.invoke (() => {
      if (currentState == State.LOADING){
        if (!GameSession.googlePlayUtility.isLoggedIn)
          setState (State.FAIL_LOGIN);
        else
          setState (State.FAIL_NETWORK);             
      }
    }, waitTime + LOAD_BEST_SCORE_TIMEOUT);
	}




	private void updateQueue(){

		// Example: a request started at 10.0 s is given up on the first frame after 14.0 s; the
		// failure shows only if the level is unchanged, and the slot is freed either way so a
		// waiting request can start.
		if ( loadBestScoreStart > 0 && Time.realtimeSinceStartup - loadBestScoreStart > LOAD_BEST_SCORE_TIMEOUT) {
      LogManager.Log ("[LevelStartMenu] load best score timeout");
      if (currentLoadBestScore == this.currentLevel)
        setState (State.FAIL_NETWORK);
			currentLoadBestScore = -1;
			loadBestScoreStart = 0;
		}


		// A waiting request starts only when none is in flight.
		if ( currentLoadBestScore == -1 && nextLoadBestScore != -1 ) {
			currentLoadBestScore = nextLoadBestScore;
			loadBestScoreStart = Time.realtimeSinceStartup;
			nextLoadBestScore = -1;

			// Copy for the callback, since currentLevel may change before the reply.
			int levelIndex = this.currentLevel;
      GameSession.googlePlayUtility.LoadScores (LevelInfo.l [this.currentLevel].leaderboardId,
				( scores, error) => {
					// A stale reply returns before clearing currentLoadBestScore, so its slot is
					// freed only by the timeout above.
					if (levelIndex != this.currentLevel)
						return;

					currentLoadBestScore = -1;
					loadBestScoreStart = 0;

					if (!error){
						updateBestScores (scores);
            setState (State.SUCCCESS);
					}
					else{
            if (!GameSession.googlePlayUtility.isLoggedIn)
              setState (State.FAIL_LOGIN);
            else
              setState (State.FAIL_NETWORK);
					}
				});
		}

	}

	/// <summary>
	/// Exactly one of the four groups is active afterwards.
	/// </summary>
	private void setState( State state){

    currentState = state;

    successObjects.SetActive (state == State.SUCCCESS);
    loadingObjects.SetActive (state == State.LOADING);    
    failLoginObjects.SetActive (state == State.FAIL_LOGIN);
    failNetworkObjects.SetActive (state == State.FAIL_NETWORK);
	}

  void updateBestScores(Scores scores){
    
    string valuesText = "";
    string namesText = "";
    foreach( UserScore score in scores.list){
      // Values are divided by 1000 and shown with two decimals: 12340 becomes "12.34".
      valuesText += score.rank + ") " + string.Format("{0:0.00}",score.value / 1000f) + "\n";
      namesText +=  score.username + "\n"; 
    }
    bestScoresNameText.text = namesText;
    bestScoresValueText.text = valuesText;

    // The rank line is blank when there is no player entry or its rank is not positive.
    if (scores.player != null && scores.player.rank > 0) {

      playerRankText.text = L.t("BestScores","RANK") + " : " + scores.player.rank;
    } 
    else {
      playerRankText.text = "";
    }
  }
}
