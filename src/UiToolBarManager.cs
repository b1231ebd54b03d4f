/*
 * Lays out the toolbars once in Awake. The footer banner is placed at the bottom center of the
 * screen, and the two bottom anchors are offset upward by the banner's height plus offsets saved
 * in PlayerPrefs. The top toolbar is placed at the top center. Start and Update are empty.
 */
using UnityEngine;

	public class UiToolBarManager : MonoBehaviour {
		GameObject FooterBannerBase;
		GameObject BottomToolbar;
		GameObject BottomCursorbar;
		GameObject TopToolBar;
		UIAnchor BottomToolBarAnchor;
		UIAnchor BottomCursorBarAnchor;
		

		void Awake () {
			int toolBarOffsetY = PlayerPrefs.GetInt("toolpos",0);
			int cursorBarOffsetY = PlayerPrefs.GetInt("cursorpos",0);

			BottomToolbar = GameObject.Find( "BottomToolbar" );
			BottomCursorbar = GameObject.Find( "BottomCursorbar" );
			TopToolBar = GameObject.Find( "TopToolbar" );
			FooterBannerBase = GameObject.Find("FooterBannerBase");
			BottomToolBarAnchor = GameObject.Find("BottomToolbarAnchor").GetComponent<UIAnchor>();
			BottomCursorBarAnchor = GameObject.Find("BottomCursorbarAnchor").GetComponent<UIAnchor>();

			

			// Screen point (width/2, 0) is the bottom center, converted to world space. Only x and
			// y are used, and the banner keeps its own z.
			Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f,0f,0f));
			FooterBannerBase.transform.position = new Vector3(pos.x, pos.y,FooterBannerBase.transform.position.z);
			Vector3 pos2 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f,FooterBannerBase.GetComponent<tk2dSprite>().GetUntrimmedBounds().size.y * PlayerPrefs.GetFloat("WebDpiRatio") ,0f));
			// The offset is the banner's renderer height plus the saved toolpos: a height of 1.5
			// and toolpos 20 give 21.5. A missing key adds 0, and cursorpos is applied the same
			// way below.
			BottomToolBarAnchor.pixelOffset.y = FooterBannerBase.renderer.bounds.max.y - FooterBannerBase.renderer.bounds.min.y + toolBarOffsetY;
			BottomCursorBarAnchor.pixelOffset.y = FooterBannerBase.renderer.bounds.max.y - FooterBannerBase.renderer.bounds.min.y + cursorBarOffsetY;
			
			// Screen point (width/2, height) is the top center, where the top toolbar is placed,
			// keeping its z.
			Vector3 pos3 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f,Screen.height,0f));
			TopToolBar.transform.position = new Vector3(pos3.x, pos3.y,TopToolBar.transform.position.z);
			Debug.Log(FooterBannerBase.transform.localPosition);
		}
		// Use this for initialization
		void Start () {

		}	
		// Update is called once per frame
		void Update () {
		}
	}
