/*
 * Potion asset whose single colour tints a Fiole and the cauldron.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Potion", menuName = "Potions", order = 800)]
public class SO_Fioles : ScriptableObject
{
    public Color potionColor;


}
