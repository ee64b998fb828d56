/*
 * Draws the character-select screen with immediate-mode GUI. Start reads the scale factors, loads
 * the scene's layout file and fetches each element's UIData by key. OnGUI then scales the
 * fixed-size layout to the screen and draws the ball button, the bar and title textures, and the
 * two voice buttons at their origin rects.
 */
using UnityEngine;

public class UICharacterSelectCS : MonoBehaviour
{
	private float m_fScaleWidth;
	private float m_fScaleHeight;

	private UIData topBarBg;
	private UIData chSelectTitle;
	private UIData leftBarBg;
	private UIData rightBarBg;
	private UIData decisionTitle;
	private UIData btnLeftVoice;
	public GUIStyle btnLeftVoiceSty;
	private UIData btnRightVoice;
	public GUIStyle btnRightVoiceSty;
	private UIData btnBall;
	public GUIStyle btnBallSty;

	private string sceneName = "characterSelect";

	private void Start()
	{
		m_fScaleWidth = UIUtil.GetFScaleW();
		m_fScaleHeight = UIUtil.GetFScaleH();
		UIDataManager.GetInstance().LoadFile(sceneName);
		_LoadImg();
	}

	private void _LoadImg()
	{
		topBarBg = UIDataManager.GetInstance().getUIData("topBarBg");
		chSelectTitle = UIDataManager.GetInstance().getUIData("chSelectTitle");
		leftBarBg = UIDataManager.GetInstance().getUIData("leftBarBg");
		rightBarBg = UIDataManager.GetInstance().getUIData("rightBarBg");
		decisionTitle = UIDataManager.GetInstance().getUIData("decisionTitle");
		btnLeftVoice = UIDataManager.GetInstance().getUIData("btnLeftVoice");
		btnRightVoice = UIDataManager.GetInstance().getUIData("btnRightVoice");
		btnBall = UIDataManager.GetInstance().getUIData("btnBall");
	}

	private void OnGUI()
	{
		// Scaling the GUI matrix lets every rect stay in layout units; for example, a scale of 2
		// draws a rect at x 100 at screen x 200.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), Quaternion.identity, new Vector3(m_fScaleWidth, m_fScaleHeight, 1f));

		// The ball button is drawn before the textures, so they render on top of it.
		GUI.Button(btnBall.getOriginRect(), string.Empty, btnBallSty);

		GUI.DrawTexture(topBarBg.getOriginRect(), topBarBg.getImg());
		GUI.DrawTexture(chSelectTitle.getOriginRect(), chSelectTitle.getImg());
		GUI.DrawTexture(leftBarBg.getOriginRect(), leftBarBg.getImg());
		GUI.DrawTexture(rightBarBg.getOriginRect(), rightBarBg.getImg());
		GUI.DrawTexture(decisionTitle.getOriginRect(), decisionTitle.getImg());

		GUI.Button(btnLeftVoice.getOriginRect(), string.Empty, btnLeftVoiceSty);
		GUI.Button(btnRightVoice.getOriginRect(), string.Empty, btnRightVoiceSty);
	}

	private void Update()
	{
	}
}
