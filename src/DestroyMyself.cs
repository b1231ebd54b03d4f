using UnityEngine;

public class DestroyMyself : MonoBehaviour {
    public TitleEfect TE;

	// Use this for initialization
	void Start () {
        // Removes this object after 0.2 s.
        Destroy(gameObject, 0.2f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
