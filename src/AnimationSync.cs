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
        // Moves the parent onto this object, then sets this object's local offset to one unit on
        // each axis.
        transform.parent.position = transform.position;
        transform.localPosition = Vector3.one;
    }    
}
