/*
 * Shows or hides a marker object depending on whether any of its configured checks on NewImageMng
 * returns true. Every instance registers in a static list on Awake and runs one check immediately.
 * After that, LateUpdate only runs once processNow re-enables the component and its object; it
 * checks if flagged, then disables the component again. Static ProcessAll calls flag every
 * instance or only those with a given type. ProcessAllDelay does the same after a delay, on a
 * coroutine keyed by a string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using static JalbeRix.Enum;

public class UINewImage : MonoBehaviour
{
    public enum TYPE
    {
        NONE,
        MAIL,
        QUEST,
        SKILL,
        GUILDCHAT,
        INVEN,
        BOOK,
        GUILD,
        MVPSHOP,
        ITEMMAKE,
        TOWN,
        POINTSHOP,
        MIX,
        BOOK_REWARD,
        FORMATION_UPGRADE,
        SIEGE_UPGRADE,

        MAX,
    }

    [System.Serializable] 
    public class INFO
    {
        public TYPE                           type;
        public List<JalbeRix.Enum.eMAILTYPE>     mail_type = new List<JalbeRix.Enum.eMAILTYPE>();
        public List<JalbeRix.Enum.eQUESTTYPE>    quest_type = new List<JalbeRix.Enum.eQUESTTYPE>();

        public List<NewImageMng.BOOK_MONSTERTYPE>   book_monstertype = new List<NewImageMng.BOOK_MONSTERTYPE>();
        public List<NewImageMng.BOOK_ITEMTYPE>      book_itemtype    = new List<NewImageMng.BOOK_ITEMTYPE>();
    }

    /// <summary>
    /// True only while Awake runs its first check; this value is handed to CheckSkill.
    /// </summary>
    bool    mWake  = false;
    /// <summary>
    /// Every live instance, added in Awake and removed in OnDestroy.
    /// </summary>
    static  List<UINewImage>  list = new List<UINewImage>();
    public  List<INFO>  infos   = new List<INFO>();
    bool    mProcess    = true;

    /// <summary>
    /// Keyed delayed refreshes; the iterator is kept so a later call with the same key can stop it.
    /// </summary>
    static Dictionary<string, IEnumerator> process_all_delay = new Dictionary<string, IEnumerator>();

    /// <summary>
    /// Setting true also turns the GameObject on, because a hidden marker receives no LateUpdate.
    /// Setting false does nothing.
    /// </summary>
    public bool processNow{ set{ if(value){ mProcess = true; enabled = true; gameObject.SetActive(true); } } }

    public static void ProcessAll()
    {
        for(int i = 0; i < list.Count; ++i)
        {
            if(list[i])
                list[i].processNow = true;
        }
    }
    public static void ProcessAll(TYPE type)
    {
        for(int i = 0; i < list.Count; ++i)
        {
            for(int j = 0; j < list[i].infos.Count; ++j)
            {
                if(list[i] && list[i].infos[j].type == type)
                    list[i].processNow = true;
            }
        }
    }
    public static void ProcessAllDelay(string key, TYPE type, float delay)
    {
        // A pending run with the same key is stopped first. A finished run also stays in the
        // dictionary until its key is reused, and removing it here lets the Add below succeed
        // without a duplicate-key exception.
        if (process_all_delay.ContainsKey(key))
            ProcessAllDelayStop(key);

        IEnumerator iter = CoroutineUtils.Chain(
            CoroutineUtils.WaitForRealSeconds(delay),
            CoroutineUtils.Do(delegate() { ProcessAll(type); })
        );

        // Started on the NewImageMng singleton rather than on any marker, and stopped through it
        // as well.
        SingletonBase<NewImageMng>.Inst.StartCoroutine(iter);

        process_all_delay.Add(key, iter);
    }

    public static void ProcessAllDelayStop(string key)
    {
        if (process_all_delay.ContainsKey(key))
        {
            SingletonBase<NewImageMng>.Inst.StopCoroutine(process_all_delay[key]);
            process_all_delay.Remove(key);
        }
    }

    void Awake()
    {
        mWake = true;
        list.Add(this);
        // Runs the check right away so the marker starts with the correct visibility.
        LateUpdate();
        mWake = false;
    }
    void OnDestroy()
    {
        list.Remove(this);
    }
    void LateUpdate()
    {
        if(mProcess)
            Process();

        // Disabled after every pass, so a check runs once per processNow request rather than every
        // frame.
        enabled = false;
    }

    [ContextMenu("Process")]
    void Process()
    {
        mProcess = false;
        // The flag is cleared before checking, so a check that hides the object leaves no pending
        // work behind.
        Set(Check());
    }

    void Set(bool is_active)
    {
        gameObject.SetActive(is_active);
    }

    bool Check()
    {
        // Results are ORed, so one true check keeps the marker visible. NONE, MAX or an empty
        // infos list leave the result false and hide the object.
        bool  _out = false;
        for(int i = 0; i < infos.Count; ++i)
        {
            INFO  info = infos[i];
            switch (info.type)
            {
                case TYPE.MAIL:             _out |= SingletonBase<NewImageMng>.Inst.CheckMail(info.mail_type);             break;
                case TYPE.QUEST:            _out |= SingletonBase<NewImageMng>.Inst.CheckQuest(info.quest_type);           break;
                case TYPE.SKILL:            _out |= SingletonBase<NewImageMng>.Inst.CheckSkill(mWake);                     break;
                case TYPE.GUILDCHAT:        _out |= SingletonBase<NewImageMng>.Inst.CheckGuildChat();                      break;
                case TYPE.INVEN:            _out |= SingletonBase<NewImageMng>.Inst.CheckInven();                          break;
                case TYPE.BOOK:             _out |= SingletonBase<NewImageMng>.Inst.CheckBook(info.book_monstertype, info.book_itemtype);   break;
                case TYPE.GUILD:            _out |= SingletonBase<NewImageMng>.Inst.CheckGuild();                          break;
                case TYPE.MVPSHOP:          _out |= SingletonBase<NewImageMng>.Inst.CheckMvpShop();                        break;
                case TYPE.ITEMMAKE:         _out |= SingletonBase<NewImageMng>.Inst.CheckItemMake();                       break;
                case TYPE.TOWN:             _out |= SingletonBase<NewImageMng>.Inst.CheckTown();                           break;
                case TYPE.POINTSHOP:        _out |= SingletonBase<NewImageMng>.Inst.CheckPointShop();                      break;
                case TYPE.MIX:              _out |= SingletonBase<NewImageMng>.Inst.CheckMix();                            break;
                case TYPE.BOOK_REWARD:      _out |= SingletonBase<NewImageMng>.Inst.CheckBookReward(info.book_monstertype, info.book_itemtype);    break;

                // These two checks return a count, and any positive count is treated as true.
                case TYPE.FORMATION_UPGRADE:    _out |= SingletonBase<NewImageMng>.Inst.CheckFormationUpgradeComplete() > 0; break;

                case TYPE.SIEGE_UPGRADE:        _out |= SingletonBase<NewImageMng>.Inst.CheckSiegeUpgradeComplete() > 0; break;
            }
        }
        return _out;
    }
}
