/*
 * Title screen. Outside test mode it asks LoadXml to load data, seeds the saved identity values,
 * posts them to the score server and may show an install-check view. It then builds the gallery's
 * unlock state from saved ending and stage flags. Update raycasts each tap or click and dispatches
 * on the hit object's name to open or close the gallery, show a picture with its text, or flip
 * between the two pages of the fourth entry. Collection, Screen and UIFrame are toggled together
 * as these views change.
 */
using UnityEngine;
using System;
using System.Collections;

public class TitleManager : MonoBehaviour {

	public GameObject LoadXml;

	public  bool alreadyDisplayed       = false;
	private InstallCheckPlugin ic;
	private string url;


	public GameObject AdView;
	public GameObject AdWindowBg;
    /// <summary>
    /// When set, skips XML loading, PlayerPrefs seeding, server posting, the install check and the
    /// alert; gallery setup and input still run.
    /// </summary>
    public bool TestMode;
	public tk2dSprite[] colle_name;
	public tk2dSprite[] colle_base;
    public GameObject Collection;
    public GameObject Screen;
    public tk2dSprite[] QuestionSprite;
    public GameObject[] StNum;
    public tk2dSprite[] KobitoSprite;
    public tk2dSprite CollectionBtnSprite;
    public tk2dSprite Picture;
    public tk2dSprite[] Btn;
    public TextList TitleText;
    public UILabel  TextLabel;
    public GameObject UIFrame;
    // Use this for initialization

	void Awake()
	{
        // Awake comes before Start, so LoadXml receives LoadingXml before this object's Start
        // runs.
        if (TestMode == false)
        {
            LoadXml.SendMessage("LoadingXml");
        }	
	}


	void Start () {
        AudioController.Play("Title");
        if (TestMode == false)
        {
            StartCoroutine(boot());
            // Seeds the values logToServer sends: score 0, a random myHash from 111111111 to
            // 999999998 (Range's upper bound is exclusive), and os 1. Existing values are kept.
            if (PlayerPrefs.HasKey("MyScore") == false)
            {
                PlayerPrefs.SetInt("MyScore", 0);
            }

            if (PlayerPrefs.HasKey("myHash") == false)
            {
                var myHash = UnityEngine.Random.Range(111111111, 999999999);
                PlayerPrefs.SetInt("myHash", myHash);
            }

            if (PlayerPrefs.HasKey("os") == false)
            {
                PlayerPrefs.SetInt("os", 1);
            }

            // The block above creates myHash when missing, so on a normal start this passes and
            // the post is sent.
            if (PlayerPrefs.HasKey("myHash"))
            {
                StartCoroutine(logToServer());
            }

            if (Application.loadedLevelName == "Title") {
                // Only in the scene named Title, with a 10-in-100 chance on each start.
                if (UnityEngine.Random.Range(0, 100) < 10) {
                    NativeAlertObject.ShowAlert("aid=10141");
                }
            }
        }

        // Gallery slots 1 to 4 read keys ending1 to ending4; a value of "OK" makes the slot
        // hittable, shows its name and restores full colour.
        for (var i = 0; i < 4; i++)
        {
            if (PlayerPrefs.GetString("ending"+(i+1)) == "OK")
            {
				colle_base[i].collider.enabled = true;
				colle_name[i].renderer.enabled = true;
				colle_base[i].color = new Color(1, 1, 1, 1);
            }
			// StageNo20 reveals every name, even for slots that are still locked; it does not
			// enable their colliders.
			if (PlayerPrefs.HasKey("StageNo20")==true) {
				colle_name[i].renderer.enabled = true;
			}
        }
        if (PlayerPrefs.HasKey("StageNo13") == false)
        {
            MyException.Disable(CollectionBtnSprite);
        }
    }
    void Update()
    {
        // Touch wins: the mouse branch runs only on frames with no touches, and only touch 0 in
        // its Began phase counts.
        if (Input.touchCount != 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                var ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit)) {
                    Debug.Log ("Hit.transform.name ="+hit.transform.name);

                    // Dispatch is by the hit object's name, so renaming any of these scene objects
                    // disconnects its action.
                    string s = hit.transform.name;
                    if (s == "CollectionOn")
                    {
                        CollectionOn();
                        AudioController.Play("0sys_itemget");
                    }
                    else if(s == "CollectionOff")
                    {
                        CollectionOff();
                        AudioController.Play("0sys_close");
                    }
                    else if(s == "Collection01")
                    {
                        ScreenOn(1);
                        AudioController.Play("0sys_itemget");
                    }
                    else if (s == "Collection02")
                    {
                        ScreenOn(2);
                        AudioController.Play("0sys_itemget");
                    }
                    else if (s == "Collection03")
                    {
                        ScreenOn(3);
                        AudioController.Play("0sys_itemget");
                    }
                    else if (s == "Collection04")
                    {
                        ScreenOn(4);
                        AudioController.Play("0sys_itemget");
                    }

                    else if (s == "ScreenOff")
                    {
                        ScreenOff();
                        AudioController.Play("0sys_close");
                    }
                    else if (s == "ScreenMoveLeft")
                    {
                        MoveLeft();
                        AudioController.Play("0sys_itemget");
                    }
                    else if (s == "ScreenMoveRight")
                    {
                        MoveRight();
                        AudioController.Play("0sys_itemget");
                    }
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // Repeats the touch branch's name table; a change to one must be copied to the other.
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                Debug.Log("Hit.transform.name =" + hit.transform.name);

                string s = hit.transform.name;
                if (s == "CollectionOn")
                {
                    CollectionOn();
                    AudioController.Play("0sys_itemget");
                }
                else if (s == "CollectionOff")
                {
                    CollectionOff();
                    AudioController.Play("0sys_close");
                }
                else if (s == "Collection01")
                {
                    ScreenOn(1);
                    AudioController.Play("0sys_itemget");
                }
                else if (s == "Collection02")
                {
                    ScreenOn(2);
                    AudioController.Play("0sys_itemget");
                }
                else if (s == "Collection03")
                {
                    ScreenOn(3);
                    AudioController.Play("0sys_itemget");
                }
                else if (s == "Collection04")
                {
                    ScreenOn(4);
                    AudioController.Play("0sys_itemget");
                }

                else if (s == "ScreenOff")
                {
                    ScreenOff();
                    AudioController.Play("0sys_close");
                }
                else if (s == "ScreenMoveLeft")
                {
                    MoveLeft();
                    AudioController.Play("0sys_itemget");
                }
                else if (s == "ScreenMoveRight")
                {
                    MoveRight();
                    AudioController.Play("0sys_itemget");
                }
            }
        }







    }
    public IEnumerator boot()
    {
        yield return new WaitForSeconds(0.3f);

        // Random.Range(0, 10) gives 0 to 9, so an actadRate of 3 passes 30 percent of the time, 0
        // never passes, and 10 or more always passes.
        if (UnityEngine.Random.Range(0, 10) < PlayerPrefs.GetInt("actadRate"))
        {
            InstallCheck();

            // ableDisplay is true when the package is already installed, so the view appears only
            // when it is not, after another 2 s.
            if (!ableDisplay())
            {
                yield return new WaitForSeconds(2f);
                AdWindowBg.transform.position = new Vector3(12, 0, -300);
                AdView.SendMessage("AdViewDisp");
            }
        }
    }

    private void InstallCheck()
    {
        url = "http://score-server.example/hengure/actad.php?os=" + PlayerPrefs.GetInt("os") + "&version=" + PlayerPrefs.GetString("version");
        // ableDisplay reads ic, which is only assigned here, so InstallCheck must run first; each
        // call adds another component.
        ic = gameObject.AddComponent<InstallCheckPlugin>();
    }

    public bool ableDisplay()
    {
        Debug.Log("ActAd: =========================================" + PlayerPrefs.GetString("actadPackage", "-"));
        if (ic.isInstalled(PlayerPrefs.GetString("actadPackage")))
        {
            Debug.Log("ActAd: already installed : package=" + PlayerPrefs.GetString("actadPackage"));
            return true;
        }


        return false;
    }

    IEnumerator logToServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("myHash", PlayerPrefs.GetInt("myHash"));
        form.AddField("MyScore", PlayerPrefs.GetInt("MyScore"));
        form.AddField("os", PlayerPrefs.GetInt("os"));

        // The response is awaited but not read.
        WWW www = new WWW("http://score-server.example/hengure/clear_update.php", form);
        yield return www;
    }

    void CollectionOn()
    {
        Collection.SetActive(true);
    }

    void CollectionOff()
    {
        Collection.SetActive(false);
    }

    /// <summary>
    /// Hides the gallery list and shows the picture view. num 1 to 3 show a single picture with
    /// both page buttons hidden; num 4 opens the first page exactly as MoveLeft does. Any other num
    /// shows the view with the previous picture and text.
    /// </summary>
    void ScreenOn(int num)
    {
        UIFrame.SetActive(true);
        Collection.SetActive(false);
        Screen.SetActive(true);

        if (num == 1)
        {
            MyException.SetActive(Btn[1], false);
            MyException.SetActive(Btn[0], false);
            Picture.SetSprite("badend01");
            // TitleText.Data needs five entries: 0 to 2 for slots 1 to 3, and 3 and 4 for the two
            // pages of slot 4.
            TextLabel.text = TitleText.Data[0].Text;
        }
        else if (num == 2)
        {
            MyException.SetActive(Btn[1], false);
            MyException.SetActive(Btn[0], false);
            Picture.SetSprite("badend02");
            TextLabel.text = TitleText.Data[1].Text;
        }
        else if (num == 3)
        {
            MyException.SetActive(Btn[1], false);
            MyException.SetActive(Btn[0], false);
            Picture.SetSprite("badend03");
            TextLabel.text = TitleText.Data[2].Text;
        }
        else if (num == 4)
        {
            MyException.SetActive(Btn[1], true);
            MyException.SetActive(Btn[0], false);
            
            Picture.SetSprite("result_picture_1");
            TextLabel.text = TitleText.Data[3].Text;
        }
    }

    void ScreenOff()
    {
        UIFrame.SetActive(false);
        Collection.SetActive(true);
        Screen.SetActive(false);
    }

    void MoveLeft()
    {
        // Exactly one page button shows at a time: Btn[1] on the first page of slot 4, Btn[0] on
        // the second.
        MyException.SetActive(Btn[1], true);
        MyException.SetActive(Btn[0], false);

        Picture.SetSprite("result_picture_1");
        TextLabel.text = TitleText.Data[3].Text;
    }

    void MoveRight()
    {
        MyException.SetActive(Btn[0], true);
        MyException.SetActive(Btn[1], false);

        Picture.SetSprite("result_picture_2");
        TextLabel.text = TitleText.Data[4].Text;
    }



    public  IEnumerator GoAlpha0(tk2dSprite sprite, float sec, Action cb)
    {
        float aTime = 0;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            // Alpha is sec minus elapsed, falling from sec to 0 over 2·sec real seconds because
            // the delta is halved.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sec - aTime);
            yield return 0;
        }
        if (cb != null) cb();
        yield return 0;

    }

    public  IEnumerator GoAlpha255(tk2dSprite sprite, float sec, Action cb)
    {
        float aTime = 0;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, aTime / sec);
            yield return 0;
        }
        if (cb != null) cb();
        yield return 0;

    }
}
