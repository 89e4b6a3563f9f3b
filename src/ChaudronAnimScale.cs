/*
 * Scales the animator speed with the cauldron life left: starting speed times life over starting
 * life, plus 0.3, so zero life leaves 0.3.
 */
using UnityEngine;

public class ChaudronAnimScale : MonoBehaviour
{
    private float startTime;
    public Parameters p;
    public Animator m;

    private float actualTime;

    private float animStartSpeed;

    private void Awake()
    {
        startTime = p.cauldronLife;
        animStartSpeed = m.speed;
    }

    void FixedUpdate()
    {
        actualTime = p.cauldronLife;
        m.speed = animStartSpeed * (actualTime / startTime) + 0.3f;
    }
}
