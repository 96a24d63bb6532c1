using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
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
        const int ArenaStage = 400000;

        // A second player on his own connection to the stand-in's game socket, signed in.
        static World.GamePeer Peer(PlayerRecord p)
        {
            var peer = new World.GamePeer(p.Id);
            Assert.True(TdLogin.Pump(() => peer.Got(_PACKET_SERVER_CLIENT_LOGIN_2_ID), 200));
            return peer;
        }

        static PlayerRecord Pal()
        {
            PlayerRecord pal = World.Server.Store.Register("1:" + Guid.NewGuid().ToString("N"), "tdpal" + Environment.TickCount % 100000, out int rc);
            pal.Data.AvatarData[0].nSerial = 1;
            pal.Data.AvatarData[0].nAvatarID = 102;
            pal.Data.AvatarData[0].nLevel = 3;
            pal.Data.TeamData[0].nAvatar = 1;
            Teams(pal);
            pal.Data.nTicket = 5;
            return pal;
        }

        // His party and arena teams (the ones a match plays), as the team screen sets them: his first team's character.
        static void Teams(PlayerRecord p)
        {
            p.Data.TeamData[(int)GameDefine.StageKindType.STAGE_RAID].nAvatar = p.Data.TeamData[0].nAvatar;
            p.Data.TeamData[(int)GameDefine.StageKindType.STAGE_PVP].nAvatar = p.Data.TeamData[0].nAvatar;
        }

        static T Shown<T>(UIMng.UIID id) where T : UnityEngine.Component
        {
            T ui = UIMng.Inst.GetUI<T>(id);
            return ui != null && ui.gameObject.activeInHierarchy ? ui : null;
        }

        // The room's START as the ticket screen takes it, then the stage with every member.
        static void Play(GameDataMng data, string scene)
        {
            UITicketUse ticket = null;
            Assert.True(TdLogin.Pump(() => (ticket = Shown<UITicketUse>(UIMng.UIID.TICKET_USE)) != null), string.Join("\n", Engine.Errors));
            ticket.OnTweenEnd();
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == scene && data.is_game_start), "level " + Application.loadedLevelName + " " + string.Join("\n", Engine.Errors));
        }

        // The other's walk (his move packet) comes through the server to his character here, and the player's own walk goes
        // to the other (taken once the stage's start banner has let the player move).
        static void WalksAreRelayed(World.GamePeer peer, Character mine, Character other)
        {
            var move = new _PACKET_MOVE();
            move.character_info.is_player = true;
            move.character_info.player_id = other.info.player_id;
            move.character_info.team_id = other.info.team_id;
            move.character_info.sequence_id = other.info.sequence_id;
            Util.To_VECTOR3(other.cached_transform.position + new Vector3(2, 0, 1), ref move.position);
            peer.Send(move);
            Assert.True(TdLogin.Pump(() => other.nav_agent.destination == other.cached_transform.position + new Vector3(2, 0, 1), 300));
            Assert.True(TdLogin.Pump(() => { mine.Move(mine.cached_transform.position + new Vector3(1, 0, 1)); return peer.Got(_PACKET_MOVE_ID); }, 300));
        }

        // Two players in one party room through the stand-in's rooms: the maker is the room master, whose Start (once the
        // other is ready) starts both; in the stage both are shown, and each one's moves come through the server to the other.
        [Fact]
        public void APartyRoomStartsBothPlayersAndRelaysTheirMoves()
        {
            PlayerRecord me = TdLogin.LogIn(p => { p.Data.nTicket = 5; p.Data.nTicketMax = 10; p.Data.nGold = 1000; Teams(p); });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            PlayerRecord pal = Pal();
            GameDataMng data = GameDataMng.Inst;
            using (World.GamePeer peer = Peer(pal))
            {
                SocketMng.Inst.PacketManager.Send_Multi_Play_Match(PartyStage, 0, 0);
                Assert.True(TdLogin.Pump(() => Shown<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO) != null));
                peer.Send(new _PACKET_CLIENT_SERVER_MULTIPLAY_MATCH { nStageID = PartyStage, nAutoMatch = 1 });
                Assert.True(TdLogin.Pump(() => data.multi_play_data.IsInMultiPlay(pal.Id)));
                Assert.True(data.multi_play_data.IsRoomMaster());
                UIGameItemShop shop = UIMng.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
                Assert.False(shop.btn_start.isEnabled);

                peer.Send(new _PACKET_CLIENT_SERVER_MULTIPLAY_READY());
                Assert.True(TdLogin.Pump(() => shop.btn_start.isEnabled));
                shop.OnClickStart();
                Play(data, "Stage_Party_01");
                Assert.True(peer.Got(_PACKET_SERVER_CLIENT_MULTIPLAY_START_ID));
                Assert.True(PlayerSyncMng.Inst.is_room_master);
                var players = PlayerRegister.Inst.GetPlayers();
                Character mine = players.First(p => p != null && p.character.info.player_id == me.Id).character;
                Character other = players.First(p => p != null && p.character.info.player_id == pal.Id).character;
                // both shown once the play starts
                Assert.True(TdLogin.Pump(() => mine.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy, 100));

                WalksAreRelayed(peer, mine, other);
            }
            World.NoErrors();
        }

        // The arena list's hero battle: its rank screen, from the arena list in the lobby.
        static UIArenaRankDetail ArenaScreen()
        {
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_LIST);
            UIArenaList list = null;
            Assert.True(TdLogin.Pump(() => (list = Shown<UIArenaList>(UIMng.UIID.ARENA_LIST)) != null));
            list.OnClickPVP();
            UIArenaRankDetail detail = null;
            Assert.True(TdLogin.Pump(() => (detail = Shown<UIArenaRankDetail>(UIMng.UIID.ARENA_RANK_DETAIL)) != null));
            return detail;
        }

        // The arena list asks for the hero battle; two players matched there are on opposite sides, each his own party.
        [Fact]
        public void ArenaPlayersAreOnOppositeSides()
        {
            PlayerRecord me = TdLogin.LogIn(p => { p.Data.nTicket = 5; p.Data.nTicketMax = 10; p.Data.nGold = 1000; Teams(p); });
            PlayerRecord pal = Pal();
            GameDataMng data = GameDataMng.Inst;
            using (World.GamePeer peer = Peer(pal))
            {
                UIArenaRankDetail detail = ArenaScreen();
                Assert.Equal(ArenaStage, (int)(uint)data.multi_play_stage_table_index);
                Assert.Equal(JalbeRix.Define.MAX_ARENA_TICKET, data.cur_player.cur_arena_ticket);
                detail.OnClickStart();
                Assert.True(TdLogin.Pump(() => Shown<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO) != null));
                peer.Send(new _PACKET_CLIENT_SERVER_MULTIPLAY_MATCH { nStageID = ArenaStage });
                Assert.True(TdLogin.Pump(() => data.multi_play_data.IsInMultiPlay(pal.Id)));
                Assert.Equal(1, data.multi_play_data.player_datas[me.Id].party_id);
                Assert.Equal(2, data.multi_play_data.player_datas[pal.Id].party_id);

                peer.Send(new _PACKET_CLIENT_SERVER_MULTIPLAY_READY());
                UIGameItemShop shop = UIMng.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
                Assert.True(TdLogin.Pump(() => shop.btn_start.isEnabled));
                shop.OnClickStart();
                Play(data, "Stage_Arena_01");
                // the start took an arena ticket; the stage tickets stay
                Assert.Equal(JalbeRix.Define.MAX_ARENA_TICKET - 1, me.Data.ArenaData[0].nTicket);
                Assert.Equal(5, me.Data.nTicket);
                Assert.Equal(1, (int)data.cur_party_id);
                var players = PlayerRegister.Inst.GetPlayers();
                Character mine = players.First(p => p != null && p.character.info.player_id == me.Id).character;
                Character other = players.First(p => p != null && p.character.info.player_id == pal.Id).character;
                Assert.True(mine.info.is_cur_party);
                Assert.False(other.info.is_cur_party);
                Assert.NotEqual(mine.info.party_id, other.info.party_id);
                // once the other has loaded too, the match runs on the arena's clock; the player's kill goes through the
                // server to both players' match log
                peer.Send(new _PACKET_CLIENT_SERVER_MULTIPLAY_LOAD());
                Assert.True(TdLogin.Pump(() => GameRuleMng.Inst.timer.is_valid, 300));
                other.InstantlyDieWithAttacker(mine);
                Assert.True(TdLogin.Pump(() => peer.Got(_PACKET_SERVER_CLIENT_MULTIPLAY_KILL_ID)));
                UIArena_PVP_Log log = UIMng.Inst.GetUI<UIArena_PVP_Log>(UIMng.UIID.ARENA_PVP_LOG);
                Assert.True(TdLogin.Pump(() => log.GetComponentsInChildren<UIArena_PVP_LogInfo>().Any(i => i.img_kill.gameObject.activeSelf)));

                // the other's kill and win, and the player's fall, end the match for both: each result goes to his arena
                // record, and back in the lobby the arena screen shows the player's loss
                peer.Send(new _PACKET_CLIENT_SERVER_MULTIPLAY_KILL { dwPlayerID = pal.Id, dwDeadPlayerID = me.Id });
                peer.Send(new _PACKET_CLIENT_SERVER_GAME_END { nStageID = ArenaStage, nClear = 1 });
                mine.InstantlyDieWithAttacker(other);
                Assert.True(TdLogin.Pump(() => me.Data.ArenaData[0].AttackRateRecord.nLose == 1, 900));
                Assert.Equal(1, pal.Data.ArenaData[0].AttackRateRecord.nWin);
                UIMng.Inst.GetUI<UIAdventureResult>(UIMng.UIID.ADVECTURE_RESULT).OnClickLobby();
                Assert.Equal("1", ArenaScreen().txt_lose.label_text);
            }
            World.NoErrors();
        }

        // The agora through the stand-in's agora room: the player who comes second finds the first there, and the first is
        // told; then each one's walk comes through the server to the other.
        [Fact]
        public void TheAgoraHoldsBothPlayersAndRelaysTheirMoves()
        {
            PlayerRecord me = TdLogin.LogIn(p => { p.Data.nTicket = 5; p.Data.nTicketMax = 10; });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            PlayerRecord pal = Pal();
            using (World.GamePeer peer = Peer(pal))
            {
                peer.Send(new _PACKET_CLIENT_SERVER_ENTER_AGORA());
                Assert.True(TdLogin.Pump(() => peer.Got(_PACKET_SERVER_CLIENT_ENTER_AGORA_ID)));
                UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP).OnClickAgora();
                Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Stage_Agora_01" && PlayerRegister.Inst.GetPlayer(pal.Id, 0, 0) != null, 600), string.Join("\n", Engine.Errors));
                Assert.True(peer.Got(_PACKET_SERVER_CLIENT_AGORA_JOIN_ID));
                Character other = PlayerRegister.Inst.GetPlayer(pal.Id, 0, 0).character;
                Character mine = PlayerRegister.Inst.GetPlayer(me.Id, GameDataMng.Inst.cur_team_id, 0).character;
                WalksAreRelayed(peer, mine, other);
            }
            World.NoErrors();
        }

        // The agora's field-dungeon NPC enters its dungeon: the enter reply names it, its stage loads, and its first player is its
        // master, whose client then keeps the master beat.
        [Fact]
        public void TheFieldDungeonLoadsFromTheAgoraWithItsMasterBeat()
        {
            PlayerRecord me = TdLogin.LogIn(p => { p.Data.nTicket = 5; p.Data.nTicketMax = 10; });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP).OnClickAgora();
            GameObject npc = null;
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Stage_Agora_01" && (npc = GameObject.Find("FIELD_DUNGEON_1")) != null, 600));
            Assert.True(TdLogin.Pump(() => PlayerRegister.Inst.GetPlayer(me.Id, GameDataMng.Inst.cur_team_id, 0) != null, 600));
            npc.GetComponent<Npc>().NpcFunction();
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Stage_Field_01" && GameDataMng.Inst.field_in, 900), Application.loadedLevelName);
            Assert.Equal(800101u, (uint)GameDataMng.Inst.stage_table_index);
            FieldInfo beat = typeof(SocketMng).GetField("master_beat_enable", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(TdLogin.Pump(() => PlayerSyncMng.Inst.is_room_master && (bool)beat.GetValue(SocketMng.Inst), 600));
            World.NoErrors();
        }

        // Ready in an arena room takes the arena's tickets: with none left the player is told so and stays unready.
        [Fact]
        public void AnArenaReadyWithoutArenaTicketsIsRefused()
        {
            TdLogin.LogIn(p =>
            {
                p.Data.nTicket = 5;
                p.Data.nTicketMax = 10;
                p.Data.ArenaData[0].nArenaID = ArenaStage;
            });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_LIST);
            Shown<UIArenaList>(UIMng.UIID.ARENA_LIST).OnClickPVP();
            UIArenaRankDetail detail = null;
            Assert.True(TdLogin.Pump(() => (detail = Shown<UIArenaRankDetail>(UIMng.UIID.ARENA_RANK_DETAIL)) != null));
            detail.OnClickStart();
            Assert.True(TdLogin.Pump(() => Shown<UIMultiPlayInfo>(UIMng.UIID.MULTI_PLAY_INFO) != null));
            UIGameItemShop shop = UIMng.Inst.GetUI<UIGameItemShop>(UIMng.UIID.GAME_ITEM_SHOP);
            shop.OnClickStart();
            Assert.True(UIMessageboxMng.Inst.IsOpen());
            var box = (UIMessagebox)typeof(UIMessageboxMng).GetField("m_Cur_uiMessagebox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UIMessageboxMng.Inst);
            Assert.Equal("You do not have enough tickets.", box.m_txt_Msg.text);
            TdLogin.Pump(() => false, 30);
            Assert.False(GameDataMng.Inst.multi_play_data.cur_player.is_ready);
        }

        // The arena's ranking lists its players by their points, one row each; the player's own row has no visit button.
        [Fact]
        public void TheArenaRankingListsItsPlayers()
        {
            PlayerRecord me = TdLogin.LogIn(p =>
            {
                p.Data.ArenaData[0].nArenaID = ArenaStage;
                p.Data.ArenaData[0].nArenaPoint = 800000;
            });
            Assert.True(TdLogin.Pump(() => Application.loadedLevelName == "Lobby" && UIMng.Inst.GetUI<UILobbyTop>(UIMng.UIID.LOBBY_TOP) != null));
            PlayerRecord pal = Pal();
            lock (World.Server.Store.Lock)
            {
                pal.Data.ArenaData[0].nArenaID = ArenaStage;
                pal.Data.ArenaData[0].nArenaPoint = 900000;
            }
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.ARENA_LIST);
            Shown<UIArenaList>(UIMng.UIID.ARENA_LIST).OnClickPVP();
            Assert.True(TdLogin.Pump(() => Shown<UIArenaRankDetail>(UIMng.UIID.ARENA_RANK_DETAIL) != null));
            UIArenaRank rank = UIMng.Inst.OpenUI<UIArenaRank>(UIMng.UIID.ARENA_RANK, true, true);
            UIArenaRankInfo[] rows = null;
            Assert.True(TdLogin.Pump(() => (rows = rank.ui_table.GetComponentsInChildren<UIArenaRankInfo>()).Length >= 2));
            Assert.Equal(new[] { pal.Nickname, me.Nickname }, rows.Take(2).Select(r => r.txt_name.text));
            Assert.True(rows[0].btn_visit.gameObject.activeSelf);
            Assert.False(rows[1].btn_visit.gameObject.activeSelf);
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
