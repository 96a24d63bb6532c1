/*
 * Declares the byte layouts of request packets (names with CLIENT_SERVER) and reply packets (names
 * with SERVER_CLIENT) as nested classes of Protocol. Every class uses sequential layout with Pack
 * = 1, so when marshaled its fields sit in declaration order with no padding, and moving or
 * retyping a field changes the bytes. Except for the ROULETTE class at the end, each constructor
 * writes the matching _ID constant of Protocol into nID, the first field, so a new instance
 * already carries its packet identifier. Most replies place nReturnCode right after nID, but the
 * COSTUME_SHOW and DEC_DUR replies do not. Fixed-size arrays are marshaled inline, so each packet
 * has one constant size.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace JalbeRix
{
	public partial class Protocol {
		/// <summary>
		/// Request with a fixed block of 128 monster serials; marshaled size is 4 + 128 × 4 = 516
		/// bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SELL_MONSTER
		{
			/// <summary>
			/// Set by the constructor and never changed here; since it is the first field, its four
			/// bytes always open the marshaled packet.
			/// </summary>
			public int nID;

			/// <summary>
			/// ByValArray marshals the array inline as exactly SizeConst elements, so the
			/// initializer length must stay equal to 128 to keep the array and the marshaled block
			/// the same length.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public int[] nSerial = new int[128];

			public _PACKET_CLIENT_SERVER_SELL_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_SELL_MONSTER_ID;
			}
		}

		/// <summary>
		/// Reply to the sell request: three ints followed by the same 128-serial block, so 12 + 512
		/// = 524 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SELL_MONSTER
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			/// <summary>
			/// Same 128-slot size as the request's array, so the reply can hold every serial the
			/// request had room for.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public int[] nSerial = new int[128];

			public _PACKET_SERVER_CLIENT_SELL_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_SELL_MONSTER_ID;
			}
		}

		/// <summary>
		/// Carries nothing but its identifier, 4 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_MONSTER_BOOK
		{
			public int nID;

			public _PACKET_CLIENT_SERVER_MONSTER_BOOK()
			{
				nID = _PACKET_CLIENT_SERVER_MONSTER_BOOK_ID;
			}
		}

		/// <summary>
		/// The largest reply here: 8 bytes of header plus 1000 ints, 4 + 4 + 4000 = 4008 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_MONSTER_BOOK
		{
			public int nID;
			public int nReturnCode;
			/// <summary>
			/// Inline block of 1000 ints, 4000 bytes; changing SizeConst changes the packet size
			/// and must match the other side of the connection.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
			public int[] nMonsterBook = new int[1000];

			public _PACKET_SERVER_CLIENT_MONSTER_BOOK()
			{
				nID = _PACKET_SERVER_CLIENT_MONSTER_BOOK_ID;
			}
		}

		/// <summary>
		/// Request made of nID, a money type and one monster serial, 12 bytes if the enum is
		/// marshaled as 4 bytes as declared.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_RECOMPOSE_MONSTER
		{
			public int nID;
			/// <summary>
			/// UnmanagedType.I4 fixes the enum at four bytes on the wire, whatever underlying type
			/// the enum is declared with.
			/// </summary>
			[MarshalAs(UnmanagedType.I4)]
			public Enum.eMONEYTYPE eMoneyType;
			public int nMonsterSerial;

			public _PACKET_CLIENT_SERVER_RECOMPOSE_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_RECOMPOSE_MONSTER_ID;
			}
		}

		/// <summary>
		/// Reply carrying the return code, three ints of balances and points, then a monster record
		/// and a limit record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER
		{
			public int nID;
			public int nReturnCode;
			public int nCash;
			public int nGold;
			public int nRecomposePoint;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._MONSTER_DATA MonsterData = new Struct._MONSTER_DATA();
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._LIMIT_DATA LimitData = new Struct._LIMIT_DATA();

			public _PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_RECOMPOSE_MONSTER_ID;
			}
		}

		/// <summary>
		/// Request naming a type, a serial and a costume serial, 16 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_EQUIP_COSTUME
		{
			public int nID;
			public int nType;
			public int nSerial;
			public int nCostumeSerial;

			public _PACKET_CLIENT_SERVER_EQUIP_COSTUME()
			{
				nID = _PACKET_CLIENT_SERVER_EQUIP_COSTUME_ID;
			}
		}

		/// <summary>
		/// Reply that repeats the request's nType, nSerial and nCostumeSerial in the same order,
		/// shifted by the nReturnCode inserted after nID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_EQUIP_COSTUME
		{
			public int nID;
			public int nReturnCode;
			public int nType;
			public int nSerial;
			public int nCostumeSerial;

			public _PACKET_SERVER_CLIENT_EQUIP_COSTUME()
			{
				nID = _PACKET_SERVER_CLIENT_EQUIP_COSTUME_ID;
			}
		}

		/// <summary>
		/// Same four-int layout as the equip request; only the value stamped into nID tells the two
		/// apart.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_UNEQUIP_COSTUME
		{
			public int nID;
			public int nType;
			public int nSerial;
			public int nCostumeSerial;

			public _PACKET_CLIENT_SERVER_UNEQUIP_COSTUME()
			{
				nID = _PACKET_CLIENT_SERVER_UNEQUIP_COSTUME_ID;
			}
		}

		/// <summary>
		/// Same five-int layout as the equip reply, again told apart only by nID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_UNEQUIP_COSTUME
		{
			public int nID;
			public int nReturnCode;
			public int nType;
			public int nSerial;
			public int nCostumeSerial;

			public _PACKET_SERVER_CLIENT_UNEQUIP_COSTUME()
			{
				nID = _PACKET_SERVER_CLIENT_UNEQUIP_COSTUME_ID;
			}
		}

		/// <summary>
		/// Request with one monster ID after nID, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COMPOSE_SUCCESS
		{
			public int nID;
			public int nMonsterID;

			public _PACKET_CLIENT_SERVER_COMPOSE_SUCCESS()
			{
				nID = _PACKET_CLIENT_SERVER_COMPOSE_SUCCESS_ID;
			}
		}

		/// <summary>
		/// Reply of just the identifier and a return code, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COMPOSE_SUCCESS
		{
			public int nID;
			public int nReturnCode;

			public _PACKET_SERVER_CLIENT_COMPOSE_SUCCESS()
			{
				nID = _PACKET_SERVER_CLIENT_COMPOSE_SUCCESS_ID;
			}
		}

		/// <summary>
		/// Request with a count after nID, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COSTUME_SLOT
		{
			public int nID;
			public int nCount;

			public _PACKET_CLIENT_SERVER_COSTUME_SLOT()
			{
				nID = _PACKET_CLIENT_SERVER_COSTUME_SLOT_ID;
			}
		}

		/// <summary>
		/// Reply with return code, a cash value and a costume maximum, 16 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COSTUME_SLOT
		{
			public int nID;
			public int nReturnCode;
			public int nCash;
			public int nCostumeMax;

			public _PACKET_SERVER_CLIENT_COSTUME_SLOT()
			{
				nID = _PACKET_SERVER_CLIENT_COSTUME_SLOT_ID;
			}
		}

		/// <summary>
		/// Request with an inline block of 50 serials, smaller than the 128-slot monster blocks: 4
		/// + 200 = 204 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SELL_SIEGE_GUARD
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];

			public _PACKET_CLIENT_SERVER_SELL_SIEGE_GUARD()
			{
				nID = _PACKET_CLIENT_SERVER_SELL_SIEGE_GUARD_ID;
			}
		}

		/// <summary>
		/// Reply of nID, nReturnCode, nGold and 50 serials, 12 + 200 = 212 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SELL_SIEGE_GUARD
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];

			public _PACKET_SERVER_CLIENT_SELL_SIEGE_GUARD()
			{
				nID = _PACKET_SERVER_CLIENT_SELL_SIEGE_GUARD_ID;
			}
		}

		/// <summary>
		/// Byte-for-byte the same layout as the siege guard sell request; nID alone separates them.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SELL_SIEGE_TRAP
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];

			public _PACKET_CLIENT_SERVER_SELL_SIEGE_TRAP()
			{
				nID = _PACKET_CLIENT_SERVER_SELL_SIEGE_TRAP_ID;
			}
		}

		/// <summary>
		/// Same 212-byte layout as the siege guard sell reply.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SELL_SIEGE_TRAP
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];

			public _PACKET_SERVER_CLIENT_SELL_SIEGE_TRAP()
			{
				nID = _PACKET_SERVER_CLIENT_SELL_SIEGE_TRAP_ID;
			}
		}

		/// <summary>
		/// Request with serial, slot and show value, 16 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COSTUME_SHOW
		{
			public int nID;
			public int nSerial;
			public int nSlot;
			public int nCostumeShow;

			public _PACKET_CLIENT_SERVER_COSTUME_SHOW()
			{
				nID = _PACKET_CLIENT_SERVER_COSTUME_SHOW_ID;
			}
		}

		/// <summary>
		/// Unlike most replies in this file, nSerial comes before nReturnCode, so the return code
		/// is the third int (offset 8), not the second.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COSTUME_SHOW
		{
			public int nID;
			public int nSerial;
			public int nReturnCode;
			public int nSlot;
			public int nCostumeShow;

			public _PACKET_SERVER_CLIENT_COSTUME_SHOW()
			{
				nID = _PACKET_SERVER_CLIENT_COSTUME_SHOW_ID;
			}
		}

		/// <summary>
		/// Like the recompose request with one more serial for a material, 16 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_REBIRTH_MONSTER
		{
			public int nID;
			[MarshalAs(UnmanagedType.I4)]
			public Enum.eMONEYTYPE eMoneyType;
			public int nMonsterSerial;
			public int nMaterialSerial;

			public _PACKET_CLIENT_SERVER_REBIRTH_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_REBIRTH_MONSTER_ID;
			}
		}

		/// <summary>
		/// Reply returning the material serial along with balances and a monster record; it has no
		/// recompose point or limit record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_REBIRTH_MONSTER
		{
			public int nID;
			public int nReturnCode;
			public int nCash;
			public int nGold;
			public int nMaterialSerial;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._MONSTER_DATA MonsterData = new Struct._MONSTER_DATA();

			public _PACKET_SERVER_CLIENT_REBIRTH_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_REBIRTH_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Request with a serial and an upgrade value, 12 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE
		{
			public int nID;
			public int nSerial;
			public int nUpgrade;
			
			public _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Reply holding gold and jewel values and one siege servant record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			public int nJewel;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._SIEGE_SERVANT_DATA SiegeServantData = new Struct._SIEGE_SERVANT_DATA();
			
			public _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Same 12-byte layout as the servant upgrade request; nID alone separates them.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE
		{
			public int nID;
			public int nSerial;
			public int nUpgrade;
			
			public _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Mirrors the servant upgrade reply but holds a siege ordnance record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			public int nJewel;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._SIEGE_ORDNANCE_DATA SiegeOrdnanceData = new Struct._SIEGE_ORDNANCE_DATA();
			
			public _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_ID;
			}
		}
		
		/// <summary>
		/// Request with only a serial after nID, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_COMPLETE
		{
			public int nID;
			public int nSerial;
			
			public _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_COMPLETE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_COMPLETE_ID;
			}
		}
		
		/// <summary>
		/// Reply carrying the earlier serial and upgrade value in nOldSerial and nOldUpgrade, ahead
		/// of the servant record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_COMPLETE
		{
			public int nID;
			public int nReturnCode;
			public int nOldSerial;
			public int nOldUpgrade;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._SIEGE_SERVANT_DATA SiegeServantData = new Struct._SIEGE_SERVANT_DATA();
			
			public _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_COMPLETE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_COMPLETE_ID;
			}
		}
		
		/// <summary>
		/// Same 8-byte layout as the servant complete request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_COMPLETE
		{
			public int nID;
			public int nSerial;
			
			public _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_COMPLETE()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_COMPLETE_ID;
			}
		}
		
		/// <summary>
		/// Same shape as the servant complete reply, with an ordnance record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_COMPLETE
		{
			public int nID;
			public int nReturnCode;
			public int nOldSerial;
			public int nOldUpgrade;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._SIEGE_ORDNANCE_DATA SiegeOrdnanceData = new Struct._SIEGE_ORDNANCE_DATA();
			
			public _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_COMPLETE()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_COMPLETE_ID;
			}
		}

		/// <summary>
		/// Request with only a serial, 8 bytes, like the complete request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_NOW
		{
			public int nID;
			public int nSerial;
			
			public _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_NOW()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_SERVANT_UPGRADE_NOW_ID;
			}
		}
		
		/// <summary>
		/// Differs from the complete reply only by nCash, placed between nReturnCode and
		/// nOldSerial, which moves the later fields four bytes along.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_NOW
		{
			public int nID;
			public int nReturnCode;
			public int nCash;
			public int nOldSerial;
			public int nOldUpgrade;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._SIEGE_SERVANT_DATA SiegeServantData = new Struct._SIEGE_SERVANT_DATA();
			
			public _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_NOW()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_SERVANT_UPGRADE_NOW_ID;
			}
		}

		/// <summary>
		/// Same 8-byte layout as the servant variant.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_NOW
		{
			public int nID;
			public int nSerial;
			
			public _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_NOW()
			{
				nID = _PACKET_CLIENT_SERVER_SIEGE_ORDNANCE_UPGRADE_NOW_ID;
			}
		}
		
		/// <summary>
		/// Same field order as the servant reply, including nCash, with an ordnance record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_NOW
		{
			public int nID;
			public int nReturnCode;
			public int nCash;
			public int nOldSerial;
			public int nOldUpgrade;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._SIEGE_ORDNANCE_DATA SiegeOrdnanceData = new Struct._SIEGE_ORDNANCE_DATA();
			
			public _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_NOW()
			{
				nID = _PACKET_SERVER_CLIENT_SIEGE_ORDNANCE_UPGRADE_NOW_ID;
			}
		}
		
		/// <summary>
		/// 50-serial request, 204 bytes, the same layout as the other siege sell requests.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SELL_SIEGE_SERVANT
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			
			public _PACKET_CLIENT_SERVER_SELL_SIEGE_SERVANT()
			{
				nID = _PACKET_CLIENT_SERVER_SELL_SIEGE_SERVANT_ID;
			}
		}
		
		/// <summary>
		/// 212-byte reply, the same layout as the other siege sell replies.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SELL_SIEGE_SERVANT
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			
			public _PACKET_SERVER_CLIENT_SELL_SIEGE_SERVANT()
			{
				nID = _PACKET_SERVER_CLIENT_SELL_SIEGE_SERVANT_ID;
			}
		}
		
		/// <summary>
		/// Same 204-byte layout as the other 50-serial sell requests.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_SELL_SIEGE_ORDNANCE
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			
			public _PACKET_CLIENT_SERVER_SELL_SIEGE_ORDNANCE()
			{
				nID = _PACKET_CLIENT_SERVER_SELL_SIEGE_ORDNANCE_ID;
			}
		}
		
		/// <summary>
		/// Same 212-byte layout as the other siege sell replies.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_SELL_SIEGE_ORDNANCE
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			
			public _PACKET_SERVER_CLIENT_SELL_SIEGE_ORDNANCE()
			{
				nID = _PACKET_SERVER_CLIENT_SELL_SIEGE_ORDNANCE_ID;
			}
		}
		
		/// <summary>
		/// Another 50-serial request, 204 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_REPAIR_SIEGE_SERVANT
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			
			public _PACKET_CLIENT_SERVER_REPAIR_SIEGE_SERVANT()
			{
				nID = _PACKET_CLIENT_SERVER_REPAIR_SIEGE_SERVANT_ID;
			}
		}
		
		/// <summary>
		/// Reply with two inline 50-int blocks one after another, serials then durations: 12 + 200
		/// + 200 = 412 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_REPAIR_SIEGE_SERVANT
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			/// <summary>
			/// Keep SizeConst and the initializer both at 50 so this block begins right after the
			/// 200 bytes of nSerial.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nDuration = new int[50];
			
			public _PACKET_SERVER_CLIENT_REPAIR_SIEGE_SERVANT()
			{
				nID = _PACKET_SERVER_CLIENT_REPAIR_SIEGE_SERVANT_ID;
			}
		}
		
		/// <summary>
		/// Same 204-byte layout as the servant repair request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_REPAIR_SIEGE_ORDNANCE
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			
			public _PACKET_CLIENT_SERVER_REPAIR_SIEGE_ORDNANCE()
			{
				nID = _PACKET_CLIENT_SERVER_REPAIR_SIEGE_ORDNANCE_ID;
			}
		}
		
		/// <summary>
		/// Same 412-byte layout as the servant repair reply.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_REPAIR_SIEGE_ORDNANCE
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nSerial = new int[50];
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
			public int[] nDuration = new int[50];
			
			public _PACKET_SERVER_CLIENT_REPAIR_SIEGE_ORDNANCE()
			{
				nID = _PACKET_SERVER_CLIENT_REPAIR_SIEGE_ORDNANCE_ID;
			}
		}
		
		/// <summary>
		/// Request with one serial, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_SERVANT
		{
			public int nID;
			public int nSerial;
			
			public _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_SERVANT()
			{
				nID = _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_SERVANT_ID;
			}
		}
		
		/// <summary>
		/// In this reply nReturnCode is the last field (offset 12), after nSerial and nDuration,
		/// unlike the usual order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_SERVANT
		{
			public int nID;
			public int nSerial;
			public int nDuration;
			public int nReturnCode;
			
			public _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_SERVANT()
			{
				nID = _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_SERVANT_ID;
			}
		}

		/// <summary>
		/// Same 8-byte layout as the servant variant.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_ORDNANCE
		{
			public int nID;
			public int nSerial;
			
			public _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_ORDNANCE()
			{
				nID = _PACKET_CLIENT_SERVER_DEC_DUR_SIEGE_ORDNANCE_ID;
			}
		}
		
		/// <summary>
		/// Same 16-byte order as the servant variant, with nReturnCode last.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_ORDNANCE
		{
			public int nID;
			public int nSerial;
			public int nDuration;
			public int nReturnCode;
			
			public _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_ORDNANCE()
			{
				nID = _PACKET_SERVER_CLIENT_DEC_DUR_SIEGE_ORDNANCE_ID;
			}
		}
		
		/// <summary>
		/// Request with the largest serial block here, 210 ints: 4 + 840 = 844 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_ITEM_LOCK
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 210)]
			public int[] nSerial = new int[210];
			
			public _PACKET_CLIENT_SERVER_ITEM_LOCK()
			{
				nID = _PACKET_CLIENT_SERVER_ITEM_LOCK_ID;
			}
		}
		
		/// <summary>
		/// Reply with 210 inline item records, one for each slot of the request's serial block.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_ITEM_LOCK
		{
			public int nID;
			public int nReturnCode;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 210)]
			public Struct._ITEM_DATA[] ItemData = new Struct._ITEM_DATA[210];

			public _PACKET_SERVER_CLIENT_ITEM_LOCK()
			{
				nID = _PACKET_SERVER_CLIENT_ITEM_LOCK_ID;
				// Gives each of the 210 slots its own instance; for a reference element type the
				// array would otherwise hold nulls.
				for (int i = 0; i < 210; i++) ItemData[i] = new Struct._ITEM_DATA();
			}
		}
		
		/// <summary>
		/// 128-serial request, 516 bytes, the same shape as the monster sell request.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_MONSTER_LOCK
		{
			public int nID;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public int[] nSerial = new int[128];
			
			public _PACKET_CLIENT_SERVER_MONSTER_LOCK()
			{
				nID = _PACKET_CLIENT_SERVER_MONSTER_LOCK_ID;
			}
		}
		
		/// <summary>
		/// Reply with 128 inline monster records, one per request slot.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_MONSTER_LOCK
		{
			public int nID;
			public int nReturnCode;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public Struct._MONSTER_DATA[] MonsterData = new Struct._MONSTER_DATA[128];

			public _PACKET_SERVER_CLIENT_MONSTER_LOCK()
			{
				nID = _PACKET_SERVER_CLIENT_MONSTER_LOCK_ID;
				// Fills all 128 slots with fresh records, just as the item lock reply fills its
				// 210.
				for (int i = 0; i < 128; i++) MonsterData[i] = new Struct._MONSTER_DATA();
			}
		}
		
		/// <summary>
		/// Request with one int after nID and a block of six material serials, 4 + 4 + 24 = 32
		/// bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COMBINE_MONSTER
		{
			public int nID;
			public int nCombineList;
			/// <summary>
			/// Exactly six entries; the reply's nMaterialSerial uses the same size.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public int[] nMaterialSerial = new int[6];
			
			public _PACKET_CLIENT_SERVER_COMBINE_MONSTER()
			{
				nID = _PACKET_CLIENT_SERVER_COMBINE_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Reply holding seven ints (identifier, return code, three balances, nDay, nRepeatCount),
		/// then the six material serials and one monster record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COMBINE_MONSTER
		{
			public int nID;
			public int nReturnCode;
			public int nCash;
			public int nGold;
			public int nJewel;
			public int nDay;
			public int nRepeatCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public int[] nMaterialSerial = new int[6];
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._MONSTER_DATA MonsterData = new Struct._MONSTER_DATA();
			
			public _PACKET_SERVER_CLIENT_COMBINE_MONSTER()
			{
				nID = _PACKET_SERVER_CLIENT_COMBINE_MONSTER_ID;
			}
		}
		
		/// <summary>
		/// Request with one int after nID, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COMBINE_MONSTER_CHANGE
		{
			public int nID;
			public int nCombineList;
			
			public _PACKET_CLIENT_SERVER_COMBINE_MONSTER_CHANGE()
			{
				nID = _PACKET_CLIENT_SERVER_COMBINE_MONSTER_CHANGE_ID;
			}
		}
		
		/// <summary>
		/// Reply returning the return code, a cash value and nCombineList, 16 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COMBINE_MONSTER_CHANGE
		{
			public int nID;
			public int nReturnCode;
			public int nCash;
			public int nCombineList;
			
			public _PACKET_SERVER_CLIENT_COMBINE_MONSTER_CHANGE()
			{
				nID = _PACKET_SERVER_CLIENT_COMBINE_MONSTER_CHANGE_ID;
			}
		}
		
		/// <summary>
		/// Request with one serial, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_EVOLUTION
		{
			public int nID;
			public int nMainSerial;
			
			public _PACKET_CLIENT_SERVER_EVOLUTION()
			{
				nID = _PACKET_CLIENT_SERVER_EVOLUTION_ID;
			}
		}
		
		/// <summary>
		/// Reply with gold, 109 material records, then one monster record.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_EVOLUTION
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 109)]
			public Struct._MATERIAL_DATA[] MaterialData = new Struct._MATERIAL_DATA[109];
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._MONSTER_DATA MonsterData = new Struct._MONSTER_DATA();
			
			public _PACKET_SERVER_CLIENT_EVOLUTION()
			{
				nID = _PACKET_SERVER_CLIENT_EVOLUTION_ID;
				// Fills all 109 material slots, the same count as SizeConst and the array
				// initializer.
				for (int i = 0; i < 109; i++) MaterialData[i] = new Struct._MATERIAL_DATA();
			}
		}
		
		/// <summary>
		/// Request with two ints after nID, 12 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_CLIENT_SERVER_COMBINE_MATERIAL
		{
			public int nID;
			public int nCombineList;
			public int nCombineCount;
			
			public _PACKET_CLIENT_SERVER_COMBINE_MATERIAL()
			{
				nID = _PACKET_CLIENT_SERVER_COMBINE_MATERIAL_ID;
			}
		}
		
		/// <summary>
		/// The widest header here: eight ints before the records, then an item record, a monster
		/// record, 109 material records and a monster item record, in that order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class _PACKET_SERVER_CLIENT_COMBINE_MATERIAL
		{
			public int nID;
			public int nReturnCode;
			public int nGold;
			public int nSocial;
			public int nCash;
			public int nJewel;
			public int nOutput;
			public int nCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._ITEM_DATA ItemData = new Struct._ITEM_DATA();
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._MONSTER_DATA MonsterData = new Struct._MONSTER_DATA();
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 109)]
			public Struct._MATERIAL_DATA[] MaterialData = new Struct._MATERIAL_DATA[109];
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public Struct._MONSTER_ITEM_DATA MonsterItemData = new Struct._MONSTER_ITEM_DATA();
			
			public _PACKET_SERVER_CLIENT_COMBINE_MATERIAL()
			{
				nID = _PACKET_SERVER_CLIENT_COMBINE_MATERIAL_ID;
				// Fills the 109 material slots the same way as the evolution reply.
				for (int i = 0; i < 109; i++) MaterialData[i] = new Struct._MATERIAL_DATA();
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public partial class _PACKET_CLIENT_SERVER_ROULETTE
		{
			/// <summary>
			/// The only field declared for this partial class, so its fields shown here take just 4
			/// bytes.
			/// </summary>
			public int nID;
		}
	}
};
