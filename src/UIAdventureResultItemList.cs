/*
 * Builds and lays out the row of reward items on the adventure result screen. The Set overloads
 * for a clear ticket and for a game end packet collect REWARD_INFO entries into list_reward_info.
 * They turn positive gold, jewel and token amounts into entries for the configured item ids, then
 * hand the list to Set(List), which hides earlier widgets, sorts the entries and adds each one.
 * AddResultItem reuses or creates a UIItem per slot and tightens the table padding so the row fits
 * limit_width. item_count and the ui_item slots are state shared across these calls.
 */
using I2.Loc;
using JalbeRix;
using static JalbeRix.Protocol;
using JalbeRix.Struct;
using System.Collections.Generic;
using UnityEngine;

public class UIAdventureResultItemList : MonoBehaviour
{
	/// <summary>
	/// Pairs an item table row with a count; tb_item comes straight from the table lookup, and
	/// AddResultItem skips entries where it is null.
	/// </summary>
	public struct REWARD_INFO
	{
		public _TABLE_ITEM tb_item;
		public int count;

		public REWARD_INFO( int _table_index, int _count )
		{
			tb_item = TableManager.Inst.m_TABLE_ITEM.Find( _table_index );
			count = _count;
		}

		public REWARD_INFO( _REWARD reward )
		{
			tb_item = TableManager.Inst.m_TABLE_ITEM.Find( reward.nItemID );
			count = reward.nCount;
		}

		/// <summary>
		/// Returns the count only for item id 1500000 and 0 for any other reward.
		/// </summary>
		static public int GetItemGold( _REWARD reward )
		{
			if( reward.nItemID == 1500000 )
			{
				return reward.nCount;
			}
			return 0;
		}
	}

	/// <summary>
	/// True once the last Set call has gathered at least one entry.
	/// </summary>
	public bool is_valid { get { return list_reward_info.Count > 0; } }

	public UILabel		txt_count;
	/// <summary>
	/// Fixed slot array; once all seven default slots are filled, AddResultItem drops any further
	/// entries.
	/// </summary>
	public UIItem[]		ui_item = new UIItem[7];
	public UITable		table_items;
	public int			padding_x = 20;
	public int			limit_width = 600;

	public int			drop_gold_item_index	= 1500001; // 몬스터 드랍 골드
	public int			guild_gold_item_index	= 1500002; // 길드 베틀 골드
	public int			siege_gold_item_index	= 1500003; // 정벌전 골드
	public int			siege_jewel_item_index	= 1500004; // 정벌전 보석
	public int			vip_gold_item_index		= 1500005; // VIP 보너스 골드
	public int			guild_symbol_index		= 1500101; // 문장 아이템

	public UISequentialActiver ui_sequential_activer = null;
	/// <summary>
	/// Number of slots filled by AddResultItem since the last Set(List); it also bounds which slots
	/// the next Set(List) hides.
	/// </summary>
	private int			item_count = 0;

	private List< REWARD_INFO > list_reward_info = new List<REWARD_INFO>();

	/// <summary>
	/// An entry with a null tb_item compares as equal to anything. Otherwise ties on grade fall to
	/// the localized name, then to count, so two stacks of the same item show the bigger one first.
	/// </summary>
	public static int RewardSort( REWARD_INFO a, REWARD_INFO b )
	{
		if( a.tb_item == null || b.tb_item == null )
			return 0;

		int result;

		// 내림차순
		result = b.tb_item.dwGrade.CompareTo(a.tb_item.dwGrade);
		if( result != 0 )
			return result;

		// 오름차순
		result = string.Compare(ScriptLocalization.Get(a.tb_item.szItemName), ScriptLocalization.Get(b.tb_item.szItemName));
		if( result != 0 )
			return result;

		// 내림차순
		return b.count.CompareTo(a.count);
	}

	public void SetCount( int count )
	{
		if( txt_count )
		{
			txt_count.text = StringMng.GetLoopCountString( count );
		}
	}

	public void Set( _CLEARTICKET_DATA RewardData )
	{
		// Cleared first so is_valid reflects only this ticket; an absent or empty reward array
		// returns with the list empty.
		list_reward_info.Clear();

		if( RewardData == null || RewardData.RewardItem == null || RewardData.RewardItem.Length == 0 )
		{
			return;
		}
		for( int i = 0; i < RewardData.RewardItem.Length; i++ )
		{
			// Entries with item id 0 or below are left out.
			if( 0 < RewardData.RewardItem[i].nItemID )
			{
				list_reward_info.Add( new REWARD_INFO( RewardData.RewardItem[i] ) );
			}
		}

		// Each gold amount becomes an entry only when positive, using the configurable item ids
		// declared above.
		if( 0 < RewardData.nVIPGold )
		{
			list_reward_info.Add( new REWARD_INFO( vip_gold_item_index, RewardData.nVIPGold ) );
		}

		if( 0 < RewardData.nDropGold )
		{
			list_reward_info.Add( new REWARD_INFO( drop_gold_item_index, RewardData.nDropGold ) );
		}

		if( 0 < RewardData.nGuildGold )
		{
			list_reward_info.Add( new REWARD_INFO( guild_gold_item_index, RewardData.nGuildGold ) );
		}

		Set( list_reward_info );
	}

	public void Set( _PACKET_SERVER_CLIENT_GAME_END RecvPacket, int siege_gold, int siege_jewel )
	{
		list_reward_info.Clear();

		// Reads the first nDropCount drops and nRewardCount rewards from GameDataMng, which must
		// already hold at least that many; the boss drop is always added between them.
		for( int i = 0; i < (int)RecvPacket.nDropCount; i++ )
		{
			list_reward_info.Add( new REWARD_INFO( SingletonBase<GameDataMng>.Inst.DropItem[i] ) );
		}

		list_reward_info.Add( new REWARD_INFO( SingletonBase<GameDataMng>.Inst.BossDropItem ) );

		for( int i = 0; i < (int)RecvPacket.nRewardCount; i++ )
		{
			list_reward_info.Add( new REWARD_INFO( SingletonBase<GameDataMng>.Inst.Reward[i] ) );
		}

		if( 0 < RecvPacket.nVIPGold )
		{
			list_reward_info.Add( new REWARD_INFO( vip_gold_item_index, RecvPacket.nVIPGold ) );
		}

		if( 0 < RecvPacket.nDropGold )
		{
			list_reward_info.Add( new REWARD_INFO( drop_gold_item_index, RecvPacket.nDropGold ) );
		}

		if( 0 < RecvPacket.nGuildGold )
		{
			list_reward_info.Add( new REWARD_INFO( guild_gold_item_index, RecvPacket.nGuildGold ) );
		}

		if( 0 < siege_gold )
		{
			list_reward_info.Add( new REWARD_INFO( siege_gold_item_index, siege_gold ) );
		}

		if( 0 < siege_jewel )
		{
			list_reward_info.Add( new REWARD_INFO( siege_jewel_item_index, siege_jewel ) );
		}

		if( 0 < RecvPacket.nToken )
		{
			// Adds one separate guild symbol entry per token rather than one entry with a count.
			for( int i = 0; i < RecvPacket.nToken; i++ )
			{
				list_reward_info.Add( new REWARD_INFO( guild_symbol_index, 1 ) );
			}
		}

		// The argument here is the field itself, so Set(List) sorts it in place.
		Set( list_reward_info );
	}

	/// <summary>
	/// The parameter shadows the field. Only the first item_count slots are hidden, which covers
	/// everything the previous call showed; the widgets are kept for reuse.
	/// </summary>
	public void Set( List< REWARD_INFO > list_reward_info )
	{
		// 모두 숨김
		for( int i = 0; i < item_count; i++ )
		{
			if( ui_item[i] != null )
			{
				ui_item[i].gameObject.SetActive( false );
			}
		}
		item_count = 0;

		// Sorting happens before adding, so when there are more entries than slots, the
		// lowest-ranked entries are the ones dropped.
		list_reward_info.Sort( RewardSort );
		if( ui_sequential_activer )
		{
			// Rebuilt from scratch, then refilled in the same order as the items are added below.
			ui_sequential_activer.list_active.Clear();
		}

		for( int i = 0; i < list_reward_info.Count; ++i )
		{
            // 튜토리얼, 신규 아이템 한번에 뿌릴시 상급 장비 얻어도 뺵판넬이 비활성화된걸로 보이는 증상 수정
            if (SingletonBase<GameDataMng>.Inst.my_player.tutorial_equip_new_item == 0)
            {
                if (list_reward_info[i].tb_item != null)
                {
                    // While the tutorial counter is 0, any equippable item needing more than 1
                    // soul sets the tutorial's high grade flag.
                    if (list_reward_info[i].tb_item.dwCanEquip == 1)
                    {
                        if (list_reward_info[i].tb_item.dwReqSoul > 1)
                        {
                            SingletonBase<TutorialMng>.Inst.bIsGetHighGradeItem = true;
                        }
                    }
                }
            }
           
			AddResultItem( list_reward_info[i] );
		}
	}

	public void AddResultItem( REWARD_INFO reward_info )
	{
		if( table_items == null || reward_info.tb_item == null )
		{
			return;
		}

		// Caps the row at the slot array length; extra rewards are skipped without notice.
		if( item_count >= ui_item.Length )
		{
			return;
		}

		int widget_widht = 0;

		// Slots are created from the prefab on first use and reused by later calls.
		if( ui_item[item_count] == null )
		{
			ui_item[item_count] = Util.InstantiateComponent<UIItem>( "UI/Prefab/Game/UIResultItem.prefab" );
		}

		if( ui_item[item_count] == null )
		{
			return;
		}

		NGUITools.SetChild( table_items.gameObject, ui_item[item_count].gameObject );

		ui_item[item_count].Init( reward_info.tb_item, reward_info.count );

		// Only the item just added is measured, and its width is multiplied by item_count, so all
		// result items are taken to be the same width.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds( ui_item[item_count].transform, true );

		widget_widht = (int)bounds.size.x;

		// 시퀀셜 엑티브
		if( ui_sequential_activer )
		{
			ui_sequential_activer.list_active.Add( ui_item[item_count].gameObject );
		}

		item_count++;

		int total_widget_width = item_count * widget_widht;

		if( total_widget_width <= limit_width )
		{
			padding_x = 0;
		}
		else
		{
			// The overflow is spread over the gaps between items; for example 7 items 100 wide
			// make 700 against a limit of 600, so padding is -(100 / 6) = -16 with integer
			// division. This overwrites the padding_x field, replacing any value set in the
			// inspector.
			padding_x = -(( total_widget_width - limit_width ) / ( item_count - 1 ));
		}

		table_items.padding.x = padding_x;

		// Reposition applies the new padding to every child, not just the new one.
		table_items.Reposition();
	}

	/// <summary>
	/// Adds item 1500000 with count 100 directly, bypassing the sort and the hiding done in
	/// Set(List).
	/// </summary>
	[ContextMenu("AddTest")]
	public void AddTest()
	{
		REWARD_INFO info = new REWARD_INFO( 1500000, 100 );
		AddResultItem( info );
	}
}
