using System.IO;
using System.IO.Compression;
using JalbeRix.Struct;
using UnityEngine;
using Xunit;
using static JalbeRix.Protocol;
using PART = CharacterParts.PART_TYPE;

namespace Game.Tests
{
    public class Job22_CharacterLooks
    {
        const uint Pid = 1001;
        const int Avatar = 1, Blade = 7, Cloth = 9;
        const string Basic = "Character/Warrior/Warrior_Part10", BladePath = "Character/Warrior/Item/Warrior_Blade01", ClothPath = "Character/Warrior/Costume/Warrior_Costume01";

        static GameObject Part(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Character"));
            go.AddComponent<CharacterPart>().boneNames = new string[0];
            return go;
        }

        // A warrior avatar (creature 101) of the current player, owning the blade (item 10001), made as a stage makes it.
        static Character Warrior()
        {
            string dir = World.Fresh(false);
            World.StoreCatalogue(dir);
            if (!TableManager.Inst.IsOpen())
            {
                TableManager.Inst.SetupPreLoadTables();
                TableManager.Inst.Open("Table");
            }
            Resources.RegisterPrefab(Basic, () => Part("Warrior_Part10"));
            Resources.RegisterPrefab(BladePath, () => Part("Warrior_Blade01"));
            Resources.RegisterPrefab(ClothPath, () => Part("Warrior_Costume01"));

            var user = new _USER_DATA { dwPlayerID = Pid };
            user.AvatarData[0] = new _AVATAR_DATA { nSerial = Avatar, nAvatarID = 101, nLevel = 1 };
            user.ItemData[0] = new _ITEM_DATA { nSerial = Blade, nItemID = 10001, nCount = 1 };
            user.CostumeData[0] = new _COSTUME_DATA { nSerial = Cloth, nCostumeID = 20001, nCount = 1 };
            GameDataMng.Inst.my_player_id = Pid;
            GameDataMng.Inst.Init_USER_DATA(user);
            ItemMng.Inst.Init();
            Character c = CharacterMng.Inst.CreateCharacter(101, true, 1, Pid, 0, 1, Avatar, false, false);
            Assert.NotNull(c);
            return c;
        }

        // The blade's info as a click on its inventory cell opens it, from the lobby.
        static UIInventoryItemInfo BladeInfo()
        {
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.INVENTORY);
            Engine.RunFrames(2);
            UIItem cell = ItemMng.Inst.GetItem(Me(), Blade).GetUI(UIMng.UIID.INVENTORY);
            cell.On_Click(cell);
            return UIMng.Inst.GetUI<UIInventoryItemInfo>(UIMng.UIID.INVENTORY_ITEM_INFO);
        }

        static uint Me() => (uint)GameDataMng.Inst.cur_player_id;

        [Fact]
        public void EquippingAnItemChangesThePartShown()
        {
            GameServer.PlayerRecord me = Job11_UIFramework.SignIn(d =>
            {
                CacheEntry.SetupIgnoreFiles(new System.Collections.Generic.List<string>());
                CacheEntry.SetupIgnoreAssets(new System.Collections.Generic.List<string>());
                Resources.RegisterPrefab(Basic, () => Part("Warrior_Part10"));
                Resources.RegisterPrefab(BladePath, () => Part("Warrior_Blade01"));
                d.AvatarData[0].nAvatarID = 101;
                d.ItemData[0].nSerial = Blade; d.ItemData[0].nItemID = 10001; d.ItemData[0].nCount = 1;
            });
            // the lobby's avatar, which the lobby makes again as the avatar's data changes
            UILobbyCharacter lobby = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
            CharacterPart Weapon() => lobby.characters[0].parts[PART.WEAPON_R];
            Assert.True(Job11_UIFramework.Pump(() => lobby.characters[0] != null, 30));
            Assert.Equal(Basic + ".prefab", Weapon().path);

            BladeInfo().OnClickEquip();
            Job11_UIFramework.Replies();
            lock (World.Server.Store.Lock) Assert.Equal(Blade, me.Data.AvatarData[0].nEquip[0]);
            Assert.Equal(BladePath + ".prefab", Weapon().path);
            Assert.Same(lobby.characters[0].cached_transform, Weapon().transform.parent);
            Assert.Equal(me.Data.AvatarData[0].nSerial, ItemMng.Inst.GetItem(Me(), Blade).info.nAvatarSerial);

            BladeInfo().OnClickUnEquip();
            Job11_UIFramework.Replies();
            lock (World.Server.Store.Lock) Assert.Equal(0, me.Data.AvatarData[0].nEquip[0]);
            Assert.Equal(Basic + ".prefab", Weapon().path);
            World.NoErrors();
        }

        [Fact]
        public void RefusedEquipKeepsThePart()
        {
            Character c = Warrior();
            CharacterPart basic = c.parts[PART.WEAPON_R];
            SocketMng.Inst.PacketManager.Parse(_PACKET_SERVER_CLIENT_EQUIP_ITEM_ID, new _PACKET_SERVER_CLIENT_EQUIP_ITEM { nReturnCode = -3001, nSerial = Avatar, nItemSerial = Blade });
            Assert.Same(basic, c.parts[PART.WEAPON_R]);
            Assert.Equal(0, ItemMng.Inst.GetItem(Pid, Blade).info.nAvatarSerial);
        }

        // The costume shop's order: the costume is equipped, then shown; a hidden costume is not put on.
        [Fact]
        public void EquippedCostumeShowsOnceShown()
        {
            Character c = Warrior();
            PacketManager pm = SocketMng.Inst.PacketManager;
            pm.Parse(_PACKET_SERVER_CLIENT_EQUIP_COSTUME_ID, new _PACKET_SERVER_CLIENT_EQUIP_COSTUME { nReturnCode = 1, nSerial = Avatar, nCostumeSerial = Cloth });
            Assert.Null(c.parts[PART.COSTUME_CLOTH]);
            Assert.Equal(Cloth, ItemMng.Inst.GetCostumeAvatarEquip(Pid, Avatar, (int)_TABLE_ITEM.SLOT.COSTUME_CLOTH).costume_data.nSerial);

            pm.Parse(_PACKET_SERVER_CLIENT_COSTUME_SHOW_ID, new _PACKET_SERVER_CLIENT_COSTUME_SHOW { nReturnCode = 1, nSerial = Avatar, nSlot = 1, nCostumeShow = 1 });
            Assert.Equal(ClothPath + ".prefab", c.parts[PART.COSTUME_CLOTH].path);

            pm.Parse(_PACKET_SERVER_CLIENT_COSTUME_SHOW_ID, new _PACKET_SERVER_CLIENT_COSTUME_SHOW { nReturnCode = 1, nSerial = Avatar, nSlot = 1, nCostumeShow = 0 });
            Assert.Null(c.parts[PART.COSTUME_CLOTH]);
            World.NoErrors();
        }
    }
}
