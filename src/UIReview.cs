/*
 * Plays an optional intro movie and a timed slideshow of story screens in place of the review
 * menu. PlayStory mutes music, effects and voice, then loads each HistoryScreen prefab in turn.
 * Each new screen is swapped in over the previous one and stays for its display time, or until
 * OnHistorySkip sets the shared skip flag. When the sequence ends or is skipped, the last screen
 * is destroyed, the default layouts come back and the saved volumes are restored.
 */
using UnityEngine;
using System.Collections;

public class UIReview : UIBase {

	public GameObject[] m_DefaultLayouts;
	public GameObject m_HistoryLayouts;
	public HistoryScreen[] m_HistoryScreen;
	bool m_IsHistorySkip = false;
	
	void Awake()
	{
		m_UIID = UIMng.UIID.REVIEW;
	}
	
	public void OnClickMovie()
	{
		Handheld.PlayFullScreenMovie ("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
	}

	public void OnClickIntro()
	{
		OnClickClose ();

		if(SingletonBase<UIMng>.Inst)
		{
			SingletonBase<UIMng>.Inst.ClosePopupUI();
		}

		if(SingletonBase<TutorialMng>.Inst)
		{
			SingletonBase<TutorialMng>.Inst.GetTutorialCharacterInfo();
		}
	}

	public void OnClickScenario()
	{
		StartCoroutine (PlayStory ());
	}

	IEnumerator PlayStory()
	{
		// Volumes are read before muting so the same values can be written back once the slideshow
		// is over.
		int nBgm = SingletonBase<OptionMng>.Inst.Bgm;
		int nFx_sound = SingletonBase<OptionMng>.Inst.Fx_sound;
		int nVoice = SingletonBase<OptionMng>.Inst.Voice;

		SingletonBase<OptionMng>.Inst.Bgm = 0;
		SingletonBase<OptionMng>.Inst.Fx_sound = 0;
		SingletonBase<OptionMng>.Inst.Voice = 0;

		m_IsHistorySkip = false;

		UIWidget[] widgets = null;
		GameObject current = null;
		bool HistroyActive = false;

		int count = this.m_HistoryScreen.Length;
		// The skip flag is checked in the loop condition, so a skip during a load still
		// instantiates that screen before the loop ends.
		for (int index = 0; index < count && m_IsHistorySkip == false; index++)
		{
			HistoryScreen screen = this.m_HistoryScreen[index];
			ResourceRequest request = Resources.LoadAsync(screen.prefabName);
			while(request.isDone == false)
			{
				yield return null;
			}
					
			// An outgoing screen with an Animation is lowered one depth step and kept until its
			// "ani_02" clip finishes, so it animates out beneath the new screen; without an
			// Animation it is removed at once.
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
					StartCoroutine(WaitForAnimation(anim, "ani_02", delegate(){
						Destroy(old);
					}));
				}
				else
				{
					Destroy(current);	
				}				
			}

			// The new screen's widgets are raised one depth step so they draw above the outgoing
			// one.
			current = NGUITools.AddChild(m_HistoryLayouts, (GameObject)request.asset);
			widgets = current.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget widget in widgets)
			{
				widget.depth += 1;	
			}

			if(HistroyActive == false)
			{
				foreach(GameObject layout in m_DefaultLayouts)
				{
					layout.SetActive(false);
				}

				m_HistoryLayouts.SetActive(true);
				HistroyActive = true;
			}

			System.DateTime startTime = System.DateTime.Now;				
			// DateTime ticks are 100 ns, so seconds are multiplied by 10,000,000; a dialyTime of
			// 2.5 gives a deadline 25,000,000 ticks after startTime.
			long escapeTicks = startTime.Ticks + (long)(screen.dialyTime * 10000000);
			while(escapeTicks >= System.DateTime.Now.Ticks && m_IsHistorySkip == false)
			{
				yield return null;
			}		
		}

		m_IsHistorySkip = true;

		// The layout swap is undone only if at least one screen was shown; an empty
		// m_HistoryScreen leaves the layouts untouched.
		if (HistroyActive)
		{
			if(current != null)
			{
				Destroy(current);
			}

			foreach (GameObject layout in m_DefaultLayouts)
			{
				layout.SetActive (true);
			}

			m_HistoryLayouts.SetActive(false);
			HistroyActive = false;
		}

		SingletonBase<OptionMng>.Inst.Bgm = nBgm;
		SingletonBase<OptionMng>.Inst.Fx_sound = nFx_sound;
		SingletonBase<OptionMng>.Inst.Voice = nVoice;
	}

	public void OnHistorySkip()
	{
		m_IsHistorySkip = true;
	}

	/// <summary>
	/// The do-while yields at least one frame before checking isPlaying, which gives the clip a
	/// frame to start; the action runs once playback stops.
	/// </summary>
	IEnumerator WaitForAnimation(Animation animation, string name, System.Action action)
	{
		animation.Play (name);
		do
		{
			yield return null;
		}while(animation.isPlaying);

		if (action != null)
		{
			action.Invoke();
		}
	}
}
