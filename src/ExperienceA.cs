/*
 * Fader task: holding a key marks it picked, and releasing it afterwards spawns the next task on
 * its side and destroys this one. While a key is held with a non-zero fader, the corde child
 * slides down as the fader drops, the cauldron cools by 1 minus fader, and the fluid particles
 * follow the fader.
 */
using UnityEngine;

public class ExperienceA : Experience
{
    private GameObject corde;


    private Vector3 startPoint;
    private Vector3 endPoint;
    public float coolPower;

    public ParticleSystem fx_fluid;

    private void Start()
    {
        corde = gameObject.transform.GetChild(0).GetChild(0).gameObject;
        startPoint = new Vector3(-6.22f, 4.76f, 0);
        endPoint = new Vector3(-6.22f, 0, 0);
    }

    public override void setLeft(bool l)
        {
            left = l;
            // Mirrors the object for the right side; testing x > 0 stops a second call from
            // flipping it back.
            if (!left && gameObject.transform.localScale.x > 0)
            {
                gameObject.transform.localScale = new Vector3(-gameObject.transform.localScale.x, gameObject.transform.localScale.y
                , gameObject.transform.localScale.z);
            }
        }

    public override bool TryValidate(float rotate, float fader, bool tapped, int pick)
    {
            if (pick > -1)
            {
                _picked = true;
            }
            else if (pick < 0 && _picked)
            {
                if (left && _picked) 
                {
                spawner.spawnExperience(-7.1f, 6);
                Destroy(gameObject);
                } else if (!left && _picked) 
                {
                spawner.spawnExperience(7.1f, 6);
                Destroy(gameObject);
                }
            }
            if (pick > -1 && fader != 0)        //j'anticipe aussi de s'éteindre quand on lâche la touche
            {
            // Example: fader 0.25 puts corde 75% of the way from y 4.76 to 0 (y 1.19), cools by
            // 0.75 and emits 3.75 particles per second.
            corde.transform.localPosition = Vector3.Lerp(startPoint, endPoint, 1 - fader);
            p.Cool(1-fader);

            var e = fx_fluid.emission;
            e.rateOverTime = fader * 15;

            }

            return true;
    }

    public override void Instantiate()
    {
    }
}
