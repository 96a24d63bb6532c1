/*
 * Keeps the game's data tables in one lazily created ScriptableObject singleton built on
 * JSONManager. Each SQLCache field names one uint-keyed table, and AddTables hands every field to
 * the base class. SetupPreLoadTables rebuilds that registration, but only while the tables are not
 * open. ThreadOpen goes to the base opening only while the tables are not open; otherwise it
 * reports completion at once. Close and OnDestroy both drop the registration after the base close,
 * and OnDestroy also frees the singleton slot so that Inst can build a fresh manager.
 */
using UnityEngine;

public class TableManager : JSONManager
{
    /// <summary>
    /// The one instance handed out by Inst; OnDestroy clears it when it is this object.
    /// </summary>
    private static TableManager s_Inst;

    public static TableManager Inst
    {
        get
        {
            // Created on first access through ScriptableObject.CreateInstance, so no scene object
            // is needed. After OnDestroy, the next access builds a fresh, unopened manager.
            if (s_Inst == null)
                s_Inst = ScriptableObject.CreateInstance<TableManager>();
            return s_Inst;
        }
    }

    /// <summary>
    /// Every table here is a SQLCache keyed by uint. Its string is the table name, which for each
    /// field is the field name without the m_ prefix, in upper case. A field takes no part in
    /// opening until AddTables registers it.
    /// </summary>
    public SQLCache<uint, _TABLE_ABILITY> m_TABLE_ABILITY = new SQLCache<uint, _TABLE_ABILITY>("TABLE_ABILITY");
    public SQLCache<uint, _TABLE_ABILITY_UI> m_TABLE_ABILITY_UI = new SQLCache<uint, _TABLE_ABILITY_UI>("TABLE_ABILITY_UI");
    public SQLCache<uint, _TABLE_ARENA_MATCH> m_TABLE_ARENA_MATCH = new SQLCache<uint, _TABLE_ARENA_MATCH>("TABLE_ARENA_MATCH");
    public SQLCache<uint, _TABLE_ARENA_QUEST> m_TABLE_ARENA_QUEST = new SQLCache<uint, _TABLE_ARENA_QUEST>("TABLE_ARENA_QUEST");
    public SQLCache<uint, _TABLE_ARENA_RANK_REWARD> m_TABLE_ARENA_RANK_REWARD = new SQLCache<uint, _TABLE_ARENA_RANK_REWARD>("TABLE_ARENA_RANK_REWARD");
    public SQLCache<uint, _TABLE_ATTACKBOX> m_TABLE_ATTACKBOX = new SQLCache<uint, _TABLE_ATTACKBOX>("TABLE_ATTACKBOX");
    public SQLCache<uint, _TABLE_AURA> m_TABLE_AURA = new SQLCache<uint, _TABLE_AURA>("TABLE_AURA");
    /// <summary>
    /// The rows of this table are the words that StringMng.TextFillter_Chat masks.
    /// </summary>
    public SQLCache<uint, _TABLE_BANNED_CHAT> m_TABLE_BANNED_CHAT = new SQLCache<uint, _TABLE_BANNED_CHAT>("TABLE_BANNED_CHAT");
    public SQLCache<uint, _TABLE_BOOK> m_TABLE_BOOK = new SQLCache<uint, _TABLE_BOOK>("TABLE_BOOK");
    public SQLCache<uint, _TABLE_BOOK_ITEM_SKILL> m_TABLE_BOOK_ITEM_SKILL = new SQLCache<uint, _TABLE_BOOK_ITEM_SKILL>("TABLE_BOOK_ITEM_SKILL");
    public SQLCache<uint, _TABLE_COMBINE> m_TABLE_COMBINE = new SQLCache<uint, _TABLE_COMBINE>("TABLE_COMBINE");
    public SQLCache<uint, _TABLE_CONTENT_LIMIT> m_TABLE_CONTENT_LIMIT = new SQLCache<uint, _TABLE_CONTENT_LIMIT>("TABLE_CONTENT_LIMIT");
    public SQLCache<uint, _TABLE_COSTUME_STEP> m_TABLE_COSTUME_STEP = new SQLCache<uint, _TABLE_COSTUME_STEP>("TABLE_COSTUME_STEP");
    public SQLCache<uint, _TABLE_CREATURE> m_TABLE_CREATURE = new SQLCache<uint, _TABLE_CREATURE>("TABLE_CREATURE");
    public SQLCache<uint, _TABLE_CREATURE_PARTS_BASIC> m_TABLE_CREATURE_PARTS_BASIC = new SQLCache<uint, _TABLE_CREATURE_PARTS_BASIC>("TABLE_CREATURE_PARTS_BASIC");
    public SQLCache<uint, _TABLE_CUT_SCENE> m_TABLE_CUT_SCENE = new SQLCache<uint, _TABLE_CUT_SCENE>("TABLE_CUT_SCENE");
    public SQLCache<uint, _TABLE_DUNGEON_POSITION> m_TABLE_DUNGEON_POSITION = new SQLCache<uint, _TABLE_DUNGEON_POSITION>("TABLE_DUNGEON_POSITION");
    public SQLCache<uint, _TABLE_ENCHANT> m_TABLE_ENCHANT = new SQLCache<uint, _TABLE_ENCHANT>("TABLE_ENCHANT");
    public SQLCache<uint, _TABLE_ENCHANT_MONSTER> m_TABLE_ENCHANT_MONSTER = new SQLCache<uint, _TABLE_ENCHANT_MONSTER>("TABLE_ENCHANT_MONSTER");
    public SQLCache<uint, _TABLE_ERRORMESSAGE> m_TABLE_ERRORMESSAGE = new SQLCache<uint, _TABLE_ERRORMESSAGE>("TABLE_ERRORMESSAGE");
    public SQLCache<uint, _TABLE_EVENT_REWARD> m_TABLE_EVENT_REWARD = new SQLCache<uint, _TABLE_EVENT_REWARD>("TABLE_EVENT_REWARD");
    public SQLCache<uint, _TABLE_EVOLUTION> m_TABLE_EVOLUTION = new SQLCache<uint, _TABLE_EVOLUTION>("TABLE_EVOLUTION");
    public SQLCache<uint, _TABLE_EXP> m_TABLE_EXP = new SQLCache<uint, _TABLE_EXP>("TABLE_EXP");
    public SQLCache<uint, _TABLE_FORMATION> m_TABLE_FORMATION = new SQLCache<uint, _TABLE_FORMATION>("TABLE_FORMATION");
    public SQLCache<uint, _TABLE_FORMATION_SKILL> m_TABLE_FORMATION_SKILL = new SQLCache<uint, _TABLE_FORMATION_SKILL>("TABLE_FORMATION_SKILL");
    public SQLCache<uint, _TABLE_FX> m_TABLE_FX = new SQLCache<uint, _TABLE_FX>("TABLE_FX");
    public SQLCache<uint, _TABLE_FX_PRELOAD> m_TABLE_FX_PRELOAD = new SQLCache<uint, _TABLE_FX_PRELOAD>("TABLE_FX_PRELOAD");
    public SQLCache<uint, _TABLE_GAME_ITEM> m_TABLE_GAME_ITEM = new SQLCache<uint, _TABLE_GAME_ITEM>("TABLE_GAME_ITEM");
    public SQLCache<uint, _TABLE_GUILD_BUFF> m_TABLE_GUILD_BUFF = new SQLCache<uint, _TABLE_GUILD_BUFF>("TABLE_GUILD_BUFF");
    /// <summary>
    /// Shares its row type with m_TABLE_SIEGE_DEPLOY but names its own table.
    /// </summary>
    public SQLCache<uint, _TABLE_SIEGE_DEPLOY> m_TABLE_GUILD_DEPLOY = new SQLCache<uint, _TABLE_SIEGE_DEPLOY>("TABLE_GUILD_DEPLOY");
    public SQLCache<uint, _TABLE_GUILD_SKILL> m_TABLE_GUILD_SKILL = new SQLCache<uint, _TABLE_GUILD_SKILL>("TABLE_GUILD_SKILL");
    public SQLCache<uint, _TABLE_HELPWINDOW> m_TABLE_HELPWINDOW = new SQLCache<uint, _TABLE_HELPWINDOW>("TABLE_HELPWINDOW");
    public SQLCache<uint, _TABLE_ICON> m_TABLE_ICON = new SQLCache<uint, _TABLE_ICON>("TABLE_ICON");
    public SQLCache<uint, _TABLE_INDUN> m_TABLE_INDUN = new SQLCache<uint, _TABLE_INDUN>("TABLE_INDUN");
    public SQLCache<uint, _TABLE_ITEM> m_TABLE_ITEM = new SQLCache<uint, _TABLE_ITEM>("TABLE_ITEM");
    public SQLCache<uint, _TABLE_ITEM_ABILITY> m_TABLE_ITEM_ABILITY = new SQLCache<uint, _TABLE_ITEM_ABILITY>("TABLE_ITEM_ABILITY");
    public SQLCache<uint, _TABLE_ITEM_EFFECT> m_TABLE_ITEM_EFFECT = new SQLCache<uint, _TABLE_ITEM_EFFECT>("TABLE_ITEM_EFFECT");
    public SQLCache<uint, _TABLE_ITEM_MIX> m_TABLE_ITEM_MIX = new SQLCache<uint, _TABLE_ITEM_MIX>("TABLE_ITEM_MIX");
    public SQLCache<uint, _TABLE_ITEM_RANDOM_ABILITY> m_TABLE_ITEM_RANDOM_ABILITY = new SQLCache<uint, _TABLE_ITEM_RANDOM_ABILITY>("TABLE_ITEM_RANDOM_ABILITY");
    public SQLCache<uint, _TABLE_ITEM_SKILL_OPTION> m_TABLE_ITEM_SKILL_OPTION = new SQLCache<uint, _TABLE_ITEM_SKILL_OPTION>("TABLE_ITEM_SKILL_OPTION");
    public SQLCache<uint, _TABLE_KNOCKBACK> m_TABLE_KNOCKBACK = new SQLCache<uint, _TABLE_KNOCKBACK>("TABLE_KNOCKBACK");
    public SQLCache<uint, _TABLE_MINI_MAP> m_TABLE_MINI_MAP = new SQLCache<uint, _TABLE_MINI_MAP>("TABLE_MINI_MAP");
    public SQLCache<uint, _TABLE_MISSILE> m_TABLE_MISSILE = new SQLCache<uint, _TABLE_MISSILE>("TABLE_MISSILE");
    public SQLCache<uint, _TABLE_MISSILE_SHOOTER> m_TABLE_MISSILE_SHOOTER = new SQLCache<uint, _TABLE_MISSILE_SHOOTER>("TABLE_MISSILE_SHOOTER");
    public SQLCache<uint, _TABLE_QUEST> m_TABLE_QUEST = new SQLCache<uint, _TABLE_QUEST>("TABLE_QUEST");
    public SQLCache<uint, _TABLE_RECIPE> m_TABLE_RECIPE = new SQLCache<uint, _TABLE_RECIPE>("TABLE_RECIPE");
    /// <summary>
    /// The row type comes from the JalbeRix.Table namespace; StringMng.GetScheduleString formats
    /// these rows.
    /// </summary>
    public SQLCache<uint, JalbeRix.Table._TABLE_SCHEDULE> m_TABLE_SCHEDULE = new SQLCache<uint, JalbeRix.Table._TABLE_SCHEDULE>("TABLE_SCHEDULE");
    public SQLCache<uint, _TABLE_SCOPE> m_TABLE_SCOPE = new SQLCache<uint, _TABLE_SCOPE>("TABLE_SCOPE");
    public SQLCache<uint, _TABLE_SHOP> m_TABLE_SHOP = new SQLCache<uint, _TABLE_SHOP>("TABLE_SHOP");
    public SQLCache<uint, _TABLE_SHOP_VIP> m_TABLE_SHOP_VIP = new SQLCache<uint, _TABLE_SHOP_VIP>("TABLE_SHOP_VIP");
    public SQLCache<uint, _TABLE_SIEGE_DEPLOY> m_TABLE_SIEGE_DEPLOY = new SQLCache<uint, _TABLE_SIEGE_DEPLOY>("TABLE_SIEGE_DEPLOY");
    public SQLCache<uint, _TABLE_SIEGE_LEVEL_UPGRADE> m_TABLE_SIEGE_LEVEL_UPGRADE = new SQLCache<uint, _TABLE_SIEGE_LEVEL_UPGRADE>("TABLE_SIEGE_LEVEL_UPGRADE");
    public SQLCache<uint, _TABLE_SIEGE_PLACE> m_TABLE_SIEGE_PLACE = new SQLCache<uint, _TABLE_SIEGE_PLACE>("TABLE_SIEGE_PLACE");
    public SQLCache<uint, _TABLE_SKILL> m_TABLE_SKILL = new SQLCache<uint, _TABLE_SKILL>("TABLE_SKILL");
    public SQLCache<uint, _TABLE_SKILL_BOOK> m_TABLE_SKILL_BOOK = new SQLCache<uint, _TABLE_SKILL_BOOK>("TABLE_SKILL_BOOK");
    public SQLCache<uint, _TABLE_SKILL_COMBO> m_TABLE_SKILL_COMBO = new SQLCache<uint, _TABLE_SKILL_COMBO>("TABLE_SKILL_COMBO");
    public SQLCache<uint, _TABLE_SKILL_POINT> m_TABLE_SKILL_POINT = new SQLCache<uint, _TABLE_SKILL_POINT>("TABLE_SKILL_POINT");
    public SQLCache<uint, _TABLE_SLIDE_POPUP> m_TABLE_SLIDE_POPUP = new SQLCache<uint, _TABLE_SLIDE_POPUP>("TABLE_SLIDE_POPUP");
    public SQLCache<uint, _TABLE_SOUND> m_TABLE_SOUND = new SQLCache<uint, _TABLE_SOUND>("TABLE_SOUND");
    public SQLCache<uint, _TABLE_STAGE> m_TABLE_STAGE = new SQLCache<uint, _TABLE_STAGE>("TABLE_STAGE");
    public SQLCache<uint, _TABLE_STAGE_WARNING> m_TABLE_STAGE_WARNING = new SQLCache<uint, _TABLE_STAGE_WARNING>("TABLE_STAGE_WARNING");
    public SQLCache<uint, _TABLE_STRING> m_TABLE_STRING = new SQLCache<uint, _TABLE_STRING>("TABLE_STRING");
    public SQLCache<uint, _TABLE_TALK> m_TABLE_TALK = new SQLCache<uint, _TABLE_TALK>("TABLE_TALK");
    public SQLCache<uint, _TABLE_TIME_COMPENSATION> m_TABLE_TIME_COMPENSATION = new SQLCache<uint, _TABLE_TIME_COMPENSATION>("TABLE_TIME_COMPENSATION");
    public SQLCache<uint, _TABLE_VIP> m_TABLE_VIP = new SQLCache<uint, _TABLE_VIP>("TABLE_VIP");
    /// <summary>
    /// Written in mixed case, unlike the other fields, but its table name follows the same
    /// upper-case pattern.
    /// </summary>
    public SQLCache<uint, _TABLE_EVENT> m_Table_Event = new SQLCache<uint, _TABLE_EVENT>("TABLE_EVENT");

    public void SetupPreLoadTables()
    {
        // Once the tables are open, the registration is left as it is.
        if (mIsOpen)
            return;
        // Registrations are static; a manager destroyed by a reboot leaves its tables behind.
        mTables.Clear();
        // Rebuilds the registration from the fields declared above.
        AddTables();
    }

    /// <summary>
    /// Registers each of the 66 fields exactly once, in the order they are declared. A new table
    /// needs both a field above and a line here, or it is never handed to the base class.
    /// </summary>
    protected override void AddTables()
    {
        AddTable(m_TABLE_ABILITY);
        AddTable(m_TABLE_ABILITY_UI);
        AddTable(m_TABLE_ARENA_MATCH);
        AddTable(m_TABLE_ARENA_QUEST);
        AddTable(m_TABLE_ARENA_RANK_REWARD);
        AddTable(m_TABLE_ATTACKBOX);
        AddTable(m_TABLE_AURA);
        AddTable(m_TABLE_BANNED_CHAT);
        AddTable(m_TABLE_BOOK);
        AddTable(m_TABLE_BOOK_ITEM_SKILL);
        AddTable(m_TABLE_COMBINE);
        AddTable(m_TABLE_CONTENT_LIMIT);
        AddTable(m_TABLE_COSTUME_STEP);
        AddTable(m_TABLE_CREATURE);
        AddTable(m_TABLE_CREATURE_PARTS_BASIC);
        AddTable(m_TABLE_CUT_SCENE);
        AddTable(m_TABLE_DUNGEON_POSITION);
        AddTable(m_TABLE_ENCHANT);
        AddTable(m_TABLE_ENCHANT_MONSTER);
        AddTable(m_TABLE_ERRORMESSAGE);
        AddTable(m_TABLE_EVENT_REWARD);
        AddTable(m_TABLE_EVOLUTION);
        AddTable(m_TABLE_EXP);
        AddTable(m_TABLE_FORMATION);
        AddTable(m_TABLE_FORMATION_SKILL);
        AddTable(m_TABLE_FX);
        AddTable(m_TABLE_FX_PRELOAD);
        AddTable(m_TABLE_GAME_ITEM);
        AddTable(m_TABLE_GUILD_BUFF);
        AddTable(m_TABLE_GUILD_DEPLOY);
        AddTable(m_TABLE_GUILD_SKILL);
        AddTable(m_TABLE_HELPWINDOW);
        AddTable(m_TABLE_ICON);
        AddTable(m_TABLE_INDUN);
        AddTable(m_TABLE_ITEM);
        AddTable(m_TABLE_ITEM_ABILITY);
        AddTable(m_TABLE_ITEM_EFFECT);
        AddTable(m_TABLE_ITEM_MIX);
        AddTable(m_TABLE_ITEM_RANDOM_ABILITY);
        AddTable(m_TABLE_ITEM_SKILL_OPTION);
        AddTable(m_TABLE_KNOCKBACK);
        AddTable(m_TABLE_MINI_MAP);
        AddTable(m_TABLE_MISSILE);
        AddTable(m_TABLE_MISSILE_SHOOTER);
        AddTable(m_TABLE_QUEST);
        AddTable(m_TABLE_RECIPE);
        AddTable(m_TABLE_SCHEDULE);
        AddTable(m_TABLE_SCOPE);
        AddTable(m_TABLE_SHOP);
        AddTable(m_TABLE_SHOP_VIP);
        AddTable(m_TABLE_SIEGE_DEPLOY);
        AddTable(m_TABLE_SIEGE_LEVEL_UPGRADE);
        AddTable(m_TABLE_SIEGE_PLACE);
        AddTable(m_TABLE_SKILL);
        AddTable(m_TABLE_SKILL_BOOK);
        AddTable(m_TABLE_SKILL_COMBO);
        AddTable(m_TABLE_SKILL_POINT);
        AddTable(m_TABLE_SLIDE_POPUP);
        AddTable(m_TABLE_SOUND);
        AddTable(m_TABLE_STAGE);
        AddTable(m_TABLE_STAGE_WARNING);
        AddTable(m_TABLE_STRING);
        AddTable(m_TABLE_TALK);
        AddTable(m_TABLE_TIME_COMPENSATION);
        AddTable(m_TABLE_VIP);
        AddTable(m_Table_Event);
    }

    public override void Close()
    {
        // The base close runs first, then the registrations are dropped; SetupPreLoadTables is
        // what adds them back before another open.
        base.Close();
        mTables.Clear();
    }

    // Open tables stay loaded for the run (a reboot's Patch asks again): the caller hears at once that they are ready.
    public override void ThreadOpen(MonoBehaviour go, string path, System.Action<float> status, System.Action finish)
    {
        // Only a manager that is not open yet goes to the base loader.
        if (!IsOpen())
        {
            base.ThreadOpen(go, path, status, finish);
            return;
        }
        // Progress is reported as complete with 1f, and finish runs before this method returns,
        // unlike the base path. Null callbacks are skipped.
        if (status != null)
            status(1f);
        if (finish != null)
            finish();
    }

    private void OnDestroy()
    {
        // Closing on destroy drops the loaded tables along with the object.
        Close();
        // Clears the singleton only if it still points here, so destroying a stale instance leaves
        // a newer one in place.
        if (s_Inst == this)
            s_Inst = null;
    }
}
