/*
 * Two-vial task. Instantiate rebuilds the children as two vials with different random potions.
 * TryValidate waits for key 0 or 4 to choose the left or right vial and drops the other one. The
 * chosen Fiole is then drained by the knob, and it tints the cauldron while the knob is past 0.3.
 * Emptying the vial or releasing the key spawns the next task on this side and destroys the vial
 * and this object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExperienceC : Experience
{
    public GameObject prefabFiole;
    public List<Fiole> fioles;
    public int fioleActuelle = -1;
    public SO_Fioles[] potions;
    public List<Color> colors;

    public override void Instantiate()
    {
        // Destroy takes effect at the end of the frame, so removing children while iterating the
        // transform works.
        foreach (Transform trans in gameObject.transform)
        {
            Destroy(trans.gameObject);
        }

        fioles = new List<Fiole>();
        int ancienne = -1;
        for (int i = 0; i < 2; i++)
        {
            GameObject pF = GameObject.Instantiate(prefabFiole, gameObject.transform);
            Fiole f = pF.GetComponentInChildren<Fiole>();
            int r = Random.Range(0, potions.Length);
            // Rerolls until the index differs from the previous vial's, so the two potions differ;
            // this needs at least two potions, or the loop cannot end.
            while(r == ancienne) { r = Random.Range(0, potions.Length); }
            ancienne = r;
            f.potion = potions[r];
            if (i == 0)
            {
                pF.transform.localPosition = new Vector3(-0.8f, 1, 0);
            }
            if (i == 1)
            {
                pF.transform.localPosition = new Vector3(0.8f, 1, 0);
            }
            
            fioles.Add(pF.transform.GetChild(0).gameObject.GetComponent<Fiole>());
        }
    }

    public override void setLeft(bool l)
    {
        left = l;
    }
    public override bool TryValidate(float rotate, float fader, bool tapped, int pick)
    {
        if (fioleActuelle == -1)
        {
            if (pick == 0 || pick == 4)
            {
                _picked = true;
                switch (pick)
                {
                    case 0: fioleActuelle = 0;
                        break;
                    case 4: fioleActuelle = 1;
                        break;
                    default: Debug.Log("Note pas géré dans le truc des fiole : " + pick);
                        break;
                }
                for(int i = 0; i < fioles.Count(); i++)
                {
                    if (i != fioleActuelle) { Destroy(fioles[i].gameObject.transform.parent.gameObject); }
                }

                gameObject.GetComponent<SpriteRenderer>().enabled = false;
            }
        }

        if(fioleActuelle != -1 && fioles[fioleActuelle].getQuantite() > 0)
        {
            // Left tasks pass side -1 and right ones +1; Fiole uses it to choose where the vial
            // moves while pouring.
            fioles[fioleActuelle].removeQuantite(rotate, left ? -1 : 1);

            if (Mathf.Abs(rotate) > 0.3)
            {
                fioles[fioleActuelle].AffectCauldron();

            }
            
        }
        else if (fioleActuelle != -1)
        {
            if (left) { spawner.spawnExperience(-6.6f, 6); }
            else { spawner.spawnExperience(6.6f, 6); }
            Destroy(fioles[fioleActuelle].gameObject);
            Destroy(this.gameObject);
            // Returning here stops the release check below from spawning a second task for the
            // same side.
            return true;
        }

        if (pick < 0 && _picked) 
        { 
            if (left) {spawner.spawnExperience(-6.6f, 6);} 
            else {spawner.spawnExperience(6.6f, 6);}
            Destroy(fioles[fioleActuelle].gameObject);
            Destroy(this.gameObject);
        }

        return true;
    }
}
