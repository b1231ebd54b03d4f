/*
 * Stage select screen. Start unlocks stage buttons from saved clear flags. Each GoStage handler
 * plays a sound and starts FadeOutAnime, which raises Fade_SS alpha and then loads the matching
 * scene, St01 to St20. GoHome loads Title at once, with no fade.
 */
using UnityEngine;
using System.Collections;

public class StageSelect : MonoBehaviour {
    public GameObject[] StageObj;
    public UISprite[] StageActive;
    public GameObject[] StageActiveClear;

    int TagetStageNum;
    int StageCount;
    public GameObject[] Stage;
    public UISprite Fade_SS;

    // Use this for initialization
    void Start () {
        // Stage 1 is unlocked unconditionally: full-opacity sprite and an enabled collider so it
        // can be hit.
        StageActive[0].color = new Color(1f, 1f, 1f, 1f);
        
        StageObj[0].collider.enabled = true;

        // Fixed at 20 stages, so StageObj and StageActive need at least 20 entries. A saved key
        // StageNo(n) marks stage n cleared; for example, StageNo3 gives StageActive[2] the clear
        // sprite and unlocks index 3, which is stage 4.
        for (int i = 0; i < 20; i++)
        {
            if (PlayerPrefs.HasKey("StageNo" + (i + 1)))
            {
                StageActive[i].spriteName = "select_clear";

                // Stage 20 has no successor, so index 19 skips the unlock and never reads index
                // 20.
                if (i < 19)
                {
                    StageActive[i + 1].color = new Color(1f, 1f, 1f, 1f);
                    StageObj[i+1].collider.enabled = true;
                }
            }
        }
        
    }

	public void GoHome()
	{
        Debug.Log("Home");
		AudioController.Play ("0sys_move_item");
        Application.LoadLevel("Title");
	}

    public void GoStage01()
    {
		AudioController.Play ("0sys_move_item");
        // Every GoStage handler has this shape and differs only in scene name. sec 0.5 means about
        // one real second of fading, because the delta is halved.
        StartCoroutine(FadeOutAnime(0.5f, "St01"));
    }

    public void GoStage02()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St02"));
    }

    public void GoStage03()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St03"));
    }

    public void GoStage04()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St04"));
    }

    public void GoStage05()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St05"));
    }

    public void GoStage06()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St06"));
    }

    public void GoStage07()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St07"));
    }

    public void GoStage08()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St08"));
    }

    public void GoStage09()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St09"));
    }

    public void GoStage10()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St10"));
    }

    public void GoStage11()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St11"));
    }

    public void GoStage12()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St12"));
    }

    public void GoStage13()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St13"));
    }

    public void GoStage14()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St14"));
    }

    public void GoStage15()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St15"));
    }

    public void GoStage16()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St16"));
    }

    public void GoStage17()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St17"));
    }

    public void GoStage18()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St18"));
    }

    public void GoStage19()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St19"));
    }

    public void GoStage20()
    {
		AudioController.Play ("0sys_move_item");
        StartCoroutine(FadeOutAnime(0.5f, "St20"));
    }

    public IEnumerator FadeOutAnime(float sec, string st_num)
    {
        float aTime = 0f;
        while (aTime < sec)
        {
            aTime += Time.deltaTime / 2;
            // Alpha rises as elapsed over sec; at 60 frames per second each frame adds about 1/120
            // to elapsed, so sec 0.5 takes about 60 frames.
            Fade_SS.color = new Color(Fade_SS.color.r, Fade_SS.color.g, Fade_SS.color.b, aTime / sec);
            yield return 0;
        }
        // Loads by scene name, so scenes St01 to St20 must exist in the build.
        Application.LoadLevel(st_num);
        yield return 0;

    }
}
