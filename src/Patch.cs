/*
 * Drives the startup screen. PatchManager reports patch states through a callback that updates the
 * progress labels and bars, shows error or upgrade dialogs, and starts an optional story slideshow
 * on a full download. When patching completes, OnCompleted opens the table database, registers
 * cache ignore lists and fires asynchronous preloads, whose callbacks are counted in
 * load_async_complete against load_async_request. OnPreparationCompleted then runs garbage
 * collection, waits for the story if one was started, and goes on to the popup banner or straight
 * to login. m_PatchCompleted gates the Escape quit dialog and tells PlayStory when it may restore
 * the default layouts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

[RequireComponent(typeof(PatchManager))]
public class Patch : MonoBehaviour
{
	/// <summary>
	/// Picked by market type in Start; supplies the patch url given to PatchManager and the appUrl
	/// opened by OnUpdate.
	/// </summary>
	private Service m_Service;
	/// <summary>
	/// Set in OnCompleted. Before that, Escape offers a quit dialog; PlayStory waits for it before
	/// restoring the default layouts.
	/// </summary>
	private bool m_PatchCompleted;
	private PatchManager m_PatchManager;

	public UILabel[]     m_LabelVersion;
	public UILabel[]     m_LableState;
	public UISprite[]	 m_Progress;
	public GameObject 	 m_TitleObject;

	public GameObject[]    m_DefaultLayouts;

	public GameObject[]    m_HistoryLayouts;
	public HistoryScreen[] m_HistoryScreen;
	public GameObject	   m_HistorySkipActive;
	public GameObject	   m_HistorySkipDiactive;
	/// <summary>
	/// Set as soon as PlayStory starts. It moves the title BGM from OnCompleted to after the story
	/// and makes OnPreparationCompleted wait for the story.
	/// </summary>
	bool m_IsActiveHistory;
	bool m_IsHistoryCompleted;
	/// <summary>
	/// Set by OnHistorySkip, or by PlayStory itself when its screen loop ends.
	/// </summary>
	bool m_IsHistorySkip;
	
	/// <summary>
	/// Expected callback count: the preload list plus the two localization sources. Both counters
	/// are compared for exact equality in CheckAsyncComplete.
	/// </summary>
	int load_async_request;
	int load_async_complete;
		
	private void Start()
	{
		SingletonBase<SoundMng>.Inst.FindListener();

		m_Service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());

		m_PatchCompleted = false;
		m_PatchManager = GetComponent<PatchManager>();		
		// Each state passes through this one callback. Errors are turned into dialogs whose
		// buttons either retry through Starting or quit.
		m_PatchManager.Setup(m_Service.url, (state, errorCode, progress, totalProgress) =>
		{
			if (state == PatchManager.State.Initialize)
			{
				// Early states pass isBigValue false so the bar can drop back to zero whatever its
				// current fill is.
				SetProgress(0.0f, ScriptLocalization.Get("PleaseWating"), false);
			}
			else if (state == PatchManager.State.Checkup)
			{
				SetProgress(0.0f, ScriptLocalization.Get("CheckingData"), false);
			}
			else if (state == PatchManager.State.StartDownload)
			{
				Handheld.ClearShaderCache ();
			}
			else if (state == PatchManager.State.FullDownload)
			{
				Handheld.ClearShaderCache ();

				// PlayStory sets m_IsActiveHistory at once, so a repeated FullDownload report does
				// not start a second story.
				if (!m_IsActiveHistory)
					StartCoroutine (PlayStory ());
			}
			else if (state == PatchManager.State.Download)
			{
				SetProgress(totalProgress, StringMng.Format(ScriptLocalization.Get("Downloading"), totalProgress * 100.0f), false);
			}
			else if (state == PatchManager.State.Extract)
			{
				SetProgress(totalProgress, StringMng.Format(ScriptLocalization.Get("CreateingData"), totalProgress * 100.0f), false);
			}
			else if (state == PatchManager.State.Failed)
			{
				// Request and network errors (-1, -2) and data mismatch (-4) offer a retry. Every
				// other code gets a disk error dialog with only a Quit button.
				if (errorCode == -1 || errorCode == -2)	//Request or Error
				{
					SingletonBase<NativeManager>.Inst.showDialog(ScriptLocalization.Get("Error"), ScriptLocalization.Get("NetwrokError"), ScriptLocalization.Get("Ok"), ScriptLocalization.Get("Quit"), true,
						result =>
						{
							// A result of 0 is the first button (Ok), which restarts patching; any
							// other value quits.
							if (int.Parse (result) == 0)
							{
								m_PatchManager.Starting();
							}
							else
							{
								Application.Quit();
							}
						}); 
				}
				else if (errorCode == -4)	//DataMismatch
				{
					SingletonBase<NativeManager>.Inst.showDialog(ScriptLocalization.Get("Error"), ScriptLocalization.Get("DataMismatchError"), ScriptLocalization.Get("Ok"), ScriptLocalization.Get("Quit"), true,
						result =>
						{
							if (int.Parse (result) == 0)
							{
								m_PatchManager.Starting();
							}
							else
							{
								Application.Quit();
							}
						}); 
				}
				else	//Disk error
					SingletonBase<NativeManager>.Inst.showDialog(ScriptLocalization.Get("Error"), ScriptLocalization.Get("DiskError"), ScriptLocalization.Get("Quit"), null, false,
						result =>
						{
							Application.Quit();
						}); 
			}
			else if(state == PatchManager.State.Completed)
			{
				OnCompleted();
			}
			else if (state == PatchManager.State.Upgrade)
			{
				SingletonBase<NativeManager>.Inst.showDialog(ScriptLocalization.Get ("Notifications"), ScriptLocalization.Get ("AppUpdate"), ScriptLocalization.Get ("Update"), null, false,
					result =>
					{
						OnUpdate ();
					});
			}
		}, (version) =>
		{
			foreach(UILabel label in m_LabelVersion)
			{
				if(label)
					label.text = version;
			}
		}, true);
		
		// Called only after Setup has registered the callbacks. The retry dialogs call it again
		// after a failure.
		m_PatchManager.Starting();
	}

	void OnEnable()
	{
		SingletonBase<GoogleAnalytics>.Inst.LogScreen("데이터다운로드", "Patch");	
	}

	private void Update()
	{
		TableManager.Inst.Update();
		if (!m_PatchCompleted && Input.GetKeyDown(KeyCode.Escape))
		{
			SingletonBase<NativeManager>.Inst.showDialog(ScriptLocalization.Get("Title"), ScriptLocalization.Get("QuitTheGame"), ScriptLocalization.Get("Quit"), ScriptLocalization.Get("Cancel"), true,
				result =>
				{
					// In this dialog the first button is Quit, so 0 quits and Cancel just closes
					// it.
					if (int.Parse (result) == 0)
					{
						Application.Quit();
					}
				});
		}
	}
	
	void OnCompleted()
	{
		SetProgress(0.0f, ScriptLocalization.Get("GameDataPreparation"), false);
		m_PatchCompleted = true;

		// With a story running, the BGM is held back and played in OnPreparationCompleted once the
		// story ends.
		if(SingletonBase<OptionMng>.Inst.Bgm != OptionMng.eBGModeType.NONE && !m_IsActiveHistory)
			SingletonBase<SoundMng>.Inst.PlayBGM("Sound/BGM/JalberixBGM_026", true);

		string table_path = SingletonBase<ResourceManager>.Inst.GetAssetPath ("Table.db");
		TableManager.Inst.SetupPreLoadTables();
		// Table loading fills only the first tenth of the bar. For example, progress 0.5 shows
		// 0.05; asset preloading then covers 0.1 to 1.0.
		TableManager.Inst.ThreadOpen(this, table_path, (progress) =>
	    {
			SetProgress(progress * 0.1f, ScriptLocalization.Get("GameDataPreparation"));
	    }, () =>
	    {
			// InAssets are cache ignore files and are preloaded. NotInAssets only adds ignore
			// files. RefInAssets are ignore assets and are preloaded. NotRefInAssets only adds
			// ignore assets.
			string[] InAssets = 
			{
				"font/notosans.otf",
				"font/britanicbold.prefab",
				"ui/img/ui_img.prefab",
				"ui/img/ui_img_03.prefab",
				"ui/img/icon/ui_icon.prefab",
				"ui/img/icon/ui_icon_circle.prefab",
				"ui/img/icon/ui_icon_2.prefab",
				"ui/img/icon/ui_icon_2_circle.prefab",
				"ui/img/icon/icon_skill01.prefab",
				"ui/img/icon/icon_skill01_circle.prefab",
				"ui/img/equip_icon/ui_equip_assassin.prefab",
				"ui/img/equip_icon/ui_equip_magician.prefab",
				"ui/img/equip_icon/ui_equip_warrior.prefab",
				"ui/img/face_icon/face_icon_01.prefab",
				"ui/img/face_icon/face_icon_01_circle.prefab",
				"ui/img/face_icon/face_icon_02.prefab",
				"ui/img/face_icon/face_icon_02_circle.prefab",
			};

			string[] NotInAssets = 
			{
			};

			string[] RefInAssets =
			{
				"sound/bgm/bgm_boss01.ogg",
				"sound/bgm/bgm_stage01.ogg",
				"sound/interface/button_ingame.ogg",
				"sound/interface/effui_1.ogg",
				"sound/interface/button.ogg",
				"ui/prefab/game/uibosscutscene.prefab",
				"ui/prefab/game/uidamagetext.prefab",
				"ui/prefab/game/uidamagenumber.prefab",
				"ui/prefab/game/uistagestart.prefab",
				"ui/prefab/game/uistageclear.prefab",
				"ui/prefab/game/uistagewarning.prefab",
				"ui/prefab/root/ui root.prefab",
				"ui/prefab/lobby/uilobby.prefab",
				"ui/prefab/lobby/uilobbytop.prefab",
				"ui/prefab/lobby/uilobbycharacter.prefab",
				"ui/prefab/lobby/inventory/uiinventoryinfo.prefab",
				"ui/prefab/game/uiadventureresult.prefab",
				"ui/prefab/game/uiadventureotherreward.prefab",
				"ui/prefab/game/uicontrolstop.prefab",
				"ui/prefab/game/uicharacterchange.prefab",
				"ui/prefab/game/uigameroot.prefab",
				"ui/prefab/game/uiitemselect.prefab",
				"ui/prefab/game/uinavigation.prefab",
				"ui/prefab/game/uiresultitem.prefab",
				"ui/prefab/game/uistageitem.prefab",
				"ui/prefab/uiusername.prefab",
				"ui/prefab/uihp.prefab",
				"ui/prefab/chat/uichatmessage.prefab",
				"ui/prefab/chat/uichatnotificationmessage.prefab",
			};

			string[] NotRefInAssets = 
			{
				"entity/shadow/mo_pr_pr_shadow_bar.prefab",
				"entity/pc_wa_ma/action/pc_wa_ma.overridecontroller",
				"entity/pc_ma_fe/action/pc_ma_fe.overridecontroller",
				"entity/pc_as_ma/action/pc_as_ma.overridecontroller",
				"entity/pc_as_ma/action/pc_tr_fe.overridecontroller",
			};

			List<string> IgnoreFiles = new List<string>();

			IgnoreFiles.AddRange(InAssets);
			IgnoreFiles.AddRange(NotInAssets);
			
			List<string> IgnoreAssets = new List<string>();

			IgnoreAssets.AddRange(RefInAssets);
			IgnoreAssets.AddRange(NotRefInAssets);
			
			List<string> PrefabList = new List<string>();
			SingletonBase<FXMng>.Inst.GetPreloadingList(PrefabList, ".prefab");
			// FX preloading prefabs join the ignore assets but are not part of this preload list.
			IgnoreAssets.AddRange(PrefabList);

			CacheEntry.SetupIgnoreFiles(IgnoreFiles);
			CacheEntry.SetupIgnoreAssets(IgnoreAssets);

			List<string> PreLoadingList = new List<string>();
			PreLoadingList.AddRange(InAssets);
			PreLoadingList.AddRange(RefInAssets);

			Util.BeginTick("Patch PreLoading Time");
			
			// A null result skips AddSource but still counts as complete, so a missing source
			// cannot stall preparation.
			SingletonBase<ResourceManager>.Inst.LoadAsync("Translate/UISources.prefab", (var)=>{
				if(var != null){
					GameObject go = (GameObject)var;
					LocalizationManager.AddSource(go.GetComponent<LanguageSource>());
				}
				LoadAsyncComplete();
			}, 5000L);
			SingletonBase<ResourceManager>.Inst.LoadAsync("Translate/TableSources.prefab", (var)=>{
				if(var != null){
					GameObject go = (GameObject)var;
					LocalizationManager.AddSource(go.GetComponent<LanguageSource>());
				}
				LoadAsyncComplete();
			}, 5000L);

			// Files of asset group 7 are appended after the two lists, so they are both preloaded
			// and counted in request.
			aFile[] background_list = SingletonBase<ResourceManager>.Inst.GetGroupInAssets(7);

			foreach(aFile background in background_list)
				PreLoadingList.Add(background.FileName);
			
			// Taken after the group files are appended, so the count matches the number of
			// LoadAsync calls issued below.
			int request = PreLoadingList.Count;
			for (int i=0; request > i; ++i)
			{
				SingletonBase<ResourceManager>.Inst.LoadAsync(PreLoadingList[i], (var)=>{
					LoadAsyncComplete();
				}, 5000L);
			}

			// Set only after every load has been issued. The extra 2 covers the two localization
			// loads above.
			load_async_request = request + 2;
			
			// Checking once after the total is set catches callbacks that already fired while
			// load_async_request was still zero.
			CheckAsyncComplete();
		});
	}
		
	void LoadAsyncComplete()
	{
		load_async_complete++;
		CheckAsyncComplete();
	}
	
	void CheckAsyncComplete()
	{
		// Maps the load fraction onto 0.1 to 1.0. For example, 10 of 40 done gives 0.25 * 0.9 +
		// 0.1 = 0.325.
		float progress = ((float)load_async_complete / (float)load_async_request) * 0.9f + 0.1f;
		SetProgress(progress, ScriptLocalization.Get("GameDataPreparation"));

		// Completion is detected by exact equality, so each callback must fire exactly once. A
		// localization load that returns null still counts, so preparation finishes without it.
		if( load_async_request == load_async_complete)
		{
			Util.EndTick("Patch PreLoading Time");

			SingletonBase<UIMng>.Inst.Init();

			StartCoroutine(OnPreparationCompleted());
		}
	}

	IEnumerator OnPreparationCompleted()
	{
		Util.BeginTick("MemoryCleanup Time");
		SingletonBase<ResourceManager>.Inst.StartGC(null);
		// Resumes only when ResourceManager's GC coroutine has finished.
		yield return SingletonBase<ResourceManager>.Inst.GC_coroutine;
		Util.EndTick("MemoryCleanup Time");
		
		if (m_IsActiveHistory) {
			if(m_HistorySkipActive != null)
			{
				m_HistorySkipActive.SetActive(true);
			}

			if(m_HistorySkipDiactive != null)
			{
				m_HistorySkipDiactive.SetActive(false);
			}
			// PlayStory sets both flags together when its loop ends. OnHistorySkip sets only the
			// skip flag, so the wait lasts until PlayStory leaves its current screen.
			while (!m_IsHistoryCompleted || !m_IsHistorySkip) {				
				yield return null;
			}
			if(m_HistorySkipActive != null)
			{
				m_HistorySkipActive.SetActive(false);
			}

		}	

		if (SingletonBase<OptionMng>.Inst.Bgm != OptionMng.eBGModeType.NONE && m_IsActiveHistory)
			SingletonBase<SoundMng>.Inst.PlayBGM("Sound/BGM/JalberixBGM_026", true);
		
		Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
		// The banner is shown only when the service lacks the POPUP flag and the support service
		// is valid; otherwise login starts directly.
		if (!service.IsFlag (StartupFlag.POPUP) && SingletonBase<SupportService.SupportService>.Inst.IsValid ()) {
			OnOpenPopupBanner ();
		} else {
			OnLogin(); 
		}
	}
	
	void OnOpenPopupBanner()
	{
		if (SingletonBase<SupportService.SupportService>.Inst.IsValid ())
		{
			if(m_TitleObject != null)
			{
				m_TitleObject.SetActive(false);
			}
			// The title stays hidden while the banner is open. The banner's close callback
			// restores it and continues to login; if the banner cannot open, login follows at
			// once.
			UIPopupBanner banner = SingletonBase<UIMng>.Inst.OpenUI<UIPopupBanner>(UIMng.UIID.BANNER, false);
			if(banner)
			{
				banner.Setup(SingletonBase<SupportService.SupportService>.Inst.mPopups, ()=>{
					if(m_TitleObject != null)
					{
						m_TitleObject.SetActive(true);
					}
					OnLogin();
				});
			}
			else
			{
				OnLogin();
			}
		}
	}
	
	void OnLogin()
	{
		SetProgress(1.0f, ScriptLocalization.Get("ConnectingOntheGameServer"));
		
		
		SingletonBase<FontCacher>.Inst.Setup();

		SingletonBase<GameDataMng>.Inst.Init_UseUtility();

		MgSocial social = SingletonBase<GameDataMng>.Inst.mSocialMng.MainSocial();
		// Without a main social account, with social type 0, or with both account id and token
		// empty, the game reboots; otherwise the socket is told to open a session.
		if (social == null || social.socialType == 0 || (string.IsNullOrEmpty(social.AccountID) && string.IsNullOrEmpty(social.AccountToken)))
		{
			SingletonBase<GameDataMng>.Inst.Reboot(true);
		}
		else
		{
			SingletonBase<SocketMng>.Inst.behaviorState = SocketMng.BehaviorState.OpenSession;
		}
	}

	void OnUpdate()
	{
		Application.Quit();
		Application.OpenURL(m_Service.appUrl);
	}

	/// <summary>
	/// With isBigValue the bar only moves forward. If any bar is already fuller than value, the
	/// whole call is dropped, text included. For example, a fill of 0.5 ignores a value of 0.3.
	/// </summary>
	void SetProgress(float value, string text, bool isBigValue = true)
	{
		if(isBigValue)
		{
			foreach(UISprite progress in m_Progress)
			{
				if(progress.fillAmount > value)
					return;
			}
		}
		
		foreach(UILabel state in m_LableState)
		{
			state.text = text;
		}

		foreach(UISprite progress in m_Progress)
		{
			progress.fillAmount = value;
		}
	}

	IEnumerator PlayStory()
	{
		m_IsActiveHistory = true;

		UIWidget[] widgets = null;
		GameObject current = null;

		bool HistroyActive = false;

		// Screens are shown in array order until the list ends or a skip is requested.
		int count = m_HistoryScreen.Length;
		for(int i=0; i<count && !m_IsHistorySkip; ++ i)
		{
			HistoryScreen screen = m_HistoryScreen[i];
			// Polled each frame so the load does not block the patch callbacks.
			ResourceRequest request = Resources.LoadAsync(screen.prefabName);

			while(!request.isDone)
			{
				yield return null;
			}

			// The previous screen drops one depth step under the new one. If it has an Animation,
			// it plays ani_02 and is destroyed when that finishes; otherwise it is destroyed at
			// once.
			if(current != null)
			{
				Animation anim = current.GetComponent<Animation>();
				if(anim != null)
				{
					widgets = current.GetComponentsInChildren<UIWidget>();
					foreach(UIWidget widget in widgets)
					{
						widget.depth -= 1;
					}

					GameObject old = current;
					Action p = () =>
					{
						GameObject.Destroy(old);
					};
					StartCoroutine(WaitForAnimation(anim, "ani_02", p));
				}
				else
				{
					GameObject.Destroy(current);
				}
			}

			// New screens are parented under the first history layout and raised one depth step,
			// so they draw over the outgoing screen.
			current = NGUITools.AddChild(m_HistoryLayouts[0], (GameObject)request.asset);
			widgets = current.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in widgets)
			{
				widget.depth += 1;
			}

			// The swap from default to history layouts happens only for the first screen.
			if(!HistroyActive)
			{
				foreach(GameObject layout in m_DefaultLayouts)
				{
					layout.SetActive(false);
				}
				foreach(GameObject layout in m_HistoryLayouts)
				{
					layout.SetActive(true);
				}

				HistroyActive = true;	
			}

			DateTime time = System.DateTime.Now;
			// dialyTime is in seconds and a DateTime tick is 100 ns. For example, 2.5 seconds adds
			// 25,000,000 ticks.
			Int64 escapeTicks = time.Ticks + (Int64)(screen.dialyTime * 10000000.0f);
			while(escapeTicks >= System.DateTime.Now.Ticks && !m_IsHistorySkip)
			{
				yield return null;
			}
		}

		// 히스토리 종료 플래그도 발동해주기
		m_IsHistoryCompleted = true;
		m_IsHistorySkip = true;

		// Default layouts come back only after patching has completed, even if the story ended
		// earlier.
		while(!m_PatchCompleted)
		{
			yield return null;
		}
		
		if(current != null)
		{
			GameObject.Destroy(current);
		}
		
		foreach(GameObject layout in m_HistoryLayouts)
		{
			layout.SetActive(false);
		}
		
		foreach(GameObject layout in m_DefaultLayouts)
		{
			layout.SetActive(true);
		}
		
		HistroyActive = false;
	}
	
	public void OnHistorySkip()
	{
		m_IsHistorySkip = true;
	}

	/// <summary>
	/// Yields at least one frame after Play and stops when the animation ends or its object is
	/// destroyed. The action runs even when animation is null.
	/// </summary>
	IEnumerator WaitForAnimation(Animation animation, string name, Action action)
	{
		if(animation)
		{
			animation.Play(name);
			do
			{
				yield return null;
			}
			while(animation && animation.isPlaying);
		}

		if(action != null)
			action();
	}
}
