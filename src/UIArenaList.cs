/// <summary>
/// Arena list: the hero battle (1 vs 1), the team battle (3 vs 3) and the siege. Each asks the server for the player's
/// record of that arena, whose reply (Parse_Multi_Play_Arena) sets the arena's stage and opens its screen.
/// </summary>
public class UIArenaList : UIBase
{
	void Awake()
	{
		m_UIID = UIMng.UIID.ARENA_LIST;
	}

	public void OnClickPVP()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Arena(400000);
	}

	public void OnClickTVT()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Arena(400002);
	}

	public void OnClickSiege()
	{
		SingletonBase<SocketMng>.Inst.PacketManager.Send_Multi_Play_Arena(600001);
	}
}
