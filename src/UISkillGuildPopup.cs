/*
 * Shows a popup for training one guild skill: a message naming the first unmet requirement, the
 * required honor, the skill's own info and, when the table holds an entry one ID lower, that
 * previous skill with an arrow. Set stores the table entry. OnClickAddSkill reads it, checks honor
 * again, then sends the training request and closes the popup.
 */
using UnityEngine;

public class UISkillGuildPopup : UIBase
{
    [SerializeField]
    public UISkillInfo ui_prev_skill_info;

    [SerializeField]
    public UISkillInfo ui_next_skill_info;

    [SerializeField]
    public UILabel txt_req_honor;

    [SerializeField]
    public UILabel txt_msg;

    [SerializeField]
    public UISprite ui_arrow;

    [SerializeField]
    public UITable ui_table;

    [SerializeField]
    public UIButton ui_button;


    /// <summary>
    /// Kept from the last Set; OnClickAddSkill does nothing while it is null.
    /// </summary>
    _TABLE_GUILD_SKILL tb_guild_skill = null;

    void Awake()
    {
        m_UIID = UIMng.UIID.GUILD_SKILL_POPUP;
    }

    public void Set(_TABLE_GUILD_SKILL _tb_guild_skill, int level, bool is_master, bool is_valid_prev_skill, bool is_valid_level)
    {
        tb_guild_skill = _tb_guild_skill;

        if (tb_guild_skill == null)
            return;

        // Level 0 means not trained; any level of 1 or more counts as trained.
        bool is_learned = level >= 1;

        // 메시지 세팅
        if (txt_msg)
        {
            txt_msg.gameObject.SetActive(true);
            // Only the first failing condition is shown, in this order: trained, not master, guild
            // level, previous skill, honor. When all pass the message is hidden.
            if (is_learned)
                txt_msg.text = I2.Loc.ScriptLocalization.Get("AlreadyTrainGuildSkill");
            else if (!is_master)
                txt_msg.text = I2.Loc.ScriptLocalization.Get("OnlyTrainGuildMaster");
            else if (!is_valid_level)
                txt_msg.text = I2.Loc.ScriptLocalization.Get("NotEnoughGuildLevel");
            else if (!is_valid_prev_skill)
                txt_msg.text = I2.Loc.ScriptLocalization.Get("RequirePrevGuildSkill");
            else if (SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.hornor < tb_guild_skill.dwReqPoint)
                 txt_msg.text = I2.Loc.ScriptLocalization.Get("NotEnoughGuildFameSkill");
            else
                txt_msg.gameObject.SetActive(false);
        }

        if (ui_button)
        {
            // Honor is left out of this test, so a master with too little honor gets an enabled
            // button; OnClickAddSkill then shows a message box instead of sending.
            if (is_learned == true || is_master == false || is_valid_prev_skill == false || is_valid_level == false)
            {
                ui_button.collider.enabled = false;
                ui_button.SetState(UIButtonColor.State.Disabled, true);
            }
            else
            {
                ui_button.collider.enabled = true;
                ui_button.SetState(UIButtonColor.State.Normal, true);
            }
        }

        // 다음 스킬은 무적건 있다
        // 스킬 세팅
        _TABLE_ICON icon = TableManager.Inst.m_TABLE_ICON[tb_guild_skill.dwIcon];
        if(ui_next_skill_info)
        {
            ui_next_skill_info.txt_name.text = I2.Loc.ScriptLocalization.Get(tb_guild_skill.szName);
            ui_next_skill_info.txt_comment.text = I2.Loc.ScriptLocalization.Get(tb_guild_skill.szComment);
            ui_next_skill_info.icon_skill.SetTexture(icon);
        }

        if(txt_req_honor)
        {
            txt_req_honor.text = tb_guild_skill.dwReqPoint.ToString();
        }

        if(ui_prev_skill_info)
        {
            // The previous skill is the entry with ID one lower, e.g. 103 shows 102. The table is
            // repositioned in both branches so the layout closes up when the previous info and the
            // arrow hide.
            _TABLE_GUILD_SKILL tb_prev_skill = TableManager.Inst.m_TABLE_GUILD_SKILL[tb_guild_skill.dwID - 1];
            // 다음 스킬에 해당하는 전 스킬이 테이블에 없을 경우 버튼 감추고, 화살표도 감춤
            if (tb_prev_skill == null)
            {
                ui_prev_skill_info.gameObject.SetActive(false);
                if (ui_arrow)
                    ui_arrow.gameObject.SetActive(false);

                if (ui_table)
                    ui_table.repositionNow = true;
            }
            else
            {
                ui_prev_skill_info.gameObject.SetActive(true);
                if (ui_arrow)
                    ui_arrow.gameObject.SetActive(true);

                if (ui_table)
                    ui_table.repositionNow = true;

                // 길드 스킬에 대한 정보 세팅
                icon = TableManager.Inst.m_TABLE_ICON[tb_prev_skill.dwIcon];
                if(ui_prev_skill_info)
                {
                    ui_prev_skill_info.txt_name.text = I2.Loc.ScriptLocalization.Get(tb_prev_skill.szName);
                    ui_prev_skill_info.txt_comment.text = I2.Loc.ScriptLocalization.Get(tb_prev_skill.szComment);
                    ui_prev_skill_info.icon_skill.SetTexture(icon);
                }
            }
        }
    }

    public void OnClickAddSkill()
    {
        if (tb_guild_skill == null)
            return;

        // 명성 포인트가 부족할 경우
        if (SingletonBase<GameDataMng>.Inst.mGuildInfoMng.mMyGuildInfo.hornor < tb_guild_skill.dwReqPoint)
        {
            SingletonBase<UIMessageboxMng>.Inst.AddMessageBox(I2.Loc.ScriptLocalization.Get("NotEnoughGuildFameSkill"));
            return;
        }

        SingletonBase<SocketMng>.Inst.PacketManager.Send_Guild_Skill((int)tb_guild_skill.dwID);
        OnClickClose();
    }
}
