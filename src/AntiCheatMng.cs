/*
 * Starts the anti-cheat detectors and logs each detection as an analytics event tagged with the
 * current game state. It then forwards a message to the matching public handler. Awake
 * instantiates the detector prefab under this object. Start begins speed-hack, injection and
 * obscured-type detection, and it subscribes QuitMessageBox to all five handlers. So by default
 * any forwarded detection shows an error dialog, and closing that dialog quits the application.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

public class AntiCheatMng : SingletonBase<AntiCheatMng>
{
	public delegate void CheatingDetectedHandler(string message);
	public CheatingDetectedHandler On_CheatingDetected;

	public delegate void dllInjectionDetectedHandler(string message);
	public dllInjectionDetectedHandler On_dllInjectionDetected;

	public delegate void SpeedHackDetectedHandler(string message);
	public SpeedHackDetectedHandler On_SpeedHackDetected;

	public delegate void WallHackDetectedHandler(string message);
	public WallHackDetectedHandler On_WallHackDetected;

	public delegate void PrefsAlterationDetectedHandler(string message);
	public PrefsAlterationDetectedHandler On_PrefsAlterationDetected;

	GameObject		detectors;

	void	Awake()
	{
		detectors = Instantiate( Resources.Load<GameObject>( "Anti-Cheat Toolkit Detectors" ) ) as GameObject;
		// Parenting ties the detectors to this singleton's object, so they are destroyed along
		// with it.
		if( detectors != null ) detectors.transform.parent = transform;
	}

	void Start() 
    {
		SpeedHackDetector.StartDetection( OnSpeedHackDetected );
		InjectionDetector.StartDetection( OnInjectionDetected );
		ObscuredCheatingDetector.StartDetection( OnObscuredTypeCheatingDetected );
		ObscuredCheatingDetector.Instance.autoDispose = true;
		ObscuredCheatingDetector.Instance.keepAlive = true;

		// These default subscriptions make every forwarded detection end the app. Other code can
		// add more handlers to the same delegates.
		On_CheatingDetected += QuitMessageBox;
		On_dllInjectionDetected += QuitMessageBox;
		On_SpeedHackDetected += QuitMessageBox;
		On_WallHackDetected += QuitMessageBox;
		On_PrefsAlterationDetected += QuitMessageBox;
	}

	void	OnObscuredTypeCheatingDetected()
	{
		GoogleAnalytics.Inst.LogEvent("해킹", "변수 변조", GameDataMng.game_state.ToString(), 1);

		// A delegate with no subscribers is null, and invoking it would throw, so each forwarder
		// checks it first.
		if( On_CheatingDetected != null )
		{ 
			On_CheatingDetected( "Cheating Detected" );
		}
	}

	void	OnInjectionDetected()
	{
		GoogleAnalytics.Inst.LogEvent("해킹", "DLL 변조", GameDataMng.game_state.ToString(), 1);

		if( On_dllInjectionDetected != null )
		{ 
			On_dllInjectionDetected( "DLL Injection Detected" );
		}
	}

	void	OnSpeedHackDetected()
	{
		GoogleAnalytics.Inst.LogEvent("해킹", "스피드 핵", GameDataMng.game_state.ToString(), 1);

		if( On_SpeedHackDetected != null )
		{
			On_SpeedHackDetected( "Speed Hack Detected" );
		}
	}
	
	void	OnWallHackDetected()
	{
		GoogleAnalytics.Inst.LogEvent("해킹", "벽 핵", GameDataMng.game_state.ToString(), 1);

		if( On_WallHackDetected != null )
		{
			On_WallHackDetected( "Wall Hack Detected" );
		}
	}
	
	void	OnAlterationDetected()
	{
		GoogleAnalytics.Inst.LogEvent("해킹", "저장값 변조", GameDataMng.game_state.ToString(), 1);

		if( On_PrefsAlterationDetected != null )
		{
			On_PrefsAlterationDetected( "Prefs Alteration Detected" );
		}
	}

	/// <summary>
	/// Waits a random 0.5 to 1 second, then shows a native error dialog with the detection message.
	/// The dialog's result callback quits the application.
	/// </summary>
	void	QuitMessageBox(string message)
	{
		StartCoroutine
		(
			CoroutineUtils.Chain
			(
				CoroutineUtils.WaitForSeconds( Random.Range( 0.5f, 1.0f ) ),
				CoroutineUtils.Do
				(
					() => SingletonBase<NativeManager>.Inst.showDialog( "Error", message, "Close", string.Empty, false, (string result) => Application.Quit() ) 
				)
			)
		);
	}

	void OnQuit()
	{
		Application.Quit();
	}
}
