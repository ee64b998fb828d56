// Stand-in for the unity-webview plug-in's WebViewObject: shows no page and fetches nothing. It keeps
// the URL it was asked to load, its margins and whether it is visible; the message callback given to
// Init is kept and never called (no page can send a message).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> callback;

	public string Url { get; private set; }
	public int[] Margins { get; private set; }
	public bool Visible { get; private set; }

	public void Init(Action<string> cb)
	{
		callback = cb;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void SetVisibility(bool v)
	{
		Visible = v;
	}
}
