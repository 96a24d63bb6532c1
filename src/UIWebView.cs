using UnityEngine;

public class UIWebView : UIBase
{
}
