// The engine's part for the tutorial's character creator: its prefab as the inspector holds it.
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The creator's prefab: for each playable class (an avatar row of the creature table) a toggle of its class tab that
    /// calls OnCharacterToggleChange, a preview slot, the class id that the server is sent and its ability row; the point
    /// where the chosen class shows; and its first shop row.
    /// </summary>
    public static class TutorialCreator
    {
        public const string Path = "UI/Prefab/Tutorial/UITutorialCharacterCreator";

        public static void Register()
        {
            Resources.RegisterPrefab(Path, Build);
        }

        static GameObject Build()
        {
            var go = new GameObject("UITutorialCharacterCreator");
            go.SetActive(false);
            UITutorialCharacterCreator creator = go.AddComponent<UITutorialCharacterCreator>();
            _TABLE_CREATURE[] classes = TableManager.Inst.m_TABLE_CREATURE.All().Where(c => c.IsAvatar()).OrderBy(c => c.dwID).ToArray();
            creator.character_table_index_array = classes.Select(c => (int)c.dwID).ToArray();
            creator.character_index_for_server = creator.character_table_index_array.ToArray();
            creator.ability_indexs = classes.Select(c => (int)c.dwAbility_index).ToArray();
            creator.character = new Character[classes.Length];
            // The creator's shop rows start at Shop_Character (the first character, free), one row on for each character owned.
            creator.n_tb_shop_basic_index = 10;
            var show = new GameObject("ShowPos");
            show.transform.parent = go.transform;
            creator.character_object = new[] { show };
            var tab = new GameObject("toggle_tab_class");
            tab.transform.parent = go.transform;
            creator.toggle_tab_class = tab.AddComponent<UIToggleTab>();
            creator.toggle_tab_class.ui_toggle = new UIToggle[classes.Length];
            for (int i = 0; i < classes.Length; i++)
            {
                var t = new GameObject("ui_toggle[" + i + "]");
                t.transform.parent = tab.transform;
                UIToggle toggle = t.AddComponent<UIToggle>();
                toggle.group = 1;
                EventDelegate.Add(toggle.onChange, new EventDelegate(creator, "OnCharacterToggleChange"));
                creator.toggle_tab_class.ui_toggle[i] = toggle;
            }
            Boot.Carries(go, creator);
            return go;
        }
    }
}
