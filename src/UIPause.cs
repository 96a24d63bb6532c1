using UnityEngine;

/// <summary>
/// Stops game time while a talk, a question or the pause menu is up.
/// </summary>
public class UIPause : MonoBehaviour
{
	public static bool is_pause { get; private set; }

	public static void Pause()
	{
		is_pause = true;
		Time.timeScale = 0f;
	}

	public static void Revert()
	{
		is_pause = false;
		Time.timeScale = 1f;
	}

	// Leaves the stage: through the server back to the lobby (goto_main), or straight to the lobby scene.
	public static void GameExit(bool goto_main)
	{
		Revert();
		if (goto_main)
			SingletonBase<SocketMng>.Inst.PacketManager.Send_Goto_Lobby();
		else
			SingletonBase<UIMng>.Inst.LoadLobby(true);
	}
}
