/*
 * Places the settings button and player icon once, at Start, according to the main camera's aspect
 * ratio. Landscape ratios of at least 1.3 move both elements, while narrower ratios only log a
 * label.
 */
using UnityEngine;

public class aspectRatioHandler : MonoBehaviour {

	public GameObject m_settingsButton;
	public GameObject m_playerIcon;


	// Use this for initialization
	void Start () 
	{
		moveAspect();
	}

	void moveAspect()
	{
		// Branches are checked from widest to narrowest, so the first threshold the aspect meets
		// wins. A 1920x1080 screen gives 1.777, takes this branch and puts the two elements at x
		// -425 and 425.
		if(Camera.main.aspect >= 1.7)
		{
			Debug.Log("16:9");

			m_settingsButton.GetComponent<RectTransform>().localPosition = new Vector3(-425, 226, 0);
			m_playerIcon.GetComponent<RectTransform>().localPosition = new Vector3(425, 225, 0);
		}
		else if (Camera.main.aspect >= 1.63)
		{
			Debug.Log("5:3");

			m_settingsButton.GetComponent<RectTransform>().localPosition = new Vector3(-400, 227, 0);
			m_playerIcon.GetComponent<RectTransform>().localPosition = new Vector3(400, 225, 0);
		}
		else if (Camera.main.aspect >= 1.6)
		{
			Debug.Log("16:10");

			m_settingsButton.GetComponent<RectTransform>().localPosition = new Vector3(-375, 228, 0);
			m_playerIcon.GetComponent<RectTransform>().localPosition = new Vector3(375, 225, 0);
		}
		else if (Camera.main.aspect >= 1.5)
		{
			Debug.Log("3:2");

			m_settingsButton.GetComponent<RectTransform>().localPosition = new Vector3(-350, 229, 0);
			m_playerIcon.GetComponent<RectTransform>().localPosition = new Vector3(350, 225, 0);
		}
		else if (Camera.main.aspect >= 1.3) // this is the 'main design format'
		{
			Debug.Log("4:3");

			// At 1.333 the elements sit 325 units either side of centre, the narrowest spread.
			// Each wider band moves them 25 units further out and lowers the settings button by
			// one unit.
			m_settingsButton.GetComponent<RectTransform>().localPosition = new Vector3(-325, 230, 0);
			m_playerIcon.GetComponent<RectTransform>().localPosition = new Vector3(325, 230, 0);
		}
		else if (Camera.main.aspect >= 1.2)
		{
			// Below 1.3 no position is set, so the elements keep the layout the scene gives them.
			Debug.Log("5:4");
		}
		else if (Camera.main.aspect >= 0.7)
		{
			Debug.Log("3:4");
		}
		else if (Camera.main.aspect >= 0.65)
		{
			Debug.Log("2:3");
		}
		else if (Camera.main.aspect >= 0.62)
		{
			Debug.Log("10:16");
		}
		else if (Camera.main.aspect >= 0.59)
		{
			Debug.Log("3:5");
		}
		else if (Camera.main.aspect >= 0.55)
		{
			Debug.Log("9:16");
		}
		else 
		{
			Debug.Log("smaller portrait than ever");
		}

		Debug.Log("camera aspect ratio:   " + Camera.main.aspect);

	}// moveAspect() end
}// class end
