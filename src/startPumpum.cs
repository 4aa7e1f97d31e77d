/*
 * While toggled on, spawns the pum prefab as a child at a random offset of up to 200 by 150 units
 * every 0.6 to 2.3 s, each with a random sound_pum sound.
 */
using UnityEngine;


public class startPumpum : MonoBehaviour
{
    public GameObject pum;
    float myTime;
    bool shooting = false;
    /// <summary>
    /// The first burst comes after 1 s of shooting, and each burst then picks the next interval.
    /// </summary>
    float randomTimer = 1.0f;

    public void toggleFireworks(bool value)
    {
        shooting = value;
    }

    // Update is called once per frame
    void Update()
    {
        if (shooting)
        {
            myTime += Time.deltaTime;
            if (myTime > randomTimer)
            {
                myTime = 0f;
                randomTimer = Random.Range(0.6f, 2.3f);
                Vector3 randomPos = new Vector3(Random.Range(-200f, 200f), Random.Range(-150f, 150f), 0);
                GameObject bum = Instantiate(pum, transform.position + randomPos, Quaternion.identity, gameObject.transform);
                // Making the new burst the first child puts it behind earlier bursts in UI draw
                // order.
                bum.transform.SetAsFirstSibling();
                // Casting the float result truncates it, giving sound_pum1 to sound_pum4 except
                // when exactly 5 is returned; these names contain "pum", so soundHandler also
                // randomizes their pitch.
                soundHandler.playSound("sound_pum"+(int)Random.Range(1f,5f),0);
            }
        }
    }
}
