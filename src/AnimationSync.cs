using UnityEngine;

public class AnimationSync : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
    }
    
    public void Sync()
    {   
        Debug.LogWarning("current name is "+GetComponent<SpriteRenderer>().sprite.name);
        // Moves the parent onto this object, then puts this object back on the parent's origin.
        transform.parent.position = transform.position;
        transform.localPosition = Vector3.zero;
    }    
}
