/*
 * Reads one MIDI channel each physics step and forwards to the current task: knob 0 as rotation,
 * knob 10 as fader, a timed tap flag and the held key. The first held key starts the game. After
 * the game ends, only key 0 on channel 2 and key 4 on channel 1 reach Parameters for the scene
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using MidiJack;
using UnityEngine;

public class InputManager : MonoBehaviour
{

    public MidiChannel channel;
    public int tapCooldown;
    public Animator main;
    public Experience actualOne;

    public Parameters p;

    private bool isPicking, tapped = false, isRotating, fader;

    private GameObject underObject;

    private void Awake()
    {
        
    }

    private void FixedUpdate()
    {
        if (!p.isEnded())
        {
            float rotate = MidiJack.MidiMaster.GetKnob(channel, 0, 0);      //on détermine notre rotation d'experience : 
            // Channel 2 mirrors the knob into the range -1 to 0: a reading of 0.2 becomes -0.8,
            // and 1 becomes 0.
            if (channel == MidiChannel.Ch2) { rotate = -Mathf.Abs(rotate - 1); }

            float fadeur = MidiJack.MidiMaster.GetKnob(channel, 10, 0);      //1 pour enclenché, 0 pour off
            fader = fadeur > 0 ? true : false;

            if (MidiJack.MidiMaster.GetKeyDown(channel, 2)) { tapped = true; StartCoroutine(tapCooldownStart()); }
            int k = -1;



            // Later checks override earlier ones, so with several keys held, key 5 wins over 4 and
            // 4 over 0.
            if (MidiJack.MidiMaster.GetKey(channel, 0) > 0.9f) { k = 0; }
            if (MidiJack.MidiMaster.GetKey(channel, 4) > 0.9f) { k = 4; }
            if (MidiJack.MidiMaster.GetKey(channel, 5) > 0.9f) { k = 5; }
            if(k!= -1 && !p.isStarted()) { p.startGame(); }

            if (actualOne) { actualOne.TryValidate(rotate, fadeur, tapped, k); } //try Validate sur l'expe actuelle avec les valeurs de r, wasT et Key
        }
        else
        {
            int k = -1;
            if (MidiJack.MidiMaster.GetKey(channel, 0) > 0.9f) { k = 0; if (channel == MidiChannel.Ch2) { p.changeSceneEndGame(k); } }
            if (MidiJack.MidiMaster.GetKey(channel, 4) > 0.9f) { k = 4; if (channel == MidiChannel.Ch1) { p.changeSceneEndGame(k); } }
        }
    }

    public void setObjectUnder(GameObject g)
    {
        underObject = g;
    }

    public GameObject getObjectUnder()
    {
        return underObject;
    }

    /// <summary>
    /// Real-time wait, so tapped clears after tapCooldown seconds regardless of the time scale.
    /// </summary>
    IEnumerator tapCooldownStart()
    {
        yield return new WaitForSecondsRealtime(tapCooldown);
        tapped = false;
    }
}
