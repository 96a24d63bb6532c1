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

        [Fact]
        public void EquippingAnItemChangesThePartShown()
        {
            Character c = Warrior();
            CharacterPart basic = c.parts[PART.WEAPON_R];
            Assert.Equal(Basic + ".prefab", basic.path);
            Assert.Same(c.cached_transform, basic.transform.parent);

            PacketManager pm = SocketMng.Inst.PacketManager;
            pm.Parse(_PACKET_SERVER_CLIENT_EQUIP_ITEM_ID, new _PACKET_SERVER_CLIENT_EQUIP_ITEM { nReturnCode = 1, nSerial = Avatar, nItemSerial = Blade });
            CharacterPart blade = c.parts[PART.WEAPON_R];
            Assert.Equal(BladePath + ".prefab", blade.path);
            Assert.Same(c.cached_transform, blade.transform.parent);
            Assert.True(blade.gameObject.activeInHierarchy);
            Assert.True(basic == null);
            Assert.Equal(Avatar, ItemMng.Inst.GetItem(Pid, Blade).info.nAvatarSerial);

            pm.Parse(_PACKET_SERVER_CLIENT_UNEQUIP_ITEM_ID, new _PACKET_SERVER_CLIENT_UNEQUIP_ITEM { nReturnCode = 1, nSerial = Avatar, nItemSerial = Blade });
            Assert.Equal(Basic + ".prefab", c.parts[PART.WEAPON_R].path);
            Assert.True(blade == null);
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
