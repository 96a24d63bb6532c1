using System;
using System.IO;
using System.Linq;
using GameServer;
using JalbeRix.Struct;
using UnityEngine;
using Xunit;
using static JalbeRix.Protocol;

namespace Game.Tests
{
    public class Job29_Multiplayer
    {
        const int PartyStage = 200101;

        static _MULTIPLAY_PLAYER Member(PlayerRecord p, bool ready)
        {
            var m = new _MULTIPLAY_PLAYER { dwPlayerID = p.Id, nAvatarID = 101, nLevel = 1, nReady = (int)(ready ? JalbeRix.Enum.eREADY.READY_START : JalbeRix.Enum.eREADY.READY_WAIT), nOnline = 1 };
            StringMng.StringToByte(p.Nickname, ref m.szNickName);
            return m;
        }

        static _MULTIPLAY_PLAYER_DATA Data(PlayerRecord p)
        {
            var d = new _MULTIPLAY_PLAYER_DATA { dwPlayerID = p.Id };
            StringMng.StringToByte(p.Nickname, ref d.szNickName);
            d.AvatarData = p.Data.AvatarData[0];
            d.TeamData = p.Data.TeamData[0];
            return d;
        }

        // The other member's data comes in the START packet, or, when its slot is empty, from the web API.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MatchReplyOpensTheRoomAndStartLoadsTheStageWithBothPlayers(bool dataInStart)
        {
            PlayerRecord me = TdLogin.LogIn(p => { p.Data.nTicket = 5; p.Data.nTicketMax = 10; p.Data.nGold = 1000; });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null), Application.loadedLevelName);
            PlayerRecord pal = World.Server.Store.Register("1:" + Guid.NewGuid().ToString("N"), "tdpal" + Environment.TickCount % 100000, out int rc);
            pal.Data.AvatarData[0].nSerial = 1;
            pal.Data.AvatarData[0].nAvatarID = 102;
            pal.Data.AvatarData[0].nLevel = 3;
            pal.Data.TeamData[0].nAvatar = 1;
            pal.Data.TeamData[(int)GameDefine.StageKindType.STAGE_RAID].nAvatar = 1;

            PacketManager pm = SocketMng.Inst.PacketManager;
            pm.Send_Multi_Play_Match(PartyStage, 0, 0);
            GameDataMng data = GameDataMng.Inst;
            Assert.True(TdLogin.Pump(() => (uint)data.multi_play_stage_table_index == PartyStage));
            UILobbyTop top = UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
            Assert.Equal(UILobbyTop.LOBBY_STATE.GAME_ITEM_SHOP_MULTI_PLAY, top.lobby_state_next);

            // The room as the server tells it: the party code and both members, ready.
            var update = new _PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE { nReturnCode = 1, nStageID = PartyStage };
            StringMng.StringToByte("AB12CD34", ref update.szPartyCode);
            update.MultiPlayer[0] = Member(me, true);
            update.MultiPlayer[1] = Member(pal, true);
            pm.Parse(_PACKET_SERVER_CLIENT_MULTIPLAY_UPDATE_ID, update);
            UIMultiPlayInfo room = UIMng.Inst.GetUI<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO);
            Assert.True(room != null && room.gameObject.activeInHierarchy);
            Assert.True(data.multi_play_data.IsInMultiPlay(pal.Id));

            var start = new _PACKET_SERVER_CLIENT_MULTIPLAY_START { nReturnCode = 1, nStageID = PartyStage };
            start.MultiPlayer[0] = Member(me, true);
            start.MultiPlayer[1] = Member(pal, true);
            start.MultiPlayerData[0] = Data(me);
            if (dataInStart) start.MultiPlayerData[1] = Data(pal);
            pm.Parse(_PACKET_SERVER_CLIENT_MULTIPLAY_START_ID, start);

            UITicketUse ticket = null;
            Assert.True(TdLogin.Pump(() => (ticket = UIMng.Inst.GetUI<UITicketUse>(UIMng.UIID.TICKET_USE)) != null && ticket.gameObject.activeInHierarchy), string.Join("\n", Engine.Errors));
            Assert.Equal(PartyStage, me.StageId);
            ticket.OnTweenEnd();
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Stage_Party_01" && data.is_game_start), "level " + Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
            var players = PlayerRegister.Inst.GetPlayers();
            Assert.Contains(players, p => p != null && p.character.info.player_id == me.Id);
            Assert.Contains(players, p => p != null && p.character.info.player_id == pal.Id);

            // The other member's move, relayed by the server, moves that member's character here.
            Character other = players.First(p => p != null && p.character.info.player_id == pal.Id).character;
            var move = new _PACKET_MOVE();
            move.character_info.is_player = true;
            move.character_info.player_id = pal.Id;
            move.character_info.team_id = other.info.team_id;
            move.character_info.sequence_id = other.info.sequence_id;
            Util.To_VECTOR3(other.cached_transform.position + new Vector3(2, 0, 1), ref move.position);
            pm.Parse(_PACKET_MOVE_ID, move);
            Assert.Equal(other.cached_transform.position + new Vector3(2, 0, 1), other.nav_agent.destination);
            World.NoErrors();
        }

        // Without the party stage's ticket the match is not asked for: the lobby stays and says why.
        [Fact]
        public void MatchWithoutTicketsIsRefused()
        {
            TdLogin.LogIn(p => { p.Data.nTicket = 0; p.Data.nTicketMax = 10; });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            UILobbyTop top = UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP);
            var before = top.lobby_state_next;
            SocketMng.Inst.PacketManager.Send_Multi_Play_Match(PartyStage, 0, 0);
            TdLogin.Pump(() => false, 60);
            Assert.Equal(0u, (uint)GameDataMng.Inst.multi_play_stage_table_index);
            Assert.Equal(before, top.lobby_state_next);
            Assert.True(UIMessageboxMng.Inst.IsOpen());
        }
    }
}
