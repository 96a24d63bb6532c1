/*
 * Builds and sends request packets for roulette, event cash, formation upgrades and time
 * compensation, and converts packets to and from bytes. Each Send_ method gets a packet object
 * from CreateSendPacket, copies any arguments into its fields, and passes it to Send with its own
 * nID and two zero arguments. Parse and Size use CMarshal for the byte conversion in each
 * direction.
 */
using System;
using UnityEngine;

public sealed partial class PacketManager
{
	public void Send_OpenRoulette()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ROULETTE sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ROULETTE>();
		Send (sp.nID, sp, 0, 0);
	}
	public void Send_OpenRoulette2()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_REWARD_ROULETTE sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_REWARD_ROULETTE>();
		Send (sp.nID, sp, 0, 0);
	}

	public void Send_RouletteStart()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_ROULETTE_REQUEST sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_ROULETTE_REQUEST>();
		Send (sp.nID, sp, 0, 0);
	}
	public void Send_RouletteStart2()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_REWARD_ROULETTE_REQUEST>();
		Send (sp.nID, sp, 0, 0);
	}

	public void Send_EventCash()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_EVENT_CASH sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_EVENT_CASH>();
		Send (sp.nID, sp, 0, 0);
	}
	public void Send_EventCashRequest()
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_EVENT_CASH_REQUEST sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_EVENT_CASH_REQUEST>();
		Send (sp.nID, sp, 0, 0);
	}

	/// <summary>
	/// The upgrade, complete and complete-now requests carry the same skill ID and formation pair
	/// and differ only in packet type.
	/// </summary>
	public void Send_FormationUpgrade( int nSkillID, int nFormation )
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_FORMATION_UPGRADE sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_FORMATION_UPGRADE>();
		sp.nSkillID = nSkillID;
		sp.nFormation = nFormation;
		Send (sp.nID, sp, 0, 0);
	}

	public void Send_FormationUpgradeComplete( int nSkillID, int nFormation )
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_FORMATION_UPGRADE_COMPLETE sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_FORMATION_UPGRADE_COMPLETE>();
		sp.nSkillID = nSkillID;
		sp.nFormation = nFormation;
		Send (sp.nID, sp, 0, 0);
	}

	public void Send_FormationUpgradeCompleteNow( int nSkillID, int nFormation )
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_FORMATION_UPGRADE_NOW sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_FORMATION_UPGRADE_NOW>();
		sp.nSkillID = nSkillID;
		sp.nFormation = nFormation;
		Send (sp.nID, sp, 0, 0);
	}
	
	public void Send_TimeCompensation( int nIndex )
	{
		JalbeRix.Protocol._PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST sp = CreateSendPacket<JalbeRix.Protocol._PACKET_CLIENT_SERVER_TIME_COMPENSATION_REQUEST>();
		// The caller's index is sent in the nTimeCompensationList field.
		sp.nTimeCompensationList = nIndex;
		Send (sp.nID, sp, 0, 0);
	}

	/// <summary>
	/// Fills a fresh T from the buffer starting at offset 0. Any exception during marshalling
	/// yields null instead of a half-filled object, so callers must check for null.
	/// </summary>
	private static T Parse< T >( byte[] buffer ) where T : class, new()
	{
		T inst = new T();
		
		try
		{
			CMarshal.getClassFromByte( inst, buffer, 0 );
		}
		catch( Exception )
		{
			inst = null;
		}

		return inst;
	}

	/// <summary>
	/// Returns the byte count of o's full serialization, so each call costs a complete marshal.
	/// </summary>
	public int Size( object o )
	{
		byte[] b = CMarshal.getByteFromObject( o );
		
		return b.Length;
	}
}
