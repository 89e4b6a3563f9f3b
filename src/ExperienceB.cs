/*
 * Knob task with the same exit as the others: holding a key marks it picked, and releasing it
 * spawns the next task on its side and destroys this one. While the knob reads above 0.3 the
 * sprite is blue and quantite drops by one fixed step; otherwise it is white.
 */
using UnityEngine;

public class ExperienceB : Experience
{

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
        if(rotate > 0.3)
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.blue;
            quantite -= Time.fixedDeltaTime;
        } else { gameObject.GetComponent<SpriteRenderer>().color = Color.white; }
        return true;
}

public override void Instantiate()
{

}

public override void setLeft(bool l)
{
    left = l;
}
}
