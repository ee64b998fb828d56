using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class mainLogoJS : MonoBehaviour
{
	public GUIStyle backgroundStyle;

	public Texture2D bg1;

	public Vector2 bg1Pos;

	public Texture2D bg2;

	public Vector2 bg2Pos;

	public Texture2D btn1;

	public Vector2 btn1Pos;

	private float m_fScaleWidth;

	private float m_fScaleHeight;

	public virtual void Start()
	{
		// Scale factors map an 800x480 design layout onto the real screen; a 1600x960 screen gives
		// 2 and 2.
		m_fScaleWidth = UnityBuiltins.parseFloat(Screen.width) / 800f;
		m_fScaleHeight = UnityBuiltins.parseFloat(Screen.height) / 480f;
	}

	public virtual void OnGUI()
	{
		// OnGUI can run several times per frame, once per GUI event, so this logs repeatedly.
		Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Screen.width :", Screen.width), " "), "Screen.height :"), Screen.height));
		// Later GUI calls in this pass are scaled by the factors set in Start, so positions are
		// given in 800x480 units.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), Quaternion.identity, new Vector3(m_fScaleWidth, m_fScaleHeight, 1f));
		string text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Screen.width :", Screen.width), " "), "Screen.height :"), Screen.height);
		GUI.Label(new Rect(0f, 0f, Screen.width, Screen.height), text, backgroundStyle);
	}

	public virtual Component FindUtil()
	{
		// Looks up the object and component by name on each call; GameObject.Find only sees active
		// objects.
		return GameObject.Find("UtiObj").GetComponent("Util");
	}

	public virtual void Main()
	{
	}

	public mainLogoJS()
	{
	}
}
