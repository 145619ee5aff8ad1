/*
 * Fades the attached Light linearly to zero over life seconds, and removes the Light component
 * when killAfterLife is set.
 */
using UnityEngine;

namespace EpicToonFX
{
	public class ETFXLightFade : MonoBehaviour
	{
        Light li;
        float initIntensity;
		[Header ("Seconds to dim the light")]
		public float life = 0.2f;
		public bool killAfterLife = true;

		void Start ()
		{
            if (gameObject.GetComponent<Light>()) {
                li = gameObject.GetComponent<Light>();
                initIntensity = li.intensity;
            }
            else
            {
                print("No light object found on " + gameObject.name);
            }
		}

		void Update ()
		{
			if (gameObject.GetComponent<Light>()) {
                // Each frame removes a share of the starting intensity equal to the share of life
                // that has elapsed; for example, with life 0.2 at 0.02 s per frame, a tenth goes
                // each frame.
                li.intensity -= initIntensity * (Time.deltaTime / life);

                if (killAfterLife)
                {
                    if (li.intensity <= 0)
                    {
                        Destroy(gameObject.GetComponent<Light>());
                    }
                }
			}
		}
	}
}
