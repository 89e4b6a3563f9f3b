/*
 * Vial whose fill level and pouring are driven by ExperienceC. removeQuantite drains it while the
 * knob is past 0.7, with sound and particles. Its first call records the side and marks the vial
 * picked. FixedUpdate scales the mask to the fill level and eases the parent toward a tilted
 * pouring pose. AffectCauldron passes the potion colour to Parameters.
 */
using UnityEngine;

public class Fiole : MonoBehaviour
{
    public float factor;

    public SO_Fioles potion;

    protected float quantite;
    protected float quantiteMax = 10;
    protected float memScale;
    protected SpriteMask mask;
    protected Parameters p;

    protected Color color;

    private bool picked;
    private int side;
    private float rotation;
    private Vector3 basePosition;

    public ParticleSystem fx_fluid;

    public AudioClip clip;
    public AudioSource waterPipeSource;

    Transform t;

    private void Awake()
    {
        t = gameObject.transform.parent;
        // Float overload: a random fill between 5 and quantiteMax 10.
        quantite = Random.Range(5,quantiteMax);
        mask = gameObject.GetComponentInChildren<SpriteMask>();
        memScale = mask.transform.localScale.y;
        p = GameObject.FindGameObjectWithTag("GameManager").GetComponent<Parameters>();
    }

    private void Start()
    {
        basePosition = t.position;
        gameObject.GetComponent<SpriteRenderer>().color = potion.potionColor;
        var main = fx_fluid.main;
        main.startColor = potion.potionColor;
    }


    private void FixedUpdate()
    {

        // Mask height follows the fill: quantite 5 of 10 gives half the stored starting height.
        mask.gameObject.transform.localScale = new Vector3(5, memScale * quantite / quantiteMax, 5);

        if (picked)
        {
            Quaternion r = new Quaternion(0, 0, -rotation + 0.25f * side, 1);
            t.localRotation = Quaternion.Slerp(t.localRotation, r, Time.fixedDeltaTime * 10);
            // Factor 10 times the fixed step closes a fixed share of the gap each step; side -1
            // aims at x -2 and side +1 at x 2.
            t.position = Vector2.Lerp(t.position, new Vector2(2 * side, 0.5f), Time.fixedDeltaTime * 10);
        }
    }


    public void AffectCauldron()
    {
            p.affectColorCauldron(potion.potionColor.r, potion.potionColor.g, potion.potionColor.b);
    }

    public float getQuantite()
    {
        return quantite;
    }



    private void setColor(Color c)
    {
        color = c;
        gameObject.GetComponent<SpriteRenderer>().color = c;
        Debug.Log("Set Color");
    }

    /**
     * Enleve à la quantité actuelle de la fiole.
     */
    public void removeQuantite(float q, int side)
    {
        if (Mathf.Abs(q) > 0.7f) 
        { 
            // Example: a knob at 1 with a 0.02 s step removes 0.2 per call, so a full vial of 10
            // empties in 50 steps.
            quantite -= Mathf.Abs(q) * Time.fixedDeltaTime * 10;
            waterPipeSource.volume = 1f;
            if (!fx_fluid.isEmitting) { fx_fluid.Play(); }
        }
        else 
        { 
            waterPipeSource.volume = 0f;
            if (fx_fluid.isEmitting) { fx_fluid.Stop(); }
        }

        if (!picked) 
        {
            this.side = side;
            AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position);
            picked = true; }
        rotation = q;
    }

    public bool isEmpty()
    {
        return quantite < 0;
    }


}
