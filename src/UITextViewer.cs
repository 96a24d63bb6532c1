/*
 * Text popup: OpenViewr replaces the title and the whole body text, then sets the scroll value
 * back to 0.
 */
using UnityEngine;

public class UITextViewer : UIBase
{
	public UILabel m_Title;
	public UITextList m_Contents;
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public void OpenViewr(string title, string contents)
	{
		m_Title.text = title;
		m_Contents.Clear();
		m_Contents.Add(contents);
		m_Contents.scrollValue = 0.0f;

	}

}
