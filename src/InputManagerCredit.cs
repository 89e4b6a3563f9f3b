/*
 * Each physics step, returns to build scene 0 when key 0 or key 4 goes down on MIDI channel 1 or
 * 2.
 */
using MidiJack;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputManagerCredit : MonoBehaviour
{
    // Update is called once per frame
    void FixedUpdate()
    {
        if (MidiMaster.GetKeyDown(MidiChannel.Ch1, 0) || MidiMaster.GetKeyDown(MidiChannel.Ch2, 0) ||
            MidiMaster.GetKeyDown(MidiChannel.Ch1, 4) || MidiMaster.GetKeyDown(MidiChannel.Ch2, 4))
        {
            SceneManager.LoadScene(0);
        }
    }
}
