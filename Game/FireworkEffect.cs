using UnityEngine;

public class FireworkEffect : MonoBehaviour
{
    UISpriteAnimation ani;

    // Use this for initialization
    void Start()
    {
        ani = gameObject.GetComponent<UISpriteAnimation>();
    }

    // Update is called once per frame
    void Update()
    {
        if (ani.isPlaying == false)
        {
            // Destroys the parent, so this component must sit on a child of the object to be
            // removed.
            Destroy(transform.parent.gameObject);
        }
    }
}
