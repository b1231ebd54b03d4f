using UnityEngine;
using System.Collections;

public class StartBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Loads the scene "1st" after one second. It is only reached if started from elsewhere.
    /// </summary>
    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(1f);
        Application.LoadLevel("1st");
    }
}
