/*
 * Rolling credits screen. On Start, LoadXML reads the Credit XML from Resources, sets the tween
 * duration from the root's delay attribute, and creates one label per creditData under the table
 * with its color, size and text, adding up their heights. Set then aims the tween at y = 360 plus
 * that total, so it must run after LoadXML.
 */
using UnityEngine;
using System.Globalization;

public class UICredits : UIBase {
    public UITable ui_table;
    public TweenPosition tween_pos;

    int text_size = 0;

    void Awake() {
        m_UIID = UIMng.UIID.CREDITS;
    }

    protected override void Start()
    {
        base.Start();
        LoadXML();
        Set();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void Set()
    {
        if (tween_pos)
        {
            // With labels totalling 1200 in height, the table tweens to y 1560. The start position
            // is left as configured.
            tween_pos.to = new Vector3(0f, 360 + text_size, 0f);
        }
    }

    private void LoadXML()
    {
        string data = Resources.Load<TextAsset>("Credit").text;
        XMLParser parser = new XMLParser();
        XMLNode node = parser.Parse(data);

        XMLNode creditRoot = node.GetNode("CreditRoot>0");
        // The invariant culture keeps the decimal point fixed whatever the device locale is.
        tween_pos.duration = float.Parse(creditRoot.GetValue("@delay"), CultureInfo.InvariantCulture);

        XMLNodeList creditNodeList = creditRoot.GetNodeList("creditDatas>0>creditData");

        foreach(XMLNode creditData in creditNodeList)
        {
            GameObject go;
            UILabel ul;
            float[] colorValue = StringToRGBA(creditData.GetValue("@color"));
            int size = int.Parse(creditData.GetValue("@size"));
            string text = creditData.GetValue("@text");
            go = Util.Instantiate<GameObject>("UI/Prefab/Lobby/UILabel.prefab");
            ul = go.GetComponent<UILabel>();
            NGUITools.SetChild(ui_table.gameObject, ul.gameObject);
            ul.color = new Color(colorValue[0], colorValue[1], colorValue[2], colorValue[3]);
            ul.fontSize = size;
            ul.text = text;
            // Height is read right after the text is set; the sum drives the scroll distance in
            // Set.
            text_size += ul.height;
        }

        ui_table.repositionNow = true;
    }

    /// <summary>
    /// Reads four five-character numbers at offsets 0, 7, 14 and 21, so fields are separated by two
    /// characters. For example, "1.000, 0.500, 0.250, 1.000" gives {1, 0.5, 0.25, 1}, and a shorter
    /// string throws.
    /// </summary>
    private float[] StringToRGBA(string str)
    {
        float[] result = new float[4];

        result[0] = float.Parse(str.Substring(0, 5), CultureInfo.InvariantCulture);
        result[1] = float.Parse(str.Substring(7, 5), CultureInfo.InvariantCulture);
        result[2] = float.Parse(str.Substring(14, 5), CultureInfo.InvariantCulture);
        result[3] = float.Parse(str.Substring(21, 5), CultureInfo.InvariantCulture);

        return result;
    }
}
