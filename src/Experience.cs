/*
 * Base for the tasks that InputManager drives: TryValidate gets knob, fader, tap and held-key
 * values each physics step, and the object destroys itself once Parameters reports the game ended.
 * ExperienceSpawner sets side and spawner, then calls Instantiate.
 */
using UnityEngine;

public abstract class Experience : MonoBehaviour
{

    [SerializeField] protected bool left;
    protected bool _picked;
    public ExperienceSpawner spawner;
    protected Parameters p;

    protected float quantite;

    private void Awake()
    {
        // Integer overload, so this is a whole number from 5 to 9.
        quantite = Random.Range(5, 10);
        p = GameObject.FindGameObjectWithTag("GameManager").GetComponent<Parameters>();
    }

    private void Update()
    {
        if (p.isEnded()) { Destroy(gameObject); }
    }

    public void setSpawner(ExperienceSpawner s)
    {
        spawner = s;
    }

    public bool isLeft()
    {
        return left;
    }

    public abstract bool TryValidate(float rotate, float fader, bool tapped, int pick);

    public abstract void Instantiate();

    public abstract void setLeft(bool l);

}
