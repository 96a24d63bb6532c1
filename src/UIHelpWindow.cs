/*
 * Shows a paged help message box with one image per page. Start casts the message box's userdata
 * to a Sprite array of path and name pairs, builds a hidden UISprite for each pair, and shows the
 * current page. The left and right buttons move nPage within that list, copy the chosen sprite
 * onto img_main, and update the page label. The OK button is activated once the last page is
 * shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHelpWindow : UIMessagebox 
{
	[System.Serializable]
	public class Sprite {
		public string path;
		public string name;
	}

	public UISprite img_main;
	public UILabel txt_page;

	private int nPage = 0;	
	private List<UISprite> list_img_tutorial = new List<UISprite>();

	private void Awake()
	{
		var base_info = GetComponent<UIBase>();
		// Only a DEFAULT id is replaced, so an id that is already set is kept.
		if (base_info != null && base_info.m_UIID == UIMng.UIID.DEFAULT)
			base_info.m_UIID = UIMng.UIID.MESSAGEBOX_HELP_WINDOW;
	}
	
	protected override void Start() {
		base.Start();
		nPage = 0;
		// userdata must be a Sprite array, or this cast throws.
		Sprite[] sprites = (Sprite[])m_MessageBox.userdata;
		LoadTutorialImage(sprites);
		SetPageIndex();		
	}

	public void Init() 
	{
		if(list_img_tutorial.Count > 0)	list_img_tutorial.Clear();
		nPage = 0;
	}

	public void OnClickBtnLeft()
	{
		if(nPage-1 >= 0)
		{
			nPage--;
			ShowPage();
			SetPageIndex();
		}
	}

	public void OnClickBtnRight()
	{
		if(list_img_tutorial.Count > nPage+1)
		{
			nPage++;
			ShowPage();
			SetPageIndex();
		}
	}

	private void SetPageIndex() 
	{
		txt_page.text = StringMng.Format("{0}/{1}", (nPage+1), list_img_tutorial.Count); 
		// Nothing here deactivates the button again.
		if ((nPage+1) == list_img_tutorial.Count) m_btn_OK.SetActive(true);
	}

	public void LoadTutorialImage(Sprite[] user_data)
	{
		if(list_img_tutorial.Count > 0)	list_img_tutorial.Clear();		
				
		for(int ii=0; user_data.Length>ii; ii++)
		{
			GameObject go = new GameObject("tutorial_sprite");
			go.SetActive(false);
			go.transform.parent = transform;
			UISprite spr = go.AddComponent<UISprite>();
			spr.atlas = SingletonBase<ResourceManager>.Inst.Load<UIAtlas>(user_data[ii].path, false);
			spr.spriteName = user_data[ii].name;			
			list_img_tutorial.Add(spr);
		}

		// ShowPage indexes the list by nPage, so an empty array throws here.
		ShowPage();
	}

	private void ShowPage()
	{
		img_main.atlas = list_img_tutorial[nPage].atlas;
		img_main.spriteName = list_img_tutorial[nPage].spriteName;
	}
}
