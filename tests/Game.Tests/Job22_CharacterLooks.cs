/*
 * Tests how an avatar's displayed parts follow the equip and costume flows in the lobby, against
 * the in-process game server. SignIn seeds the player's data, registers prefab factories for three
 * part paths and waits until the lobby has built its avatar. Each test sends a request from the UI
 * or the packet manager, then lets Job11_UIFramework.Replies deliver the server's answers.
 * Server-side records are read under World.Server.Store.Lock, and client state through the item
 * manager and the lobby's avatar.
 */
using UnityEngine;
using Xunit;
using PART = CharacterParts.PART_TYPE;

namespace Game.Tests
{
    public class Job22_CharacterLooks
    {
        /// <summary>
        /// Serials of the blade item and the cloth costume, used both when seeding and for client
        /// lookups.
        /// </summary>
        const int Blade = 7, Cloth = 9;
        /// <summary>
        /// Resource paths registered below. A built part reports its path with ".prefab" appended.
        /// </summary>
        const string Basic = "Character/Warrior/Warrior_Part10", BladePath = "Character/Warrior/Item/Warrior_Blade01", ClothPath = "Character/Warrior/Costume/Warrior_Costume01";

        /// <summary>
        /// Builds the smallest object the avatar can attach as a part: a skinned renderer with a
        /// Custom/Character material, and a CharacterPart with no bone names.
        /// </summary>
        static GameObject Part(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Character"));
            go.AddComponent<CharacterPart>().boneNames = new string[0];
            return go;
        }

        // A warrior (creature 101) with the blade (item 10001) and a cloth costume (20001), signed in to the stand-in: the
        // lobby's avatar, which the lobby makes again as the avatar's data changes, with its basic parts.
        static GameServer.PlayerRecord SignIn(out UILobbyCharacter lobby)
        {
            // The callback seeds the data before sign-in delivers it to the client.
            GameServer.PlayerRecord me = Job11_UIFramework.SignIn(d =>
            {
                // Empty ignore lists, so no file or asset is skipped when parts load.
                CacheEntry.SetupIgnoreFiles(new System.Collections.Generic.List<string>());
                CacheEntry.SetupIgnoreAssets(new System.Collections.Generic.List<string>());
                Resources.RegisterPrefab(Basic, () => Part("Warrior_Part10"));
                Resources.RegisterPrefab(BladePath, () => Part("Warrior_Blade01"));
                Resources.RegisterPrefab(ClothPath, () => Part("Warrior_Costume01"));
                d.AvatarData[0].nAvatarID = 101;
                d.ItemData[0].nSerial = Blade; d.ItemData[0].nItemID = 10001; d.ItemData[0].nCount = 1;
                d.CostumeData[0].nSerial = Cloth; d.CostumeData[0].nCostumeID = 20001; d.CostumeData[0].nCount = 1;
            });
            // The local copy is needed because an out parameter cannot be captured by the lambda
            // below.
            UILobbyCharacter shown = lobby = UIMng.Inst.GetUI<UILobbyCharacter>(UIMng.UIID.LOBBY_CHARACTER);
            // Before any equip, the right-hand weapon slot shows the basic part.
            Assert.True(Job11_UIFramework.Pump(() => shown.characters[0] != null, 30));
            Assert.Equal(Basic + ".prefab", shown.characters[0].parts[PART.WEAPON_R].path);
            return me;
        }

        // The blade's info as a click on its inventory cell opens it, from the lobby.
        static UIInventoryItemInfo BladeInfo()
        {
            UILobbyTop.OnClickLobbyTopUI(UILobbyTop.LOBBY_STATE.INVENTORY);
            // Two frames let the inventory build its cells before the blade's cell is fetched.
            Engine.RunFrames(2);
            UIItem cell = ItemMng.Inst.GetItem(Me(), Blade).GetUI(UIMng.UIID.INVENTORY);
            cell.On_Click(cell);
            return UIMng.Inst.GetUI<UIInventoryItemInfo>(UIMng.UIID.INVENTORY_ITEM_INFO);
        }

        /// <summary>
        /// Current player id as the uint the item manager is keyed by.
        /// </summary>
        static uint Me() => (uint)GameDataMng.Inst.cur_player_id;

        [Fact]
        public void EquippingAnItemChangesThePartShown()
        {
            GameServer.PlayerRecord me = SignIn(out UILobbyCharacter lobby);
            // Read afresh on each call, since the part object is replaced when the avatar is
            // rebuilt.
            CharacterPart Weapon() => lobby.characters[0].parts[PART.WEAPON_R];

            BladeInfo().OnClickEquip();
            Job11_UIFramework.Replies();
            // The server stores the blade's serial in the avatar's first equip slot.
            lock (World.Server.Store.Lock) Assert.Equal(Blade, me.Data.AvatarData[0].nEquip[0]);
            Assert.Equal(BladePath + ".prefab", Weapon().path);
            // The new part hangs under the avatar's own transform.
            Assert.Same(lobby.characters[0].cached_transform, Weapon().transform.parent);
            Assert.Equal(me.Data.AvatarData[0].nSerial, ItemMng.Inst.GetItem(Me(), Blade).info.nAvatarSerial);

            BladeInfo().OnClickUnEquip();
            Job11_UIFramework.Replies();
            // Unequip clears the slot to 0, and the basic part comes back.
            lock (World.Server.Store.Lock) Assert.Equal(0, me.Data.AvatarData[0].nEquip[0]);
            Assert.Equal(Basic + ".prefab", Weapon().path);
            World.NoErrors();
        }

        // The server no longer holds the blade (gone from the player's store since the sign-in): it refuses the equip, and the
        // avatar keeps its basic weapon.
        [Fact]
        public void RefusedEquipKeepsThePart()
        {
            GameServer.PlayerRecord me = SignIn(out UILobbyCharacter lobby);
            // Only the server's copy loses its serial. The client still lists the blade, so the
            // click still sends the equip request.
            lock (World.Server.Store.Lock) me.Data.ItemData[0].nSerial = 0;
            BladeInfo().OnClickEquip();
            Job11_UIFramework.Replies();
            lock (World.Server.Store.Lock) Assert.Equal(0, me.Data.AvatarData[0].nEquip[0]);
            Assert.Equal(Basic + ".prefab", lobby.characters[0].parts[PART.WEAPON_R].path);
            // The client's blade stays linked to no avatar.
            Assert.Equal(0, ItemMng.Inst.GetItem(Me(), Blade).info.nAvatarSerial);
        }

        // The costume shop's order (UIShopItem.SendCostumeEquip): the costume is equipped, then shown; a hidden costume is
        // not put on.
        [Fact]
        public void EquippedCostumeShowsOnceShown()
        {
            GameServer.PlayerRecord me = SignIn(out UILobbyCharacter lobby);
            CharacterPart Worn() => lobby.characters[0].parts[PART.COSTUME_CLOTH];
            PacketManager pm = SocketMng.Inst.PacketManager;
            int avatar = GameDataMng.Inst.cur_avatar_serial;
            pm.Send_Equip_Costume(0, avatar, Cloth);
            Job11_UIFramework.Replies();
            // The server files the cloth costume in the avatar's second costume slot.
            lock (World.Server.Store.Lock) Assert.Equal(Cloth, me.Data.AvatarData[0].nCostume[1]);
            Assert.Equal(Cloth, ItemMng.Inst.GetCostumeAvatarEquip(Me(), avatar, (int)_TABLE_ITEM.SLOT.COSTUME_CLOTH).costume_data.nSerial);
            // Equipped but not yet shown, so no costume part is worn.
            Assert.Null(Worn());

            // A last argument of 1 shows the costume; 0 below hides it again.
            pm.Send_Costume_Show(avatar, 1, 1);
            Job11_UIFramework.Replies();
            Assert.Equal(ClothPath + ".prefab", Worn().path);

            pm.Send_Costume_Show(avatar, 1, 0);
            Job11_UIFramework.Replies();
            Assert.Null(Worn());
            World.NoErrors();
        }
    }
}
