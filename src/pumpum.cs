/*
 * Plays a one-shot burst and then destroys its object. Start picks one random duration of 2.5 to 4
 * s and gives the object a random starting spin; three tweens sharing that duration then grow it
 * to scale 2, fade targetImg toward targetColor and turn it a further -20 to 20 degrees. When the
 * rotation tween completes, killMe destroys the object.
 */
using UnityEngine.UI;
using UnityEngine;

public class pumpum : MonoBehaviour
{

    public Image targetImg;
    /// <summary>
    /// The default is white with zero alpha, so the image fades out.
    /// </summary>
    public Color targetColor = new Color(1, 1, 1, 0);

    // Start is called before the first frame update
    void Start()
    {
        float myTime = Random.Range(2.5f, 4.0f);
        float initRotation = Random.Range(0.0f, 360f);
        float deltaRotate = Random.Range(-20f, 20f);
        Vector3 fromRotation = new Vector3(0.0f, 0.0f, initRotation);
        Vector3 toRotation = new Vector3(0.0f, 0.0f, initRotation + deltaRotate);
        gameObject.transform.Rotate(fromRotation);
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(2.0f, 2.0f, 2.0f), "time", myTime, "easetype", "easeOutQuad"));
        // ValueTo only produces the in-between colours; OnColorUpdated applies each one to the
        // image.
        iTween.ValueTo(targetImg.gameObject, iTween.Hash("from", targetImg.color, "to", targetColor,
                                                                    "time", myTime,
                                                                    "onupdate", "OnColorUpdated",
                                                                    "easetype", "easeOutQuint"));

        // oncompletetarget makes the completion callback killMe run on this object.
        iTween.RotateTo(gameObject, iTween.Hash("rotation", toRotation, "time", myTime, "easetype", "easeOutQuad",
                                                                        "oncomplete", "killMe",
                                                                        "oncompletetarget", gameObject));
    }

    void OnColorUpdated(Color color)
    {
        targetImg.color = color;
    }

    void killMe()
    {
        Destroy(gameObject);
    }
}
