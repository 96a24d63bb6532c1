/*
 * Confirmation popup for combining a main item with a material item. Awake builds two item views
 * into the first two slots. Set fills them from a ComposeBox request and shows the panel for its
 * type, with held and required material counts for MONSTER_ITEM. OK forwards the request's
 * callback to its target by message name and hides the popup; Cancel only hides it.
 */
using UnityEngine;

public class UIComposeBox : UIBase
{
    public GameObject[] UIItem_slots;
    public UIItem main_mon;
    public UIItem material_mon;

    public GameObject obj_monster;
    public GameObject obj_item;
    public GameObject obj_monster_item;

    public UILabel txt_cur_material;
    public UILabel txt_need_materail;

    public enum ComposeType
    {
        ITEM,
        MONSTER,
        MONSTER_ITEM,
    }

    /// <summary>
    /// Request passed to Set. It holds the two items to show, the layout type, and the target
    /// object, method name and argument that OnOkClick calls back.
    /// </summary>
    public class ComposeBox
    {
        public Item mainItem;
        public Item materialItem;

        public GameObject goTarget;
        public ComposeType type;
        public string strOkFuncName;
        public object objParam;
    }

    // member 
    protected ComposeBox m_ComposeBox = null;

    private void Awake()
    {
        m_UIID = UIMng.UIID.COMPOSE;

        // UIItem_slots needs at least two entries: slot 0 holds the main view and slot 1 the
        // material view.
        this.main_mon = Item.CreateUI();
        NGUITools.SetChild(this.UIItem_slots[0], this.main_mon.gameObject);

        this.material_mon = Item.CreateUI();
        NGUITools.SetChild(this.UIItem_slots[1], this.material_mon.gameObject);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// mainItem and materialItem are read whenever their views exist, so a request must set both.
    /// </summary>
    public void Set(ComposeBox compose)
    {
        this.m_ComposeBox = compose;

        if ( this.main_mon )
        {
            this.main_mon.item = compose.mainItem;

            // Without table data the view keeps its item reference but is not initialized.
            if ( compose.mainItem.tb_item != null ) {
                this.main_mon.Init(compose.mainItem.tb_item);
            }
            
            this.main_mon.SetSize(140);
        }

        if ( this.material_mon )
        {
            this.material_mon.item = compose.materialItem;
            
            if ( compose.materialItem.tb_item != null ) {
                this.material_mon.Init(compose.materialItem.tb_item);
            }
            
            this.material_mon.SetSize(140);
        }

        // After this, the one panel that matches the type is active.
        if( m_ComposeBox.type == ComposeType.MONSTER )
        {
            NGUITools.SetActive(this.obj_monster, true);
            NGUITools.SetActive(this.obj_item, false);
            NGUITools.SetActive(this.obj_monster_item, false);
        }
        else if( m_ComposeBox.type == ComposeType.ITEM )
        {
            NGUITools.SetActive(this.obj_monster, false);
            NGUITools.SetActive(this.obj_item, true);
            NGUITools.SetActive(this.obj_monster_item, false);
        }
        else if(m_ComposeBox.type == ComposeType.MONSTER_ITEM )
        {
            NGUITools.SetActive(this.obj_monster, false);
            NGUITools.SetActive(this.obj_item, false);
            NGUITools.SetActive(this.obj_monster_item, true);

            // The required count comes from the enchant table row named by the main item's enchant
            // index. If no row matches, both count labels keep their earlier text.
            _TABLE_ENCHANT table_enchant = TableManager.Inst.m_TABLE_ENCHANT.Find( compose.mainItem.tb_item.dwEnchant_index );

            if (table_enchant != null)
            {
                if (this.txt_cur_material) {
                    this.txt_cur_material.text = compose.materialItem.material_data.nCount.ToString();
                }

                if (this.txt_need_materail) {
                    this.txt_need_materail.text = table_enchant.dwMaterialCount.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Uses the request from the last Set call, so Set must run before this.
    /// </summary>
    public void OnOkClick() {
        ComposeBox compose = this.m_ComposeBox;

        // The callback is skipped when there is no target. DontRequireReceiver lets SendMessage
        // pass silently when the target has no method of that name.
        if ( compose.goTarget != null )
            compose.goTarget.SendMessage(compose.strOkFuncName, compose.objParam, SendMessageOptions.DontRequireReceiver);

        NGUITools.SetActive(this.gameObject, false);
    }
    
    public void OnCancelClick() {
        NGUITools.SetActive(this.gameObject, false);
    }
}
