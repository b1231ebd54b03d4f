// Stand-in for the ad module (AdManager, AdWebViewMenu, AdEscapeWall, Rectangle): no ad is shown;
// each call is logged, nothing more.
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public void SceanMove() { Debug.Log("AdManager.SceanMove()"); }
	public void AdShowBanner() { Debug.Log("AdManager.AdShowBanner()"); }
	public void AdHideBanner() { Debug.Log("AdManager.AdHideBanner()"); }
	public void AdHideBanner2() { Debug.Log("AdManager.AdHideBanner2()"); }
	public void AdShowBigBanner() { Debug.Log("AdManager.AdShowBigBanner()"); }
	public void AdHideBigBanner() { Debug.Log("AdManager.AdHideBigBanner()"); }
	public void AdShowIcon() { Debug.Log("AdManager.AdShowIcon()"); }
	public void AdHideIcon() { Debug.Log("AdManager.AdHideIcon()"); }
}

public class AdWebViewMenu : MonoBehaviour
{
	public void HintShow(int stageNo) { Debug.Log("AdWebViewMenu.HintShow(" + stageNo + ")"); }
	public void SetVisibilityOn() { Debug.Log("AdWebViewMenu.SetVisibilityOn()"); }
	public void SetVisibilityOff() { Debug.Log("AdWebViewMenu.SetVisibilityOff()"); }
}

public class AdEscapeWall : MonoBehaviour
{
	public void VisibilityOff() { Debug.Log("AdEscapeWall.VisibilityOff()"); }
	public void escape_wall_on() { Debug.Log("AdEscapeWall.escape_wall_on()"); }
}

public class Rectangle : MonoBehaviour
{
	public void CollOn() { Debug.Log("Rectangle.CollOn()"); }
	public void CollOff() { Debug.Log("Rectangle.CollOff()"); }
}
