/*
 * Runs the chat window: it draws stored chat history into a fixed pool of message cells, sends
 * typed text as channel chat, guild posts, whispers or slash commands, and handles public and
 * private channel changes through message boxes. Cells are redrawn whenever the chat manager
 * raises On_AddMessage or the user switches tabs, and only the manager's current channel is ever
 * drawn. While the window is enabled, a repeating timer refreshes the guild board. Start, OnEnable
 * and OnDisable subscribe, refresh and hand off to the notification and mini windows, and
 * OnDestroy undoes the subscriptions made in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIChat : UIBase {
	public UIToggleTab				toggle_tab;
	public UIInput					ui_input_id;
	public UIInput					ui_input_message;
	public UILabelLocalization		ui_txt_channel;
	public UITable					table_chat;
	public UIScrollView				UIScrollView_Chat;
	public UIFxAgent 				ui_fx_whisper;
	public UIFxAgent 				ui_fx_guild;


	/// <summary>
	/// Channel number picked in the channel dialogs; SendPassWord reads it later, so it must be set
	/// before the password dialog opens.
	/// </summary>
	private int						nSaveChannel = 0;

	/// <summary>
	/// Fixed pool of cells that is reused on every redraw; its size caps how many recent messages
	/// are visible.
	/// </summary>
	public List<UIChatMessage>	ui_chat_messages = new List<UIChatMessage>();

	/// <summary>
	/// Seconds between guild board refreshes, used as both the first delay and the repeat interval
	/// of InvokeRepeating.
	/// </summary>
	public float guildchatresetTime = 60f;
	
	/// <summary>
	/// Sender of the last incoming whisper, copied into the target field when the whisper tab is
	/// opened.
	/// </summary>
	protected string					str_whisperName = string.Empty;

	private void Awake() {
		m_UIID = UIMng.UIID.CHAT;
	}

	protected override void Start() {
		base.Start();

		SingletonBase< GameDataMng >.Inst.mChatInfoMng.On_AddMessage += On_AddMessage;

		if (ui_input_id != null)
		{
			ui_input_id.On_AddKeyBoardMessage += AddKeyBoardMessage_id;
		}

		if (table_chat)
		{
			table_chat.onReposition += OnReposition;
		}

		if (ui_fx_whisper)		ui_fx_whisper.Hide();
		if (ui_fx_guild)		ui_fx_guild.Hide();

		// Hides every pooled cell so none shows stale content before the first redraw.
		int						n_count = ui_chat_messages.Count;
		for (int ii = 0; ii < n_count; ++ii) {
			ui_chat_messages[ii].gameObject.SetActive(false);
		}

		StartCoroutine(DeferredStart());
	}

	IEnumerator DeferredStart()
	{
		yield return null;

		// Tab selection waits one frame; CheckToggleTabIndex falls back to TOTAL for an
		// out-of-range channel or a guild channel without membership.
		SetTabUI(SingletonBase<GameDataMng>.Inst.mChatInfoMng.cur_channel);
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if (SingletonBase< GameDataMng >.Get && SingletonBase< GameDataMng >.Get.mChatInfoMng != null)
        {
            SingletonBase< GameDataMng >.Get.mChatInfoMng.On_AddMessage -= On_AddMessage;
        }

        if (ui_input_id != null)
		{
			ui_input_id.On_AddKeyBoardMessage -= AddKeyBoardMessage_id;
		}

		if (table_chat)
		{
			table_chat.onReposition -= OnReposition;
		}
	}

	protected override void OnEnable() {
		base.OnEnable();

		SingletonBase< GoogleAnalytics >.Inst.LogScreen("채팅", "UIChat");


		StartCoroutine(DeferredEnable());
	}
	protected IEnumerator DeferredEnable(){

		yield return null;

		// Methods are invoked by name string, so renaming RequestGuildChat breaks this and the
		// CancelInvoke in OnDisable.
		InvokeRepeating("RequestGuildChat", guildchatresetTime, guildchatresetTime);

		SingletonBase< UIMng >.Inst.ChatNewImage = false;
		OnEnableProcess();
	}

	protected virtual void OnEnableProcess()
	{
		UIChatNotification		notif_cmp = SingletonBase< UIMng >.Inst.GetUI< UIChatNotification >(UIMng.UIID.CHAT_NOTIFICATION);
		if (notif_cmp)
		{
			notif_cmp.gameObject.SetActive(false);
			notif_cmp.SetAlarm(false);
		}

		bool bIsGuildMember = SingletonBase<GameDataMng>.Inst.mGuildInfoMng.isGuildMember();
		if ( toggle_tab )
		{
			// The guild tab is shown only to guild members, so the toggle array must be indexed by
			// channel value.
			toggle_tab.ui_toggle[(int)ChatInfoMng.CHANNEL.GUILD].gameObject.SetActive(bIsGuildMember);
		}

		// Clamps the stored channel itself, by ref, so the redraw below and later messages use the
		// corrected value.
		CheckToggleTabIndex(ref SingletonBase< GameDataMng >.Inst.mChatInfoMng.cur_channel);
		SetTabUI(SingletonBase<GameDataMng>.Inst.mChatInfoMng.cur_channel);

		ResetChat(SingletonBase< GameDataMng >.Inst.mChatInfoMng.cur_channel);

		// Shows the saved channel number in the label, not the chat tab.
		SetChannel(SingletonBase< GameDataMng >.Inst.saveChannel);
	}


	public void SetChannel(int channel)
	{
		UILabelLocalization.TEXT		ti_data = new UILabelLocalization.TEXT();
		ti_data.Set("nChannel");
		ti_data.CreateParam(1);
		// Fills the single parameter of the localized text with the channel number, for example 7
		// becomes "7".
		ti_data.param[0].Set(channel.ToString(), false);

		if (ui_txt_channel)
		{
			ui_txt_channel.Set(ti_data);
		}
	}

	protected override void OnDisable() {
		base.OnDisable();
		CancelInvoke("RequestGuildChat");
		// OnDisable can run during teardown after the UI manager is gone, so everything below
		// needs it to exist.
		if (SingletonBase< UIMng >.Get == null)		return;

		SingletonBase< UIMng >.Get.ChatNewImage = false;
		UIChatNotification		notif_cmp = SingletonBase< UIMng >.Get.GetUI< UIChatNotification >(UIMng.UIID.CHAT_NOTIFICATION);
		if (notif_cmp)
		{
			notif_cmp.gameObject.SetActive(true);
		}

		// Opens the mini chat after a short delay rather than during the disable call itself.
		Invoke("OpenAgoraChatMini", 0.01f);
	}

	private void OpenAgoraChatMini()
	{
		// The ID check keeps subclasses with another m_UIID from opening the mini window.
		if (SingletonBase< GameDataMng >.Get.agora_in && this.m_UIID == UIMng.UIID.CHAT)
		{
			SingletonBase< UIMng >.Get.OpenUI<UIChat_mini>(UIMng.UIID.CHAT_MINI, false, true);
		}
	}

	public void On_AddMessage(ChatInfoMng.CHANNEL channel, ChatInfoMng._CHAT_MESSAGE chat_message)
	{
		// Messages that arrive while the window is inactive are not drawn here; the next OnEnable
		// redraws from the stored history.
		if(this.gameObject.activeSelf == false) 		return;

		if (chat_message.chat_type == JalbeRix.Enum.eCHATTYPE.CHATTYPE_WHISPER)
		{
			str_whisperName = chat_message.name;
			// The whisper effect lights up only if another tab is checked and the whisper did not
			// come from the local player.
			if (toggle_tab != null && toggle_tab.GetUIToggleChecked() != 2 && SingletonBase<GameDataMng>.Inst.my_nick_name.Equals(str_whisperName) == false && ui_fx_whisper)		ui_fx_whisper.Show();
		}
		else if (chat_message.chat_type == JalbeRix.Enum.eCHATTYPE.CHATTYPE_GUILD)
		{
			if (toggle_tab != null && toggle_tab.GetUIToggleChecked() != 4 && ui_fx_guild && SingletonBase<GameDataMng>.Inst.mChatInfoMng.NewGuildBoardChat)		ui_fx_guild.Show();
		}

		// ResetChat returns at once unless the message's channel is the one being shown.
		ResetChat(channel);
	}

	protected virtual void ResetChat(ChatInfoMng.CHANNEL channel) {
		ResetChat(channel, table_chat, ui_chat_messages);
	}

	/// <summary>
	/// Maps the newest messages onto the cells in order. With 30 cells and 45 messages the start is
	/// 15, so cells 0..29 show messages 15..44; with 10 messages the start is 0, cells 0..9 are
	/// filled and cells 10..29 are hidden.
	/// </summary>
	protected void ResetChat(ChatInfoMng.CHANNEL channel, UITable table, List<UIChatMessage> ui_chat) {
		if (SingletonBase< GameDataMng >.Inst.mChatInfoMng.cur_channel != channel)		return;

		// ---- for. scroll view
		if (table == null || ui_chat == null || ui_chat.Count == 0)			return;
		if (SingletonBase<GameDataMng>.Inst.mChatInfoMng.chat_messages.ContainsKey(channel) == false)		return;
		List<ChatInfoMng._CHAT_MESSAGE>			list_message = SingletonBase<GameDataMng>.Inst.mChatInfoMng.chat_messages[channel];

		int			n_cell_count = ui_chat.Count;
		int			n_count = list_message.Count;
		int			n_cell_start_message = Mathf.Max(0, n_count - n_cell_count);
		for (int ii = 0; ii < n_count; ++ii)
		{
            // The loop runs over messages but stops at the first index the cell list cannot hold
            // or at a null cell.
            if ((Util.IsOutOfIndex(ui_chat.Count, ii)) || (ui_chat[ii] == null)){
				break;
            }

            ChatInfoMng._CHAT_MESSAGE		item = list_message[n_cell_start_message + ii];
			ui_chat[ii].On_Translation = On_Translation;
			ui_chat[ii].Set(item, item.chat_type);

			ui_chat[ii].gameObject.SetActive(true);
		}
		// Hides cells left over when there are fewer messages than cells; if there are more
		// messages, this loop does not run.
		for (int ii = n_count; ii < n_cell_count; ++ii)
		{
			if (ui_chat[ii]) {
				ui_chat[ii].gameObject.SetActive(false);
			}
		}

		table.repositionNow = true;
		// A redraw asks for a reposition with events enabled, so OnReposition runs and releases
		// the scroll view.
		table.repositionEventIgnore = false;
	}

	private void On_Translation()
	{
		// Skipped when a reposition is already pending, so a pending redraw keeps its event flag
		// instead of having it turned off.
		if (table_chat && !table_chat.repositionNow)
		{
			table_chat.repositionNow = true;
			table_chat.repositionEventIgnore = true;
		}
	}

	private void OnReposition()
	{
		if(UIScrollView_Chat != null)
		{
			UIScrollView_Chat.Press(false);
		}
	}

	private void Callback_ResetGuildChat()
	{
		// 초기화된 상태면 실행하지 않음.
		if( this == null )		return;

		RequestGuildChat();
	}

	private void RequestGuildChat()
	{
		// Only refreshes while the guild tab is checked; the timer keeps firing but does nothing
		// on other tabs.
		if ( toggle_tab != null && toggle_tab.GetUIToggleChecked() == (int)ChatInfoMng.CHANNEL.GUILD )
		{
			Dictionary<string, object> jsonParameter = new Dictionary<string, object>();
			jsonParameter.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);

			SingletonBase<JsProtocol>.Inst.StartCoroutine( JsProtocol.RequestGuildBoardList( () =>
			                                                                                {
																								// 길드 채팅을 가져온 후 실행하는 기능 없음.
			                                                                                }, jsonParameter ) );
		}
	}

	public void OnClickSend() {
		if( ui_input_id == null || ui_input_message == null ) return;
		if( StringMng.IsEmpty( ui_input_message.value ) )	return;
		
		// Filtering writes back into the input, so the text read below is already filtered.
		filterMessage( ui_input_message );
		string strColor = ui_input_id.value;
		string strText = ui_input_message.value;
		// The input is cleared before the ban check, so text typed while banned is dropped.
		ui_input_message.value = string.Empty;

		if( SingletonBase< GameDataMng >.Inst.mChatInfoMng.bChatban )
		{
			SingletonBase< GameDataMng >.Inst.mChatInfoMng.ChatBanMessage();
			return;
		}

		// The guild tab posts to the guild board through a web request, and on success the board
		// is fetched again.
		if( this.toggle_tab != null && this.toggle_tab.GetUIToggleChecked() == (int)(int)ChatInfoMng.CHANNEL.GUILD )
		{
			Dictionary<string, object> jsonParameter = new Dictionary<string, object>();
			jsonParameter.Add("playerid", (uint)SingletonBase<GameDataMng>.Inst.my_player_id);
			jsonParameter.Add("avatarid", (uint)SingletonBase<GameDataMng>.Inst.my_player.cur_avatar.nAvatarID);
			jsonParameter.Add("message", strText);

			SingletonBase<JsProtocol>.Inst.StartCoroutine( JsProtocol.RequestGuildBoardRegist( jsonParameter, Callback_ResetGuildChat ) );
		}
		else
		{
			// An empty target field means channel chat or a command; each send raises the ban
			// counter, and CheckChatBan can stop it.
			if( StringMng.IsEmpty( strColor ) ) {
				SingletonBase< GameDataMng >.Inst.mChatInfoMng.AddBanCount();
				if( SingletonBase< GameDataMng >.Inst.mChatInfoMng.CheckChatBan() )
					return;

				if( strText.StartsWith( "/" ) ) {
					// Strips the leading slash, so "/help" sends "help" as a command.
					SingletonBase<SocketMng>.Inst.PacketManager.Send_Command( strText.Substring(1,strText.Length-1) );
				}
				else {
					if( this.toggle_tab != null && this.toggle_tab.GetUIToggleChecked() == (int)(int)ChatInfoMng.CHANNEL.GUILD )
					{
						SingletonBase<SocketMng>.Inst.PacketManager.Send_Chat_Message( JalbeRix.Enum.eCHATTYPE.CHATTYPE_GUILD, SingletonBase< GameDataMng >.Inst.my_nick_name, strText );
					}
					else
						SingletonBase<SocketMng>.Inst.PacketManager.Send_Chat_Message( JalbeRix.Enum.eCHATTYPE.CHATTYPE_CHANNEL, SingletonBase< GameDataMng >.Inst.my_nick_name, strText );
				}
			}
			else
			{
				// The target field holds a whisper recipient; whispering yourself only adds a
				// local notice.
				if(strColor.CompareTo(SingletonBase< GameDataMng >.Inst.cur_player.NickName) == 0)
				{
					SingletonBase< GameDataMng >.Inst.mChatInfoMng.AddMessage(JalbeRix.Enum.eCHATTYPE.CHATTYPE_NOTICE, "System", I2.Loc.ScriptLocalization.Get("WhisperItToMe"), ChatInfoMng.LOCALIZE.NONE, string.Empty);
				}
				else
					SingletonBase<SocketMng>.Inst.PacketManager.Send_Chat_Message( JalbeRix.Enum.eCHATTYPE.CHATTYPE_WHISPER, strColor, strText );
			}
		}
	}
	
	public void OnClickChannelPrivate() {
		OpenChannelMessageBox(true);
	}

	public void OnClickCannelChange() {
		OpenChannelMessageBox(false);
	}
	
	/// <summary>
	/// Channel changes are refused inside a field. The OK function names are method names on this
	/// object and must match them.
	/// </summary>
	private void OpenChannelMessageBox(bool bPrivate = false) {
		if(SingletonBase< GameDataMng >.Inst.field_in) {
			SingletonBase< UIMessageboxMng >.Inst.AddMessageBox( I2.Loc.ScriptLocalization.Get( "ChannelChangeLimit" ) );
			return;
		}

		if( bPrivate ) {
			UIMessageboxPrivate.MessageBox messagebox = new UIMessageboxPrivate.MessageBox();
			messagebox.Type = UIMessagebox.TYPE.PRIVATE;
			messagebox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messagebox.strOkFuncName = "CreatePrivateChannel";
			messagebox.goTarget = this.gameObject;
			messagebox.objParam = (int)1;
			SingletonBase< UIMessageboxMng >.Inst.AddMessageBox( (UIMessagebox.MessageBox)messagebox );	
		}
		else {
			UIMessageboxSelectChannel.MessageBox messagebox = new UIMessageboxSelectChannel.MessageBox();
			messagebox.Type = UIMessagebox.TYPE.SELECT_CHANNEL;
			messagebox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messagebox.strOkFuncName = "SendChannel";
			messagebox.goTarget = this.gameObject;
			messagebox.objParam = (int)2;
			SingletonBase< UIMessageboxMng >.Inst.AddMessageBox( (UIMessagebox.MessageBox)messagebox );	
		}
	}

	private void SendChannel(int nChannel) {
		// 공개
		if( nChannel > 0 && nChannel < 101 ) {
			nSaveChannel = nChannel;
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Channel(JalbeRix.Enum.eCHANNELTYPE.CHANNELTYPE_PUBLIC, nChannel, string.Empty);
		}
		// 비공개. 비밀번호가 필요하다.
		else if( nChannel > 100 && nChannel < 201 ) {
			nSaveChannel = nChannel;
			UIMessageboxPrivate.MessageBox messagebox = new UIMessageboxPrivate.MessageBox();
			messagebox.Type = UIMessagebox.TYPE.PRIVATE;
			messagebox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messagebox.strOkFuncName = "SendPassWord";
			messagebox.goTarget = this.gameObject;
			messagebox.objParam = nChannel;
			SingletonBase< UIMessageboxMng >.Inst.AddMessageBox( (UIMessagebox.MessageBox)messagebox );			
		}
	}

	private void CreatePrivateChannel(int nChannel) {
		// 비공개 길드채널 생성. 패스워드를 입력하게 해야된다.
		if( nChannel > 100 && nChannel < 201 ) {	
			nSaveChannel = nChannel;
			UIMessageboxSelectChannel.MessageBox messagebox = new UIMessageboxSelectChannel.MessageBox();
			messagebox.Type = UIMessagebox.TYPE.PRIVATE;
			messagebox.ButtonType = UIMessagebox.BUTTON_TYPE.OK_CANCEL;
			messagebox.strOkFuncName = "CreatePrivateChannel";
			messagebox.goTarget = this.gameObject;
			messagebox.objParam = nChannel;
			SingletonBase< UIMessageboxMng >.Inst.AddMessageBox( (UIMessagebox.MessageBox)messagebox );				
		}
	}

	private void SendPassWord(string strPrivate) {
		// Uses the channel number stored when the password dialog was opened.
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Channel(JalbeRix.Enum.eCHANNELTYPE.CHANNELTYPE_PRIVATE, nSaveChannel, strPrivate);
	}

	private void CreatePrivateChannel(string strPrivate) {
		// Sends -1 as the channel number together with the password.
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Channel(JalbeRix.Enum.eCHANNELTYPE.CHANNELTYPE_PRIVATE, -1, strPrivate);
	}

	protected void SetTabUI( ChatInfoMng.CHANNEL eIndex )
	{
		if ( toggle_tab != null )
		{
			CheckToggleTabIndex(ref eIndex);
			toggle_tab.SetUIToggleCheck( (int)eIndex, true );
		}
	}

	protected void CheckToggleTabIndex( ref ChatInfoMng.CHANNEL eIndex )
	{
		bool bIsGuildMember = SingletonBase<GameDataMng>.Inst.mGuildInfoMng.isGuildMember();
		// Any value outside 0..4 falls back to TOTAL.
		if ( (int)eIndex >= 5 || (int)eIndex < 0 ) // 수가 이상합니다.
		{
			eIndex = ChatInfoMng.CHANNEL.TOTAL;
		}
		if ( eIndex == ChatInfoMng.CHANNEL.GUILD && !bIsGuildMember ) // 유저는 길드 멤버가 아닙니다.
		{
			eIndex = ChatInfoMng.CHANNEL.TOTAL;
		}
	}

	public void onClick_ToggleTab()
	{
		if ( toggle_tab == null ) return;

		// Picks the first toggle that is on and passes its index as the channel, so toggle order
		// must match channel values.
		int n_count  = toggle_tab.ui_toggle.Length;
		for (int ii = 0; ii < n_count; ++ii)
		{
			if (toggle_tab.ui_toggle[ii] != null && toggle_tab.ui_toggle[ii].value == true)
			{
				OnClickChatTab(ii);
				break;
			}
		}
	}

	public void OnClickChatTab(int nChannel) {
		// Changes the shared current channel first, because ResetChat draws only that channel.
		SingletonBase< GameDataMng >.Inst.mChatInfoMng.cur_channel = (ChatInfoMng.CHANNEL)nChannel;

		if(SingletonBase< GameDataMng >.Inst.mChatInfoMng.cur_channel == ChatInfoMng.CHANNEL.GUILD )
		{
			RequestGuildChat();
		}

		ResetChat(SingletonBase< GameDataMng >.Inst.mChatInfoMng.cur_channel);

		if (ui_input_id != null)
			ui_input_id.value = string.Empty;
		
		if(nChannel == (int)ChatInfoMng.CHANNEL.WHISPER) {
			if (ui_fx_whisper)		ui_fx_whisper.Hide();
			
			// The whisper tab prefills the target with the last whisper sender, while other tabs
			// leave it cleared.
			if (ui_input_id != null)
				ui_input_id.value = str_whisperName;
		}
		else if (nChannel == (int)ChatInfoMng.CHANNEL.GUILD)
		{
			if (ui_fx_guild)		ui_fx_guild.Hide();
		}
	}

	public virtual void onClick_ChangeUI()
	{
		OnClickClose();
		SingletonBase< UIMng >.Inst.OpenUI<UIChat_mini>(UIMng.UIID.CHAT_MINI, false, true);
	}

	public virtual void onClickCloseBtn()
	{
		OnClickClose();
	}

	public virtual void AddKeyBoardMessage_id(bool bOpen)
	{
		// Opening the keyboard on the target field clears it; closing it changes nothing.
		if (bOpen)
		{
			if(ui_input_id != null)
				ui_input_id.value = string.Empty;
			return;
		}
	}

	public void filterMessage( UIInput _input ) {
		// The filtered text goes to both the label and the value so what is shown matches what is
		// sent.
		string	strFilterTmp = StringMng.TextFillter_Chat( _input.value );
		_input.label.text = strFilterTmp;
		_input.value = strFilterTmp;
	}
}
