/*
 * Fiole subclass that adds nothing and behaves as Fiole.
 */
using UnityEngine;

public class FioleA : Fiole
{
}
