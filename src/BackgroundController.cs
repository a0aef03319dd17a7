/*
 * Scrolls the attached RawImage's texture sideways each frame by shifting its uvRect, but only
 * while isRoll is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundController : MonoBehaviour
{
    private RawImage bg;

    public float speed = 0.1f;

    public bool isRoll = true;
	void Start ()
    {
        bg = GetComponent<RawImage>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (isRoll)
        {
            float value = bg.uvRect.x + speed * Time.deltaTime;
            // Wraps by one full width when x passes zero, so 0.03 becomes -0.97 and x stays in
            // (-1, 0].
            value = value > 0 ? value - 1 : value;
            bg.uvRect = new Rect(value, 0, 1, 1);
        }
    }

}
