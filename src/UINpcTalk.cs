/*
 * Runs an NPC dialogue and tutorial panel that steps through a contiguous range of talk table
 * rows, from a start index to an end index. One of the SetTutorial variants records what should
 * happen on close: a method name, an object to message, a follow-up trigger, or a combination.
 * SetTutorial then shows the first row's text, buttons and portraits, and OnClickBtnNext moves to
 * each later row, either from the next button or from a timed Invoke on auto-paging rows. Enabling
 * the panel pauses the game through UIPause, and disabling it reverts that pause and reactivates
 * the AI controllers that each shown row had switched off. Close is accepted only on the last row,
 * and then either messages this object or, after a short delay, messages the stored object and
 * applies the stored trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;


/// <summary>
/// Npc대화창,튜토리얼 UI
/// </summary>
public class UINpcTalk : UIBase
{
    public enum TEXT_DIRECTION
    {
        TEXT_DIRECTION_LEFT,
        TEXT_DIRECTION_RIGHT,
        TEXT_DIRECTION_UP,
        TEXT_DIRECTION_DOWN,
    }
   
    public GameObject touch_block;

    /// <summary>
    /// Two alternative dialogue panels: entry 0 is used for auto-paging rows and entry 1 for manual
    /// rows; m_context is indexed the same way, so both arrays must line up.
    /// </summary>
    public GameObject[] show_tween;

    public UILabel m_title;
    public UILabel[] m_context;

    /// <summary>
    /// Index into show_tween and m_context of the panel currently shown, chosen by setTween.
    /// </summary>
    int tween_index;

    /// <summary>
    /// When false, SetTutorial reverts the pause right after showing the panel, so the game keeps
    /// running behind it.
    /// </summary>
    bool m_script_pause;

    /// <summary>
    /// Cache of textures loaded by image name, so rows that reuse an image load it only once; Init
    /// clears it.
    /// </summary>
    Dictionary<string, Texture> dic_npc_texture = new Dictionary<string, Texture>();

    GameObject func_object = null;

    TriggerTutorial next_trigger = null;

    /// <summary>
    /// When false, Pause(true) reverts instead of pausing.
    /// </summary>
    public bool pause_enable = true;

    string func_name = string.Empty;

    /// <summary>
    /// Index of the row currently shown; OnClickBtnNext increments it toward m_end_index.
    /// </summary>
    int m_start_index;
    int m_end_index;


    public UIButton btn_next;
    public UIButton btn_close;
    public UITexture[] tutorial_img;
    public UITexture tutorial_img2;
    public TweenColor[] tutorial_img_color;
    public TweenPosition[] tutorial_img_pos;
    /// <summary>
    /// Last requested visibility per portrait slot, so NpcImgColorTween replays a fade only when
    /// the state changes.
    /// </summary>
    List<bool> tutorial_img_show = new List<bool>();
    _TABLE_TALK m_tbl_talk;
    GameObject one_shot_audio;

    void Awake()
    {
        m_UIID = UIMng.UIID.NPC_TALK;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Pause(true);
        SingletonBase<UIMng>.Inst.ChatminiSetVisible(false);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        Pause(false);
        // Passing true reactivates the AI controllers that setText deactivated while rows were
        // shown.
        SetCreaturePause(true);

        // Returns early when no UIMng exists, skipping the Agora notification.
        if (SingletonBase<UIMng>.Get == null)
            return;

        UIAgora ui_agora = SingletonBase<UIMng>.Get.GetUI<UIAgora>(UIMng.UIID.AGORA);

        if (ui_agora != null)
            ui_agora.TalkEnd();
    }

    public void Pause(bool enable)
    {
        if (enable && pause_enable)
        {
            UIPause.Pause();
        }
        else
        {
            UIPause.Revert();
        }
    }

    public void Init()
    {
        int i;
        // Hides both dialogue panels; setTween turns one back on for the next row.
        for (i = 0; i < show_tween.Length; i++)
        {
            if (show_tween[i].activeSelf)
            {
                show_tween[i].SetActive(false);
            }
        }
        func_object = null;
        next_trigger = null;
        func_name = string.Empty;
        dic_npc_texture.Clear();

        // Emptied so the next SetTutorial rebuilds it with one entry per slot.
        tutorial_img_show.Clear();
    }

    public void SetTutorialWithNextFunc(int nStartIndex, int nEndIndex, bool script_pause, string func, GameObject func_parent)
    {
        func_object = func_parent;
        SetTutorial(nStartIndex, nEndIndex, script_pause, func);
    }

    public void SetTutorialWithNextTrigger(int nStartIndex, int nEndIndex, bool script_pause, TriggerTutorial next)
    {
        next_trigger = next;
        SetTutorial(nStartIndex, nEndIndex, script_pause, string.Empty);
    }

    public void SetTutorialWithNextFuncAndTrigger(int nStartIndex, int nEndIndex, bool script_pause, string func, GameObject func_parent, TriggerTutorial next)
    {
        func_object = func_parent;
        next_trigger = next;
        SetTutorial(nStartIndex, nEndIndex, script_pause, func);
    }

    /// <summary>
    /// 튜토리얼 텍스트와 이미지 세팅
    /// </summary>
    /// <param name="nStartIndex">튜토리얼 텍스트 테이블의 인덱스 시작 위치</param>
    /// <param name="nEndIndex">튜토리얼 텍스트 테이블의 인덱스 끝 위치</param>
    /// <param name="script_pause">Pause를 한 이후에만 UI가 보여지는지 여부</param>
    /// <param name="func">UI가 닫히면서 실행될 함수 이름</param>
    public void SetTutorial(int nStartIndex, int nEndIndex, bool script_pause, string func = "")
    {
        // Adds one false per colour tween slot, so every slot starts as hidden; with 3 slots the
        // list becomes [false, false, false], and a first request to show a slot plays its fade
        // in.
        for (int i = 0; i < tutorial_img_color.Length; i++)
        {
            tutorial_img_show.Add(false);
        }
        m_script_pause = script_pause;
        m_start_index = nStartIndex;
        m_end_index = nEndIndex;

        func_name = func;

        // If the first row is missing, setText has already reset and hidden the panel.
        bool rs = setText(m_start_index);
        if (!rs)
            return;

        SetButton(m_start_index);
        SetNpcImg();
        SetTitle(string.Empty);
        // Activation runs OnEnable, which pauses; the check below must come after it to undo that
        // pause.
        base.gameObject.SetActive(true);
        if (!m_script_pause)
            Pause(false);
    }

    public void SetTitle(string title)
    {
        if (m_title != null)
            m_title.text = title;
    }

    bool setTween()
    {
        // Needs at least two show_tween entries; otherwise the row is not shown.
        if (m_tbl_talk != null && show_tween != null && show_tween[0] != null && show_tween[1] != null)
        {
            if (m_tbl_talk.dwAutopage == 1)
            {
                show_tween[0].SetActive(true);
                show_tween[1].SetActive(false);
                tween_index = 0;
            }
            else
            {
                show_tween[0].SetActive(false);
                show_tween[1].SetActive(true);
                tween_index = 1;
            }

            return true;
        }

        return false;
    }

    bool setText(int nTextIndex)
    {
        _TABLE_TALK tbl_talk = TableManager.Inst.m_TABLE_TALK.Find(nTextIndex);

        if (tbl_talk == null)
        {
            // A missing row ends the dialogue: state is reset and the panel hidden.
            Init();
            base.gameObject.SetActive(false);
            return false;
        }

        // Deactivates enemy and player AI controllers while a row is on screen.
        SetCreaturePause(false);


        m_tbl_talk = tbl_talk;

        if (m_tbl_talk != null)
        {
            if (!setTween())
                return false;
            // The localization key is built from the row index, e.g. row 1005 reads
            // "tutorial_1005".
            if (m_context != null && m_context[tween_index] != null)
                m_context[tween_index].text = ScriptLocalization.Get("tutorial_" + nTextIndex, false, true);

            // Auto-paging rows advance by themselves after fTime seconds. With start 3 and end 5,
            // rows 3 and 4 schedule the next row and row 5 schedules the close.
            if (m_tbl_talk.dwAutopage == 1)
            {
                if (m_start_index == m_end_index)
                {
                    Invoke("OnClickClose", m_tbl_talk.fTime);
                }
                else
                {
                    Invoke("OnClickBtnNext", m_tbl_talk.fTime);
                }
            }

            // Non-stop rows let the game run while they are shown.
            if (m_tbl_talk.dwNonStop == 1)
            {
                Pause(false);
            }

            Transform trans = SingletonBase<SoundMng>.Inst.DynamicSounds.transform;

            SingletonBase<SoundMng>.Inst.PlayDynamic(m_tbl_talk.dwSound, trans, null, 1);
        }
        return true;
    }

    void SetButton(int nIndex)
    {
        if (m_tbl_talk != null)
        {
            // Only manual rows change buttons: next appears on every row but the last, and close
            // only on the last.
            if (btn_next && btn_close && m_tbl_talk.dwAutopage == 0)
            {
                btn_next.gameObject.SetActive(!(m_end_index == nIndex));
                btn_close.gameObject.SetActive(m_end_index == nIndex);
            }
        }
    }

    void SetNpcImg()
    {

        if (m_tbl_talk != null)
        {
            if (tutorial_img2)
            {
                tutorial_img2.gameObject.SetActive(false);
            }

            // The optional help image is loaded from szHelpimagePath plus its name plus ".png",
            // and then cached.
            if (!string.IsNullOrEmpty(m_tbl_talk.szUihelpimage))
            {
                if (!dic_npc_texture.ContainsKey(m_tbl_talk.szUihelpimage))
                {
                    Texture tex = SingletonBase<ResourceManager>.Inst.Load<Texture>(m_tbl_talk.szHelpimagePath + m_tbl_talk.szUihelpimage + ".png", false);
                    dic_npc_texture.Add(m_tbl_talk.szUihelpimage, tex);
                }
                if (tutorial_img2)
                {
                    tutorial_img2.mainTexture = dic_npc_texture[m_tbl_talk.szUihelpimage];
                    tutorial_img2.gameObject.SetActive(true);
                }
            }

            // Per slot, "empty" fades the portrait and deactivates it, a name loads and shows that
            // texture, and an empty string fades the slot but leaves its object and texture in
            // place.
            for (int i = 0; i < m_tbl_talk.szUiimage.Length; i++)
            {
                if (m_tbl_talk.szUiimage[i] == "empty")
                {
                    NpcImgColorTween(i, false);
                    tutorial_img[i].gameObject.SetActive(false);
                }
                else if (m_tbl_talk.szUiimage[i] != string.Empty)
                {
                    if (!dic_npc_texture.ContainsKey(m_tbl_talk.szUiimage[i]))
                    {
                        Texture tex = SingletonBase<ResourceManager>.Inst.Load<Texture>(m_tbl_talk.szImagePath + m_tbl_talk.szUiimage[i] + ".png", false);
                        dic_npc_texture.Add(m_tbl_talk.szUiimage[i], tex);
                    }
                    tutorial_img[i].mainTexture = dic_npc_texture[m_tbl_talk.szUiimage[i]];
                    tutorial_img[i].gameObject.SetActive(true);
                    NpcImgColorTween(i, true);
                }
                else
                {
                    NpcImgColorTween(i, false);
                }
            }
        }
    }

    void NpcImgPosTween(int nSlot, bool bIsShow)
    {
        if (tutorial_img[nSlot] == null || tutorial_img_pos[nSlot] == null)
        {
            return;
        }
    }

    void NpcImgColorTween(int nSlot, bool bIsShow)
    {
        // Does nothing when the slot already has the requested visibility.
        if (tutorial_img[nSlot] == null || tutorial_img_color[nSlot] == null || tutorial_img_show[nSlot] == bIsShow)
        {
            return;
        }
        tutorial_img_show[nSlot] = bIsShow;

        if (bIsShow)
        {
            // Showing plays the tween in reverse and hiding plays it forward; ResetToBeginning
            // then restarts it from the start of the chosen direction, and enabling runs it.
            tutorial_img_color[nSlot].PlayReverse();
        }
        else
        {
            tutorial_img_color[nSlot].PlayForward();
        }
        tutorial_img_color[nSlot].ResetToBeginning();
        tutorial_img_color[nSlot].enabled = true;
    }
    
    void SetCreaturePause(bool bIsActive)
    {
        // During an active in-game cutscene, AI controllers are left as the cutscene set them.
        if (SingletonBase<GameDataMng>.Inst.game_in && SingletonBase<CameraMng>.Inst.cutscene_is_active_and_enable)
        {
            return;
        }

        if (SingletonBase<EnemyMng>.Inst != null && SingletonBase<EnemyMng>.Inst.GetEnemys() != null)
        {
            List<Enemy> enemy_list = SingletonBase<EnemyMng>.Inst.GetEnemys();
            for (int i = 0; i < enemy_list.Count; i++)
            {
                if (enemy_list[i] != null && enemy_list[i].ai_controller != null)
                {
                    enemy_list[i].ai_controller.gameObject.SetActive(bIsActive);
                }
            }
        }

        // Applies the same toggle to every multiplayer player's AI controller, looked up by player
        // and team id.
        if (SingletonBase<GameDataMng>.Inst != null && SingletonBase<GameDataMng>.Inst.multi_play_data != null && SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas != null)
        {
            foreach (GameDataStruct.MULTI_PLAY_PLAYER_DATA ppd in SingletonBase<GameDataMng>.Inst.multi_play_data.player_datas.Values)
            {
                Player p = SingletonBase<PlayerRegister>.Inst.GetPlayer(ppd.player_id, ppd.team_id);
                if (p != null)
                {
                    p.ai_controller.gameObject.SetActive(bIsActive);
                }
            }
        }
    }

    /// <summary>
    /// 버튼 NEXT 클릭
    /// </summary>
    public void OnClickBtnNext()
    {
        // The index advances even past m_end_index; no row is shown then, but OnClickClose's check
        // will then pass.
        m_start_index++;
        if (m_start_index <= m_end_index)
        {
            bool rs = setText(m_start_index);
            if (!rs)
                return;

            SetButton(m_start_index);
            SetNpcImg();
        }
    }

    /// <summary>
    /// 버튼 CLOSE 클릭
    /// </summary>
    public override void OnClickClose()
    {
        // Close is ignored until the current row is the last one.
        if (m_start_index < m_end_index)
        {
            return;
        }

        // With a callback object or trigger, the end event is deferred by a short Invoke.
        if (func_object != null || next_trigger != null)
        {
            Invoke("CallTalkEndEvent", 0.01f);
        }
        else
        {
            // Without one, func_name is sent to this object at once, and the state is reset.
            this.gameObject.SendMessage(func_name, SendMessageOptions.DontRequireReceiver);
            Init();
        }

        base.OnClickClose();
    }
    void CallTalkEndEvent()
    {
        // The name and object are copied and cleared before sending, so a receiver that starts a
        // new tutorial does not have its new values wiped afterwards; Init runs here only when no
        // trigger follows.
        if (func_name != string.Empty)
        {
            GameObject send_obj = func_object;
            string temp_func = func_name;
            func_object = null;
            func_name = string.Empty;
            if (next_trigger == null)
            {
                Init();
            }
            send_obj.SendMessage(temp_func, SendMessageOptions.DontRequireReceiver);
        }

        // The trigger fires even when no method name was set.
        if (next_trigger != null)
        {
            next_trigger.ApplyTrigger();
        }
    }
}
