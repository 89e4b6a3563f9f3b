using UnityEngine;

/// <summary>
/// Has no behaviour of its own and can sit on the cauldron object without effect.
/// </summary>
public class Chaudron : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
