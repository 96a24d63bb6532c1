/*
 * Keeps chat history per channel, capped at 50 messages each, and notifies listeners as messages
 * arrive. A public AddMessage fills a pooled scratch object, then copies it into the target
 * channel's list and also into TOTAL. Once a list reaches 50, its oldest entry is recycled. Guild
 * board JSON becomes guild channel entries, skipping ids already added and flagging whether the
 * newest board id differs from the one kept in PlayerPrefs. A flood guard counts recent calls and
 * mutes chat for 30 seconds once three land within 3 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using JalbeRix;
using Newtonsoft.Json;
using I2.Loc;

public class ChatInfoMng : MonoBehaviour
{
	public enum CHANNEL // send 할때는 구체적인 값을 보낸다 total(text only), channel(room_number), whisper(nickname), notice(text only)
	{
		TOTAL = 0,
		CHANNEL,
		WHISPER,
		NOTICE,
		GUILD,
		MAX,
	}

	public enum LOCALIZE
	{
		NONE = 0,
		CHANNELNOTICE,
	}

	public class _CHAT_MESSAGE
	{
		public string			name;
		public string			message;
		/// <summary>
		/// GetMessage reads this in place of message only while is_translation is set. Both Set
		/// overloads clear that flag.
		/// </summary>
		public string			message_translation;
		public JalbeRix.Enum.eCHATTYPE	chat_type;
		public LOCALIZE			localize;
		public string			strParameter;
		public _TABLE_ITEM		tb_item;
		public bool				is_translation;

		public _CHAT_MESSAGE()
		{
			name		= string.Empty;
			message		= string.Empty;
			chat_type	= JalbeRix.Enum.eCHATTYPE.CHATTYPE_CHANNEL;
			localize	= LOCALIZE.NONE;
			strParameter= string.Empty;
			tb_item		= null;
			is_translation = false;
		}
	
		public void Set(_CHAT_MESSAGE other)
		{
			name		= other.name;
			message		= other.message;
			chat_type	= other.chat_type;
			localize	= other.localize;
			strParameter= other.strParameter;
			tb_item		= other.tb_item;
			// Copies every field except message_translation and clears is_translation, so the copy
			// shows the original text.
			is_translation = false;
		}

		public void Set(string _name, string _message, JalbeRix.Enum.eCHATTYPE _chat_type, LOCALIZE _localize, string _strParameter, _TABLE_ITEM _tb_item)
		{
			name		= _name;
			message		= _message;
			chat_type	= _chat_type;
			localize	= _localize;
			strParameter= _strParameter;
			tb_item		= _tb_item;
			is_translation = false;
		}

		public string GetMessage()
		{
			return is_translation ? message_translation : message;
		}

		public void	Destory()
		{
			name		= null;
			message		= null;
			chat_type	= JalbeRix.Enum.eCHATTYPE.CHATTYPE_CHANNEL;
			localize	= LOCALIZE.NONE;	
			strParameter= null;
			tb_item		= null;
			is_translation = false;
		}
	}

	public delegate void AddMessageHandler(CHANNEL channel, _CHAT_MESSAGE chat_message);
	public AddMessageHandler	On_AddMessage;

	ObjectPool<_CHAT_MESSAGE>	packetMessagePool = new ObjectPool<_CHAT_MESSAGE>
	(
		null,
		o => {
			o.Destory();
		}
	);

	ObjectPool<_CHAT_MESSAGE>	RemovePool = new ObjectPool<_CHAT_MESSAGE>
	(
		null,
		o=>{
			o.Destory();	
		}
	);

	public Dictionary<CHANNEL, List<_CHAT_MESSAGE>>	chat_messages = new Dictionary<CHANNEL, List<_CHAT_MESSAGE>>();

	public CHANNEL				cur_channel = CHANNEL.TOTAL;

	public _CHAT_MESSAGE	guildboardMessage = new _CHAT_MESSAGE();
	int						last_GuildChatBoardID  = 0;
	public int				Last_GuildChatBoardID
	{
		get {
			return last_GuildChatBoardID;
		}
		set {
			last_GuildChatBoardID = value;
			PlayerPrefs.SetInt("last_guildchatboardid", last_GuildChatBoardID);
		}
	}	
	uint last_add_guild_board_id = 0;
	public bool NewGuildBoardChat {get;set;}

	void Start()
	{
		for( CHANNEL channel = CHANNEL.TOTAL; channel < CHANNEL.MAX; ++channel )
		{
			if( chat_messages != null && !chat_messages.ContainsKey(channel))
			{
				// A capacity of 52 leaves room above the 50-message cap enforced when adding.
				chat_messages[channel] = new System.Collections.Generic.List<ChatInfoMng._CHAT_MESSAGE>(50 + 2);
			}
		}

		// Restores the last seen guild board id from PlayerPrefs, keeping the current value when
		// none is stored.
		last_GuildChatBoardID = PlayerPrefs.GetInt("last_guildchatboardid", last_GuildChatBoardID);
	}

	void    OnDestroy ()
	{
		ClearAllData();
	}

	public void    ClearAllData()
	{
		if( chat_messages != null)
		{
			for( CHANNEL channel = CHANNEL.TOTAL; channel < CHANNEL.MAX; ++channel )
			{
				if( chat_messages.ContainsKey( channel ) )
				{
					chat_messages[channel].Clear();
				}
			}
			chat_messages.Clear();
		}
	}

	public void		AddMessage(JalbeRix.Enum.eCHATTYPE chat_type, string name, string message, LOCALIZE Localize, string parametar, _TABLE_ITEM tb_item = null)
	{
		if( chat_type == JalbeRix.Enum.eCHATTYPE.CHATTYPE_GUILD )
		{
			if( !SingletonBase<GameDataMng>.Inst.mGuildInfoMng.isGuildMember() )
			{
				return;
			}	
		}

		// When the local player is the whisper's sender, the parameter becomes GameDataMng's
		// str_RecChatWhisperName.
		if( chat_type == JalbeRix.Enum.eCHATTYPE.CHATTYPE_WHISPER && name.CompareTo( SingletonBase<GameDataMng>.Inst.cur_player.NickName ) == 0 )
		{
			parametar = SingletonBase<GameDataMng>.Inst.str_RecChatWhisperName;
		}

		// The pooled object only carries the data: the lists store copies, so it goes straight
		// back to the pool.
		_CHAT_MESSAGE chat = packetMessagePool.GetObject();
		chat.Set( name, message, chat_type, Localize, parametar, tb_item );

		// Maps a chat type to a channel by adding one to its numeric value. This holds only while
		// eCHATTYPE values line up with CHANNEL minus one, since CHANNEL starts with TOTAL at 0.
		CHANNEL chat_channel = (CHANNEL)( (int)chat_type+1 );
		AddMessage( chat_channel, chat, true );	

		packetMessagePool.PutObject(chat);
	}

	void	AddMessage(CHANNEL channel, _CHAT_MESSAGE chat, bool bTotal)
	{
		if(chat_messages == null)
			return;

		// Channel lists are created only in Start, so messages before Start or after ClearAllData
		// are dropped.
		if(!chat_messages.ContainsKey(channel))
			return;

		AddMessage( chat_messages, channel, chat );
		if( bTotal )
		{
			AddMessage( chat_messages, CHANNEL.TOTAL, chat );
		}
	}

	void	AddMessage(Dictionary<CHANNEL, List<_CHAT_MESSAGE>> dic_messages, CHANNEL channel, _CHAT_MESSAGE chat)
	{
		// At the cap of 50, the oldest entry is removed and returned to RemovePool before the new
		// copy is added.
		if( dic_messages != null && dic_messages[channel] != null && dic_messages[channel].Count >= 50 )
		{
			var item = dic_messages[channel][0];
			dic_messages[channel].RemoveAt(0);
			RemovePool.PutObject( item );
		}

		// Each list stores its own copy, so the TOTAL entry and the channel entry are separate
		// objects. Listeners receive the stored copy.
		var copy = RemovePool.GetObject();
		if( copy != null )
		{
			copy.Set( chat.name, chat.message, chat.chat_type, chat.localize, chat.strParameter, chat.tb_item );
			dic_messages[ channel ].Add( copy );
		}

		if( On_AddMessage != null )
		{
			On_AddMessage( channel, copy );
		}
	}

	public string	GetChannelNotify(int channel, int nTerritory)
	{
		string s_notify = string.Empty;
		// Channels 101 through 200 get the secret-room notice; every other channel gets the
		// regular one.
		if( channel > 100 && channel < 201 ) //STAGE_MAP_CHANNEL_MAX
		{
			s_notify= StringMng.Format(ScriptLocalization.Get("EnterSecretChatRoom"), nTerritory, channel);
		}
		else
		{
			s_notify= StringMng.Format(ScriptLocalization.Get("EnterChatRoom"), nTerritory, channel);

		}
		return s_notify;
	}

	public void ParseGuildBoardList(string _data)
	{
		var root = JsonConvert.DeserializeObject<Dictionary<string, object>>(_data);
		if( root != null )
		if(root.ContainsKey("returncode"))
		{
			var obj = root["returncode"];
			// The returncode value is turned back into text with ToString and parsed again as a
			// map holding a boards list.
			var data = JsonConvert.DeserializeObject< Dictionary<string, List<JsonStruct.GuildBoardInfo>> >(obj.ToString());
			if( data != null )
			if(data.ContainsKey("boards"))
			{
				List<JsonStruct.GuildBoardInfo> _boards = data["boards"];
				if( _boards != null && _boards.Count > 0 )
				{
					// Once the new-board flag is set it is not recomputed here, so it stays set
					// until other code clears it.
					if(!NewGuildBoardChat)
					{
						// The first entry is taken as the newest board, before the list is
						// reversed.
						var last = _boards[0];
						int lastBoardID = (int)last.boardid;
						
						NewGuildBoardChat = Last_GuildChatBoardID != lastBoardID;
						Last_GuildChatBoardID = last!=null?lastBoardID:Last_GuildChatBoardID;
					}
					
					// Reversed so boards are added oldest first. Ids at or below
					// last_add_guild_board_id are skipped, so repeated calls add only newer
					// boards. For example, with last id 5 and boards 7, 6, 5, boards 6 then 7 are
					// added.
					_boards.Reverse();
					for(int i = 0; i < _boards.Count; i++)
					{
						JsonStruct.GuildBoardInfo _board = _boards[i];
						if(_board == null)
							continue;
						if(_board.boardid <= last_add_guild_board_id)
							continue;
						if(guildboardMessage == null)
							guildboardMessage = new _CHAT_MESSAGE();
						// One shared object is reused for every board, since AddMessage stores a
						// copy. The board datetime travels in strParameter.
						guildboardMessage.Set(_board.nickname, _board.message, JalbeRix.Enum.eCHATTYPE.CHATTYPE_GUILD, LOCALIZE.NONE, _board.datetime, null);
						last_add_guild_board_id = _board.boardid;
						AddMessage(CHANNEL.GUILD, guildboardMessage, false);
						
					}		
				}
			}
		}
	}

	void	ClearGuildChatData()
	{
		if( chat_messages != null && chat_messages.ContainsKey( CHANNEL.GUILD) )
		{
			for( int i = 0 ; i < chat_messages[ CHANNEL.GUILD].Count; ++i )
			{
				_CHAT_MESSAGE msg = chat_messages[ CHANNEL.GUILD][i];
				// Entries go back to RemovePool before the list is cleared, so later copies can
				// reuse them.
				RemovePool.PutObject( msg );
			}

			chat_messages[ CHANNEL.GUILD].Clear();
		}
	}

	#region 도배 조건

	public bool bChatban = false;
	public int chat_banCount = 0;
	public float ban_time = 0;

	public void Start_Chatban()
	{
		StartCoroutine ( Finish_ChatBan() );
	}

	IEnumerator Finish_ChatBan()
	{
		yield return new WaitForSeconds( 30 );

		bChatban = false;
		chat_banCount = 0;
	}

	public void AddBanCount()
	{
		chat_banCount++;
		// Each call raises the count and schedules one decrement 3 seconds later, so the count
		// covers calls from the last 3 seconds.
		Invoke ( "DelBanCount", 3f );
	}

	public void DelBanCount()
	{
		chat_banCount--;
	}

	public bool CheckChatBan()
	{
		// Three or more counted calls start a 30-second ban. While banned, this returns false, so
		// the ban notice is posted once.
		if ( !bChatban && chat_banCount >= 3)
		{
			bChatban = true;

			// The start time is recorded so ChatBanMessage can show the seconds remaining.
			ban_time = Time.fixedTime;

			Start_Chatban();

			string message = StringMng.Format( I2.Loc.ScriptLocalization.Get("banned_chat"), 30);

			AddMessage(JalbeRix.Enum.eCHATTYPE.CHATTYPE_NOTICE, "System", message, ChatInfoMng.LOCALIZE.CHANNELNOTICE, string.Empty);

			return true;
		}

		return false;
	}

	public void ChatBanMessage()
	{
		// For example, 12.4 seconds into the ban, 30 minus 12.4 is 17.6, which truncates to 17.
		// Max keeps the value from going negative.
		int time = (int) Mathf.Max(0, 30 - ( Time.fixedTime - ban_time ));

		string message = StringMng.Format( I2.Loc.ScriptLocalization.Get("inform_chatban"), time);

		AddMessage(JalbeRix.Enum.eCHATTYPE.CHATTYPE_NOTICE, "System", message, ChatInfoMng.LOCALIZE.CHANNELNOTICE, string.Empty);
	}

	#endregion
}
