/*
 * Lowers this object's local height from its starting value in proportion to the cauldron life
 * left, and stops once the height is no longer above 0.
 */
using UnityEngine;

public class MouvementLiquide : MonoBehaviour
{
    public Parameters p;
    private float mempos, startTimer;
    private float actualTimer;
    private void Awake()
    {
        mempos = gameObject.transform.localPosition.y;
        startTimer = p.cauldronLife;
    }

    // Update is called once per frame
    void Update()
    {
        if(gameObject.transform.localPosition.y > 0)
        {
            actualTimer = p.cauldronLife;
            // Equals mempos times life over starting life; for example, 2 × 25 / 100 gives 0.5.
            float wantedY = mempos - mempos * (1 - actualTimer/ startTimer);
            gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, wantedY, gameObject.transform.localPosition.z);
        }
    }
}
