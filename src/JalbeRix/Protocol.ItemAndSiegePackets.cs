/*
 * Defines the message classes a client and server exchange for item, monster and avatar swaps,
 * equipping, buying, selling, crafting and slot expansion, and for siege guard and trap upgrades.
 * Each operation has a CLIENT_SERVER request class and a SERVER_CLIENT reply class. Every class
 * starts with an int nID that its constructor sets from a matching _ID constant on Protocol, so a
 * new instance already names its message type. Every reply puts an int nReturnCode right after
 * nID, then mostly repeats the request's fields alongside updated balances or data records. All
 * classes use sequential layout with one-byte packing, so declaration order is field order and no
 * padding is inserted between fields.
 */
using System;
using System.Runtime.InteropServices;

namespace JalbeRix
{
	public partial class Protocol
	{
		/// <summary>
		/// Request carrying a slot number and two monster serials as four consecutive ints, 16
		/// bytes in the packed layout; here nSlot comes before the serials, while the monster equip
		/// requests put nSerial first.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SWAP_MONSTER
		{
			public 			int							nID;
			public			int							nSlot;
			public			int							nMonsterSerial;
			public			int							nChangeMonsterSerial;
			public _PACKET_CLIENT_SERVER_SWAP_MONSTER()
			{
				// Setting nID in the constructor means senders fill in only the payload fields;
				// assigning nID afterwards would give the object another message's identifier.
				nID = _PACKET_CLIENT_SERVER_SWAP_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Because nReturnCode sits between nID and the repeated request fields, nSlot is at byte
		/// offset 8 here rather than 4 as in the request; the reply totals 20 bytes of ints.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SWAP_MONSTER
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nSlot;
			public			int							nMonsterSerial;
			public			int							nChangeMonsterSerial;
			public _PACKET_SERVER_CLIENT_SWAP_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_SWAP_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Request carrying two avatar serials, 12 bytes of ints including nID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SWAP_AVATAR
		{
			public 			int							nID;
			public			int							nSerial;
			public			int							nChangeSerial;
			public _PACKET_CLIENT_SERVER_SWAP_AVATAR()
			{
				nID = _PACKET_CLIENT_SERVER_SWAP_AVATAR_ID;
			}
		}
		
		/// <summary>
		/// Reply repeating both serials after the return code, so nSerial is at offset 8 and
		/// nChangeSerial at 12.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SWAP_AVATAR
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nSerial;
			public			int							nChangeSerial;
			public _PACKET_SERVER_CLIENT_SWAP_AVATAR()
			{
				nID = _PACKET_SERVER_CLIENT_SWAP_AVATAR_ID;
			}
		}
		
		/// <summary>
		/// Request whose only payload is a count, 8 bytes in total.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_ITEM_SLOT
		{
			public 			int							nID;
			public			int							nCount;
			public _PACKET_CLIENT_SERVER_ITEM_SLOT()
			{
				nID = _PACKET_CLIENT_SERVER_ITEM_SLOT_ID;
			}
		}
		
		/// <summary>
		/// Reply with two values after the return code, nCash and nItemMax; the monster-slot reply
		/// further down uses the same shape with nMonsterMax.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_ITEM_SLOT
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nCash;
			public			int							nItemMax;
			public _PACKET_SERVER_CLIENT_ITEM_SLOT()
			{
				nID = _PACKET_SERVER_CLIENT_ITEM_SLOT_ID;
			}
		}
		
		/// <summary>
		/// Same field list as the unequip request (nType, nSerial, nItemSerial), so only nID tells
		/// the two messages apart.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_EQUIP_ITEM
		{
			public 			int							nID;
			public			int							nType;
			public			int							nSerial;
			public			int							nItemSerial;
			public _PACKET_CLIENT_SERVER_EQUIP_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_EQUIP_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Reply layout matches the unequip reply field for field; only nID differs.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_EQUIP_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nType;
			public			int							nSerial;
			public			int							nItemSerial;
			public _PACKET_SERVER_CLIENT_EQUIP_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_EQUIP_ITEM_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_UNEQUIP_ITEM
		{
			public 			int							nID;
			public			int							nType;
			public			int							nSerial;
			public			int							nItemSerial;
			public _PACKET_CLIENT_SERVER_UNEQUIP_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_UNEQUIP_ITEM_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_UNEQUIP_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nType;
			public			int							nSerial;
			public			int							nItemSerial;
			public _PACKET_SERVER_CLIENT_UNEQUIP_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_UNEQUIP_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Request carrying a shop ID and a nickname buffer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_BUY_ITEM
		{
			public 			int							nID;
			public			int							nShopID;
			/// <summary>
			/// The initializer fixes this buffer at 25 bytes, and the reply declares the same
			/// length, so a value copied from request to reply fits without truncation.
			/// </summary>
			public			byte[]						szNickName					= new byte[25];
			public _PACKET_CLIENT_SERVER_BUY_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_BUY_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Largest reply in this group. After the return code and the repeated shop ID and
		/// nickname, it carries seven int balances, a 60-entry LimitData table, three arena ints,
		/// three single records, two 11-entry sequences, a 109-entry material table, five siege
		/// records and five time values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_BUY_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nShopID;
			public			byte[]						szNickName					= new byte[25];
			public			int							nCash;
			public			int							nGold;
			public			int							nTicket;
			public			int							nSocial;
			public			int							nTicketMax;
			public			int							nVipShopPoint;
			public			int							nRecomposePoint;
			public			Struct._LIMIT_DATA[]		LimitData					= new Struct._LIMIT_DATA[60];
			public			int							nArenaTicket;
			public			int							nArenaTicketTime;
			public			int							nArenaID;
			/// <summary>
			/// Single records are created by field initializers, so they already exist before the
			/// constructor body runs; only the arrays need filling there.
			/// </summary>
			public			Struct._ITEM_DATA			ItemData					= new Struct._ITEM_DATA();
			public			Struct._MONSTER_DATA		MonsterData					= new Struct._MONSTER_DATA();
			public			Struct._COSTUME_DATA		CostumeData					= new Struct._COSTUME_DATA();
			public Struct._ITEM_DATA[]			ItemDataSequence			= new Struct._ITEM_DATA[11];
			public Struct._MONSTER_DATA[]		MonsterSequence				= new Struct._MONSTER_DATA[11];
			public Struct._MATERIAL_DATA[]		MaterialData				= new Struct._MATERIAL_DATA[109];
			public Struct._SIEGE_GUARD_DATA		SiegeGuardData				= new Struct._SIEGE_GUARD_DATA();
			public Struct._SIEGE_TRAP_DATA		SiegeTrapData				= new Struct._SIEGE_TRAP_DATA();
			public Struct._SIEGE_SERVANT_DATA	SiegeServantData			= new Struct._SIEGE_SERVANT_DATA();
			public Struct._SIEGE_ORDNANCE_DATA	SiegeOrdnanceData			= new Struct._SIEGE_ORDNANCE_DATA();
			public Struct._SIEGEWAR_DATA		SiegeWarData				= new Struct._SIEGEWAR_DATA();
			public			int					nTicketTime;
			public			int					nExpTime;
			public			int					nFreeMonster_Time;
			public			int					nFreeItem_Time;
			public int							nEventCashTime;

			public _PACKET_SERVER_CLIENT_BUY_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_BUY_ITEM_ID;
				// Each loop bound repeats its array's length (60, 11, 11, 109). If an initializer
				// length changes without its loop, the loop either throws IndexOutOfRangeException
				// or leaves trailing elements at their default value.
				for(int i=0; i<60; i++)
				{
					LimitData[i] 			= new Struct._LIMIT_DATA();
				}
				for(int i=0; i<11; i++)
				{
					ItemDataSequence[i]		= new Struct._ITEM_DATA();
				}
				for(int i=0; i<11; i++)
				{
					MonsterSequence[i]		= new Struct._MONSTER_DATA();
				}
				for(int i=0; i<109; i++)
				{
					MaterialData[i] 		= new Struct._MATERIAL_DATA();
				}
			}
		}
		
		/// <summary>
		/// Request listing the serials to sell.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SELL_ITEM
		{
			public 			int							nID;
			/// <summary>
			/// Capacity is fixed at 210 serials; entries the sender does not set stay 0, the
			/// default for a new int array.
			/// </summary>
			public			int[]						nSerial = new int[210];
			public _PACKET_CLIENT_SERVER_SELL_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_SELL_ITEM_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SELL_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nGold;
			/// <summary>
			/// The reply repeats a 210-entry serial array after nReturnCode and nGold, so the array
			/// starts at byte offset 12.
			/// </summary>
			public			int[]						nSerial = new int[210];
			public _PACKET_SERVER_CLIENT_SELL_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_SELL_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Request naming one serial; its reply adds nCount after repeating that serial.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_USE_ITEM
		{
			public 			int							nID;
			public			int							nSerial;
			public _PACKET_CLIENT_SERVER_USE_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_USE_ITEM_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_USE_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nSerial;
			public			int							nCount;
			public _PACKET_SERVER_CLIENT_USE_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_USE_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Request naming the item to enchant, a money type and up to ten material serials.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_ENCHANT_ITEM
		{
			public 			int							nID;
			/// <summary>
			/// This field's width follows the underlying type of Enum.eMONEYTYPE, so changing that
			/// enum's base type shifts the offset of every field after it here and in the other
			/// requests that carry it.
			/// </summary>
			public Enum.eMONEYTYPE						    eMoneyType;
			public			int							nItemSerial;
			/// <summary>
			/// Ten material slots; unused entries remain 0 from the array default.
			/// </summary>
			public			int[]						nMaterialSerial				= new int[10];
			public _PACKET_CLIENT_SERVER_ENCHANT_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_ENCHANT_ITEM_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_ENCHANT_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nCash;
			public			int							nGold;
			public			int							nItemSerial;
			public			int							nEnchant;
			public			int							nPoint;
			public			int[]						nMaterialSerial				= new int[10];
			public _PACKET_SERVER_CLIENT_ENCHANT_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_ENCHANT_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Request with a money type, an item serial and a tutorial flag.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_MAKE_ITEM
		{
			public 			int							nID;
			public Enum.eMONEYTYPE						eMoneyType;
			public			int							nItemSerial;
			/// <summary>
			/// Despite the n prefix this field is a bool, and the reply declares its matching field
			/// as bool too.
			/// </summary>
			public           bool						nTutorial;
			public _PACKET_CLIENT_SERVER_MAKE_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_MAKE_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Reply carrying the tutorial flag, a created item record, the 109-entry material table
		/// and one limit record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_MAKE_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			bool						nTutorial;
			public			Struct._ITEM_DATA			ItemData					= new Struct._ITEM_DATA();
			public Struct._MATERIAL_DATA[]		MaterialData				= new Struct._MATERIAL_DATA[109];
			/// <summary>
			/// Unlike the buy and skill-reset replies, LimitData here is a single record, not a
			/// 60-entry table, and it is built by its initializer.
			/// </summary>
			public			Struct._LIMIT_DATA			LimitData					= new Struct._LIMIT_DATA();
			public _PACKET_SERVER_CLIENT_MAKE_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_MAKE_ITEM_ID;
				// Fills all 109 material entries so none keeps its default value.
				for(int i=0; i<109; i++)
				{
					MaterialData[i] 		= new Struct._MATERIAL_DATA();
				}
			}
		}
		
		/// <summary>
		/// Same field list as the compose request (nID, eMoneyType, nItemSerial); only nID
		/// distinguishes them.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_UPGRADE_ITEM
		{
			public 			int							nID;
			public Enum.eMONEYTYPE						eMoneyType;
			public			int							nItemSerial;
			public _PACKET_CLIENT_SERVER_UPGRADE_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_UPGRADE_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Reply with cash and gold after the return code, then the item serial and a full ItemData
		/// record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_UPGRADE_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nCash;
			public			int							nGold;
			public			int							nItemSerial;
			public			Struct._ITEM_DATA			ItemData					= new Struct._ITEM_DATA();
			public _PACKET_SERVER_CLIENT_UPGRADE_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_UPGRADE_ITEM_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COMPOSE_ITEM
		{
			public 			int							nID;
			public Enum.eMONEYTYPE						eMoneyType;
			public			int							nItemSerial;
			public _PACKET_CLIENT_SERVER_COMPOSE_ITEM()
			{
				nID = _PACKET_CLIENT_SERVER_COMPOSE_ITEM_ID;
			}
		}
		
		/// <summary>
		/// Reply with cash, gold, a full item record and the 109-entry material table, filled in
		/// the constructor below.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COMPOSE_ITEM
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nCash;
			public			int							nGold;
			public			Struct._ITEM_DATA			ItemData					= new Struct._ITEM_DATA();
			public Struct._MATERIAL_DATA[]		MaterialData				= new Struct._MATERIAL_DATA[109];
			public _PACKET_SERVER_CLIENT_COMPOSE_ITEM()
			{
				nID = _PACKET_SERVER_CLIENT_COMPOSE_ITEM_ID;
				for(int i=0; i<109; i++)
				{
					MaterialData[i] 		= new Struct._MATERIAL_DATA();
				}
			}
		}
		
		/// <summary>
		/// Request with no payload beyond nID, so constructing it is all a sender has to do.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_ITEM_BOOK
		{
			public 			int							nID;
			public _PACKET_CLIENT_SERVER_ITEM_BOOK()
			{
				nID = _PACKET_CLIENT_SERVER_ITEM_BOOK_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_ITEM_BOOK
		{
			public 			int							nID;
			public			int							nReturnCode;
			/// <summary>
			/// Holds 15000 ints, 60000 bytes of array data and by far the largest field in this
			/// group; every entry is 0 until written.
			/// </summary>
			public			int[]						nItemBook					= new int[15000];
			public _PACKET_SERVER_CLIENT_ITEM_BOOK()
			{
				nID = _PACKET_SERVER_CLIENT_ITEM_BOOK_ID;
			}
		}
		
		/// <summary>
		/// Request carrying a shop ID, two fixed byte buffers and an unsigned friend ID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_VERIFY_IAB
		{
			public 			int							nID;
			public			int							nShopID;
			/// <summary>
			/// Fixed at 512 bytes by the initializer, while the purchase-info buffer below is fixed
			/// at 5120; content longer than either buffer cannot fit.
			/// </summary>
			public			byte[]						szSignature					= new byte[512];
			public			byte[]						szPurchaseInfo				= new byte[5120];
			/// <summary>
			/// Unlike the other identifier fields in this group, this one is unsigned.
			/// </summary>
			public			uint 						dwFriendID;
			public _PACKET_CLIENT_SERVER_VERIFY_IAB()
			{
				nID = _PACKET_CLIENT_SERVER_VERIFY_IAB_ID;
			}
		}
		
		/// <summary>
		/// Reply with ten int limits and balances after the return code, then a 250-entry quest
		/// table, a 6-entry arena table, two more ints and a costume record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_VERIFY_IAB
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nShopID;
			public			int							nCash;
			public			int							nVipPoint;
			public			int							nVipFirst;
			public			int							nMonsterMax;
			public			int							nItemMax;
			public			int							nMaxItemSlot;
			public			int							nMaxMonsterSlot;
			public			int							nMaxHeroTicket;
			public			int							nMaxTeamTicket;
			public Struct._QUEST_DATA[]	QuestData = new Struct._QUEST_DATA[250];
			public Struct._ARENA_DATA[]	ArenaData = new Struct._ARENA_DATA[6];
			public	int								nCostumeMax;
			public	int								nVipShopPoint;
			public Struct._COSTUME_DATA			CostumeData = new Struct._COSTUME_DATA();
			public _PACKET_SERVER_CLIENT_VERIFY_IAB()
			{
				nID = _PACKET_SERVER_CLIENT_VERIFY_IAB_ID;
				// Both loops must match the array lengths of 250 and 6 set in the initializers
				// above.
				for(int i=0; i<250; i++)
				{
					QuestData[i] = new Struct._QUEST_DATA();
				}
				for(int i=0; i<6; i++)
				{
					ArenaData[i] = new Struct._ARENA_DATA();
				}
			}
		}
		
		/// <summary>
		/// Request naming an item and four skill option values.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_ITEM_SKILL_RESET
		{
			public 			int							nID;
			public			int							nItemSerial;
			/// <summary>
			/// Four option entries; entries left unset stay 0.
			/// </summary>
			public			int[]						nSkillOption				= new int[4];
			public _PACKET_CLIENT_SERVER_ITEM_SKILL_RESET()
			{
				nID = _PACKET_CLIENT_SERVER_ITEM_SKILL_RESET_ID;
			}
		}
		
		/// <summary>
		/// Reply with gold, social and cash values, a 60-entry LimitData table and an item record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_ITEM_SKILL_RESET
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nGold;
			public			int							nSocial;
			public			int							nCash;
			public			Struct._LIMIT_DATA[]		LimitData					= new Struct._LIMIT_DATA[60];
			public			Struct._ITEM_DATA			ItemData					= new Struct._ITEM_DATA();
			public _PACKET_SERVER_CLIENT_ITEM_SKILL_RESET()
			{
				nID = _PACKET_SERVER_CLIENT_ITEM_SKILL_RESET_ID;
				// Same 60-element fill as the buy reply's LimitData loop; the bound must track the
				// initializer length.
				for(int i=0; i<60; i++)
				{
					LimitData[i] 			= new Struct._LIMIT_DATA();
				}
			}
		}
		

		/// <summary>
		/// Request with no payload beyond nID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_UPGRADE_SLOT
		{
			public int		nID;
			public _PACKET_CLIENT_SERVER_SIEGE_UPGRADE_SLOT()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_UPGRADE_SLOT_ID;
			}
		}
		
		/// <summary>
		/// Reply returning the new maximum siege upgrade slot count after the return code.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT
		{
			public int		nID;
			public int		nReturnCode;
			public int		nMaxSiegeUpgradeSlot;
			public _PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_UPGRADE_SLOT_ID;
			}
		}
		
		/// <summary>
		/// Guard upgrade request; the trap upgrade request below has the same fields (nSerial,
		/// nUpgrade).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE
		{
			public int							nID;
			public int							nSerial;
			public int							nUpgrade;
			public _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Reply with gold and jewel values followed by the full guard record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE
		{
			public int							nID;
			public int							nReturnCode;
			public int							nGold;
			public int							nJewel;
			public Struct._SIEGE_GUARD_DATA		SiegeGuardData	= new Struct._SIEGE_GUARD_DATA();
			public _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Same layout as the guard upgrade request; only nID differs.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE
		{
			public int							nID;
			public int							nSerial;
			public int							nUpgrade;
			public _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Mirrors the guard upgrade reply, with a trap record in place of the guard record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE
		{
			public int							nID;
			public int							nReturnCode;
			public int							nGold;
			public int							nJewel;
			public Struct._SIEGE_TRAP_DATA		SiegeTrapData = new Struct._SIEGE_TRAP_DATA();
			public _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Request naming only the serial whose upgrade is being completed.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_COMPLETE
		{
			public int		nID;
			public int		nSerial;
			public _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_COMPLETE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_COMPLETE_ID;
			}
		}
		
		/// <summary>
		/// Reply carrying both the previous serial and upgrade value and the new guard record, so
		/// the receiver has the old and new values together.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_COMPLETE
		{
			public int							nID;
			public int							nReturnCode;
			public int							nOldSerial;
			public int							nOldUpgrade;
			public Struct._SIEGE_GUARD_DATA		SiegeGuardData	= new Struct._SIEGE_GUARD_DATA();
			public _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_COMPLETE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_COMPLETE_ID;
			}
		}
		
		/// <summary>
		/// Trap counterpart of the guard complete request, with identical fields.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_COMPLETE
		{
			public int		nID;
			public int		nSerial;
			public _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_COMPLETE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_COMPLETE_ID;
			}
		}
		
		/// <summary>
		/// Same layout as the guard complete reply, with the new trap record in place of the guard
		/// record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_COMPLETE
		{
			public int							nID;
			public int							nReturnCode;
			public int							nOldSerial;
			public int							nOldUpgrade;
			public Struct._SIEGE_TRAP_DATA		SiegeTrapData = new Struct._SIEGE_TRAP_DATA();
			public _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_COMPLETE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_COMPLETE_ID;
			}
		}
		
		/// <summary>
		/// Immediate-upgrade request, with the same single serial field as the complete request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_NOW
		{
			public int		nID;
			public int		nSerial;
			public _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_NOW()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_GUARD_UPGRADE_NOW_ID;
			}
		}
		
		/// <summary>
		/// Compared with the complete reply, nCash comes before the old values, which moves
		/// nOldSerial from offset 8 to 12 and nOldUpgrade from 12 to 16.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_NOW
		{
			public int								nID;
			public int								nReturnCode;
			public int								nCash;
			public int								nOldSerial;
			public int								nOldUpgrade;
			public Struct._SIEGE_GUARD_DATA			SiegeGuardData	= new Struct._SIEGE_GUARD_DATA();
			public _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_NOW()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_GUARD_UPGRADE_NOW_ID;
			}
		}
		
		/// <summary>
		/// Trap counterpart of the immediate guard upgrade request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_NOW
		{
			public int		nID;
			public int		nSerial;
			public _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_NOW()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_TRAP_UPGRADE_NOW_ID;
			}
		}
		
		/// <summary>
		/// Trap counterpart of the immediate guard reply; nCash again comes before the old serial
		/// and upgrade.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_NOW
		{
			public int							nID;
			public int							nReturnCode;
			public int							nCash;
			public int							nOldSerial;
			public int							nOldUpgrade;
			public Struct._SIEGE_TRAP_DATA		SiegeTrapData = new Struct._SIEGE_TRAP_DATA();
			public _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_NOW()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_TRAP_UPGRADE_NOW_ID;
			}
		}
		
		
		/// <summary>
		/// Monster slot request, identical in shape to the item slot request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_MONSTER_SLOT
		{
			public 			int							nID;
			public			int							nCount;
			public _PACKET_CLIENT_SERVER_MONSTER_SLOT()
			{
				nID = _PACKET_CLIENT_SERVER_MONSTER_SLOT_ID;
			}
		}
		
		/// <summary>
		/// Reply returning cash and the monster maximum, parallel to nItemMax in the item slot
		/// reply.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_MONSTER_SLOT
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nCash;
			public			int							nMonsterMax;
			public _PACKET_SERVER_CLIENT_MONSTER_SLOT()
			{
				nID = _PACKET_SERVER_CLIENT_MONSTER_SLOT_ID;
			}
		}
		
		/// <summary>
		/// Here nSerial comes before nSlot, the reverse of the order in the monster swap request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_EQUIP_MONSTER
		{
			public 			int							nID;
			public			int							nSerial;
			public			int							nSlot;
			public _PACKET_CLIENT_SERVER_EQUIP_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_EQUIP_MONSTER_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_EQUIP_MONSTER
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nSerial;
			public			int							nSlot;
			public _PACKET_SERVER_CLIENT_EQUIP_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_EQUIP_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Same fields as the equip monster request; only nID tells them apart.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER
		{
			public 			int							nID;
			public			int							nSerial;
			public			int							nSlot;
			public _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_UNEQUIP_MONSTER_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nSerial;
			public			int							nSlot;
			public _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_UNEQUIP_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Takes a single material serial, unlike the item enchant request's ten-entry array; the
		/// compose monster request has the same field list.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_ENCHANT_MONSTER
		{
			public 			int							nID;
			public Enum.eMONEYTYPE						eMoneyType;
			public			int							nMonsterSerial;
			public			int							nMaterialSerial;
			public _PACKET_CLIENT_SERVER_ENCHANT_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_ENCHANT_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Reply returning balances, the monster serial, the new enchant values and the consumed
		/// material serial.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_ENCHANT_MONSTER
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nCash;
			public			int							nGold;
			public			int							nMonsterSerial;
			public			int							nEnchant;
			public			int							nEnchantPoint;
			public			int							nMaterialSerial;
			public _PACKET_SERVER_CLIENT_ENCHANT_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_ENCHANT_MONSTER_ID;
			}
		}
		
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COMPOSE_MONSTER
		{
			public 			int							nID;
			public Enum.eMONEYTYPE						eMoneyType;
			public			int							nMonsterSerial;
			public			int							nMaterialSerial;
			public _PACKET_CLIENT_SERVER_COMPOSE_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_COMPOSE_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Instead of enchant values, this reply returns cash, gold, the material serial and a full
		/// MonsterData record built by its initializer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COMPOSE_MONSTER
		{
			public 			int							nID;
			public			int							nReturnCode;
			public			int							nCash;
			public			int							nGold;
			public			int							nMaterialSerial;
			public			Struct._MONSTER_DATA		MonsterData	= new Struct._MONSTER_DATA();
			public _PACKET_SERVER_CLIENT_COMPOSE_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_COMPOSE_MONSTER_ID;
			}
		}
	}
}
