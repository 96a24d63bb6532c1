using UnityEngine;

[ExecuteInEditMode]
public class UIBackground : MonoBehaviour
{
	public UISprite								img_back;
	public Transform							target;

	public bool									hideInactive;
	public int									border_x;
	public int									border_y;

	// 최초 1번만 셋팅할때.. 이미 창크기 다 정해지면 1번만 계산하도록.
	// unity tool 로 직접 건드려줘도 되는데 실수.. 혹은 다른사람이 건드린줄 모르고 건드리고 움직이고 적용안되고 소모전;;
	public bool									runOnlyOnce = true;

	//---------------------------------------------------------
	void Awake()
	{
		if(img_back == null)
		{
			img_back = GetComponent<UISprite>();
		}
	}

	void Start ()
	{
		Set();
	}
	
	void Update ()
	{
		if (!runOnlyOnce)
		{
			Set();
		}
	}

	/// <summary>
	/// target Bounds에 맞게 이미지 설정
	/// </summary>
	
	[ContextMenu("Set")]
	public void Set()
	{
		if(img_back == null)
		{
			return;
		}

		// Get the bounds using the relative transform, 구하려는 곳의 모든 gameObject 꺼놔야된다.
		gameObject.SetActive(false);
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(target.transform, !hideInactive);
		gameObject.SetActive(true);
		
		Vector3 scale = target.transform.localScale;
		
		// Apply scale
		b.min = Vector3.Scale(b.min, scale);
		b.max = Vector3.Scale(b.max, scale);

		// Example: bounds 300x200 with border 20x10 give a 320x210 sprite; fractions are
		// truncated.
		img_back.SetDimensions((int)b.size.x + border_x, (int)b.size.y + border_y);

		// new dimension 을 child 한테 적용 (NGUITool.AddChild 하고 강제로 active 를 바로 처리않으면 적용안됨..)
		img_back.UpdateChildren ();
	}
}
