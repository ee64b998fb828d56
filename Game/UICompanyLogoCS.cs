/*
 * Plays the logo scene. Start scales an 800 by 480 layout to the screen, loads the scene file and
 * its thirteen logo pieces, and starts an iTween value tween for the first piece. OnGUI draws that
 * piece at its current rect, which UpdatePos moves on each tween step. The other pieces stay fixed
 * at their origin rects.
 */
using UnityEngine;

public class UICompanyLogoCS : MonoBehaviour
{
	private float m_fScaleWidth;
	private float m_fScaleHeight;

	private UIData logoD;
	private UIData logoR;
	private UIData logoE;
	private UIData logoA;
	private UIData logoM;
	private UIData logoRR;
	private UIData logoEE;
	private UIData logoP;
	private UIData logoU;
	private UIData logoB;
	private UIData logoL;
	private UIData logoI;
	private UIData logoC;

	private string sceneName = "companyLogo";

	private void Start()
	{
		// On a 1600 by 960 screen both factors are 2, so layout coordinates double; screens with a
		// different aspect ratio stretch the images.
		m_fScaleWidth = Screen.width / 800f;
		m_fScaleHeight = Screen.height / 480f;
		UIDataManager.GetInstance().LoadFile(sceneName);
		_LoadImg();
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
		GUI.matrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), Quaternion.identity, new Vector3(m_fScaleWidth, m_fScaleHeight, 1f));
		// Only this piece is drawn at its current rect, so it is the only one that moves.
		GUI.DrawTexture(logoD.getCurrentRect(), logoD.getImg());
		GUI.DrawTexture(logoR.getOriginRect(), logoR.getImg());
		GUI.DrawTexture(logoE.getOriginRect(), logoE.getImg());
		GUI.DrawTexture(logoA.getOriginRect(), logoA.getImg());
		GUI.DrawTexture(logoM.getOriginRect(), logoM.getImg());
		GUI.DrawTexture(logoRR.getOriginRect(), logoRR.getImg());
		GUI.DrawTexture(logoEE.getOriginRect(), logoEE.getImg());
		GUI.DrawTexture(logoP.getOriginRect(), logoP.getImg());
		GUI.DrawTexture(logoU.getOriginRect(), logoU.getImg());
		GUI.DrawTexture(logoB.getOriginRect(), logoB.getImg());
		GUI.DrawTexture(logoL.getOriginRect(), logoL.getImg());
		GUI.DrawTexture(logoI.getOriginRect(), logoI.getImg());
		GUI.DrawTexture(logoC.getOriginRect(), logoC.getImg());
	}

	private void _LoadImg()
	{
		logoD = UIDataManager.GetInstance().getUIData("logoD");
		logoR = UIDataManager.GetInstance().getUIData("logoR");
		logoE = UIDataManager.GetInstance().getUIData("logoE");
		logoA = UIDataManager.GetInstance().getUIData("logoA");
		logoM = UIDataManager.GetInstance().getUIData("logoM");
		logoRR = UIDataManager.GetInstance().getUIData("logoRR");
		logoEE = UIDataManager.GetInstance().getUIData("logoEE");
		logoP = UIDataManager.GetInstance().getUIData("logoP");
		logoU = UIDataManager.GetInstance().getUIData("logoU");
		logoB = UIDataManager.GetInstance().getUIData("logoB");
		logoL = UIDataManager.GetInstance().getUIData("logoL");
		logoI = UIDataManager.GetInstance().getUIData("logoI");
		logoC = UIDataManager.GetInstance().getUIData("logoC");

		// Over 2 seconds, the first piece travels from (500, 50) to its origin position with an
		// overshooting back ease, and iTween calls UpdatePos on this object with each interpolated
		// Vector2.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", new Vector2(500f, 50f),
			"to", logoD.getOriginPosition(),
			"onupdate", "UpdatePos",
			"easetype", "easeInOutBack",
			"time", 2));
	}

	private void UpdatePos(Vector2 vec)
	{
		logoD.setCurrentPosition(vec);
	}
}
