using UnityEngine;

public class DestroyMyself : MonoBehaviour {
    public TitleEfect TE;

	// Use this for initialization
	void Start () {
        // This removes only the component after 0.2 s, not its GameObject.
        Destroy(this, 0.2f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
