/*
 * Shows a selectable list of servers for the current market's service. MakeServers hides the
 * pooled nodes and refreshes the service's server info while an indicator is shown. It then fills
 * one pooled node for each server whose use is nonzero. The chosen id lives in the static
 * ServerNode.MAIN_SERVER_ID. ServerSelect saves that id to PlayerPrefs and points the session
 * socket and the JsProtocol URL at the matching server. On disable, the last applied id is
 * restored if the static id was changed without being confirmed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServerPanel : MonoBehaviour
{
    public UITable m_Servers;
    public UIScrollView m_ScrollView;
    public bool internal_resource;

    private List<ServerNode> m_ServerNodeList = new List<ServerNode>();
    /// <summary>
    /// Id applied when the panel was enabled or last confirmed; it is compared with the static id
    /// to spot an unconfirmed change.
    /// </summary>
    private int m_CurrentServerId;

    private bool m_started;

    private void Start()
    {
        StartCoroutine(MakeServers());
        m_started = true;
    }

    private void OnEnable()
    {
        m_CurrentServerId = ServerNode.MAIN_SERVER_ID;

        // Start does the first build, so the first enable does not start MakeServers twice.
        if (m_started)
        {
            StartCoroutine(MakeServers());
        }
    }

    private void OnDisable()
    {
        if (m_CurrentServerId != ServerNode.MAIN_SERVER_ID)
        {
            ServerNode.MAIN_SERVER_ID = m_CurrentServerId;
        }
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    public void OnClickSelect()
    {
        ServerSelect();
        gameObject.SetActive(false);
    }

    public void OnClickSelectWithReboot()
    {
        // Reboots only when the chosen id differs from the applied one.
        if (m_CurrentServerId != ServerNode.MAIN_SERVER_ID)
        {
            ServerSelect();
            SingletonBase<GameDataMng>.Inst.Reboot(false);
        }
        else
        {
            // 서버를 변경하지 않은 경우 창만 닫고 종료
            gameObject.SetActive(false);
        }
    }

    private void ServerSelect()
    {
        PlayerPrefs.SetInt("server_id", ServerNode.MAIN_SERVER_ID);
        PlayerPrefs.Save();

        Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
        foreach (Server server in service.servers)
        {
            if (server.id == ServerNode.MAIN_SERVER_ID)
            {
                m_CurrentServerId = ServerNode.MAIN_SERVER_ID;

                // Assumes at least two points: the first for the session socket, the second for
                // the URL.
                SocketMng.SetServerEndPoint(SocketMng.Server.Session, server.points[0]);
                JsProtocol.url = server.points[1].GetUrl();
                break;
            }
        }
    }

    private ServerNode GetServerNode(int index, GameObject go)
    {
        // Adds prefab instances under the table until the index is no longer out of range, so
        // nodes are reused across rebuilds.
        while (Util.IsOutOfIndex(m_ServerNodeList.Count, index))
        {
            GameObject child = NGUITools.AddChild(m_Servers.gameObject, go);
            ServerNode node = child.GetComponent<ServerNode>();
            m_ServerNodeList.Add(node);
        }

        return m_ServerNodeList[index];
    }

    IEnumerator MakeServers()
    {
        for (int i = 0; i < m_ServerNodeList.Count; i++)
        {
            if (m_ServerNodeList[i] != null)
            m_ServerNodeList[i].gameObject.SetActive(false);
        }
        yield return null;

        GameObject serverPrefab = internal_resource ? Resources.Load<GameObject>("Server") : SingletonBase<ResourceManager>.Inst.Load<GameObject>("UI/Prefab/Lobby/Server.prefab", false);

        SingletonBase<NativeManager>.Inst.ShowIndicator();

        Service service = SingletonBase<StartupServices>.Inst.GetService(Purchase.GetMarkeType());
        yield return StartCoroutine(service.ServerInfoRefresh());

        SingletonBase<NativeManager>.Inst.HideIndicator();

        int index = 0;
        // The index counts only servers in use, so filled nodes stay contiguous and any extra
        // pooled nodes stay hidden.
        foreach (Server server in service.servers)
        {
            if (server.use == 0) continue;

            ServerNode node = GetServerNode(index++, serverPrefab);
            node.Setup(server);
        }

        // Waits a frame after repositioning so the scroll reset sees the new layout.
        m_Servers.repositionNow = true;
        yield return null;
        m_ScrollView.ResetPosition();
        yield return null;

        index = 0;
        // Walks the servers in the same order as the first pass, so each server reaches the same
        // node; SetState runs only after layout.
        foreach (Server server in service.servers)
        {
            if (server.use == 0) continue;

            ServerNode node = GetServerNode(index++, serverPrefab);
            node.SetState();
        }
    }
}
