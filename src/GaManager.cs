/*
 * Forwards analytics events to the GoogleAnalyticsV4 component on this GameObject, fetched anew on
 * each use. Start opens a session and logs a UnityException instead of propagating it. The
 * two-argument Log sends no label and a value of 0.
 */
using UnityEngine;

public class GaManager : MonoBehaviour
{
	GoogleAnalyticsV4 ga { get { return GetComponent <GoogleAnalyticsV4> (); } }

	void Start()
    {
        DorteTor.Timer.start("GaManager.Start()");
        try {
            ga.StartSession ();
        } catch (UnityEngine.UnityException e) {
            LogManager.Log(e);
        }
        DorteTor.Timer.stop("GaManager.Start()", true, false);
    }

	// category = 구글에 표현되는 Top 메뉴의 행동
	// action = 좌측 상단에 표시되어지는 문자열
	// value = 숫자
	public void Log(string _category, string _action)
	{
        ga.LogEvent(_category, _action, null, 0);
    }

	public void Log(string _category, string _action, string _label, long value)
	{
        ga.LogEvent(_category, _action, _label, value);
    }

    public void Test()
    {
        GameSession.analytics.Log("TestCategory", "TestEvent");
    }
}
