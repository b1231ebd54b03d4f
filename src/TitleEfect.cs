/*
 * Keeps three ManSprite transforms moving forever with Go tweens: one rocks between z rotations 1
 * and -1, one bobs 10 units up and down, and one pulses between scale 0.8 and 1. Each effect reads
 * its EffectFlg entry to pick a direction, and the tween's completion flips that flag and calls
 * the effect again.
 */
using UnityEngine;

public class TitleEfect : MonoBehaviour {
    public tk2dSprite[] ManSprite;

    /// <summary>
    /// Needs at least three entries; their starting values set the direction each effect begins
    /// with.
    /// </summary>
    public bool[] EffectFlg;

	// Use this for initialization
	void Start () {
        ManEffect1();
        ManEffect2();
        ManEffect3();
	}
	
    void ManEffect1()
    {
        if (EffectFlg[0] == false)
        {
            Go.to(ManSprite[0].transform, 0.5f, new GoTweenConfig().rotation(new Vector3(0, 0, 1)).onComplete(c => { EffectFlg[0] = true; ManEffect1(); }));
        }
        if (EffectFlg[0] == true)
        {
            Go.to(ManSprite[0].transform, 0.5f, new GoTweenConfig().rotation(new Vector3(0, 0, -1)).onComplete(c => { EffectFlg[0] = false; ManEffect1(); }));
        }
    }

    void ManEffect2()
    {
        if (EffectFlg[1] == false)
        {
            // The target is taken from the position when each tween starts, so the bob is relative
            // to wherever the sprite is at that moment.
            Go.to(ManSprite[1].transform, 0.8f, new GoTweenConfig().position(new Vector3(ManSprite[1].transform.position.x, ManSprite[1].transform.position.y + 10, ManSprite[1].transform.position.z)).onComplete(c => { EffectFlg[1] = true; ManEffect2(); }));
        }
        if (EffectFlg[1] == true)
        {
            Go.to(ManSprite[1].transform, 0.8f, new GoTweenConfig().position(new Vector3(ManSprite[1].transform.position.x, ManSprite[1].transform.position.y - 10, ManSprite[1].transform.position.z)).onComplete(c => { EffectFlg[1] = false; ManEffect2(); }));
        }
    }

    void ManEffect3()
    {
        if (EffectFlg[2]==false)
        {
            Go.to(ManSprite[2].transform, 0.5f, new GoTweenConfig().scale(new Vector3(0.8f,0.8f, 1)).onComplete(c => {EffectFlg[2] = true;  ManEffect3(); }));
        }
        if (EffectFlg[2] == true)
        {
            Go.to(ManSprite[2].transform, 0.5f, new GoTweenConfig().scale(new Vector3(1.0f, 1.0f, 1)).onComplete(c => {EffectFlg[2] = false;  ManEffect3(); }));
        }
    }
}
