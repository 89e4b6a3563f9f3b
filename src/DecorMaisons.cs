/*
 * Shows one ending house by activating a child of this object: child 0 for cyan, 1 for yellow, 2
 * for magenta, 3 for ruins. Parameters calls one of these after the game ends.
 */
using UnityEngine;

public class DecorMaisons : MonoBehaviour
{
    public Parameters p;
    
    public void MaisonFinCyan()
    {
        Debug.Log("FinMaisonCyan");
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
    }

    public void MaisonFinMagenta()
    {
        Debug.Log("FinMaisonMagenta");
        gameObject.transform.GetChild(2).gameObject.SetActive(true);

    }

    public void MaisonFinjaune()
    {
        Debug.Log("FinMaisonJaune");
        gameObject.transform.GetChild(1).gameObject.SetActive(true);

    }

    public void MaisonRuines()
    {
        Debug.Log("FinMaisonRuines");
        gameObject.transform.GetChild(3).gameObject.SetActive(true);
    }
}
