/*
 * Singleton game state for the cauldron. Once started, each physics step drains cauldronLife,
 * fades the solution colour toward black, brightens it toward grey when water changes, and updates
 * the timer text and thermometer. Tasks raise life through Cool and shift the colour through
 * affectColorCauldron. When life falls below zero, the end animation plays, a house matching the
 * dominant colour mix appears after 2 s, and after 5 s keys can change the scene.
 */
using System.Collections;
using System.Collections.Generic;
using MidiJack;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Parameters : MonoBehaviour
{

    public static Parameters Instance;

    public Animator bouillon;
    public Animator starter;
    public Animator fond;
    public Animator thermometre;

    public float cauldronLife;
    public float cauldronMaxLife;
    public float waterQuantity = 0;
    private float memWater = 0;
    public float maxWater = 10;
    public int cauldronDecrease;
    public Text display;
    public SpriteRenderer solutionSprite;

    public float seuil;
    public DecorMaisons d;
    public GameObject fin;
    public bool attente;
    public PlayableDirector endAnimation;

    /// <summary>
    /// Colour channels on a 0 to 30 scale; dividing by 30 gives the sprite colour.
    /// </summary>
    [SerializeField] private Vector3 solutionColorResult;

    [SerializeField]
    private Vector3 scoreColor;

    [SerializeField] private bool gameEnded;

    private float temperature;
    [SerializeField]
    private bool started;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            newPotion();
        } else { Destroy(gameObject); };
        started = false;
        attente = true;
    }

    private void FixedUpdate()
    {
        if (!gameEnded && started)
        {
            // Life drops by cauldronDecrease per second of physics time.
            cauldronLife -= cauldronDecrease * Time.fixedDeltaTime;
            display.text = "Timer : " + cauldronLife;
            // Only a change in water triggers the blend: the colour moves toward (20, 20, 20) by
            // waterQuantity over maxWater, so 5 of 10 water moves it halfway.
            if (memWater != waterQuantity)
            {
                memWater = waterQuantity;
                solutionColorResult = Vector3.Lerp(solutionColorResult, new Vector3(20, 20, 20), waterQuantity / maxWater);
            }
            

            solutionSprite.color = new Color(solutionColorResult.x / 30, solutionColorResult.y / 30, solutionColorResult.z / 30);
            // Each step pulls every channel 0.008 toward 0, so an untouched full channel of 30
            // reaches 0 after 3750 steps.
            float fadeStep = 0.008f;
            solutionColorResult.x = Mathf.Max(solutionColorResult.x - fadeStep, 0);
            solutionColorResult.y = Mathf.Max(solutionColorResult.y - fadeStep, 0);
            solutionColorResult.z = Mathf.Max(solutionColorResult.z - fadeStep, 0);
            DetectEndGame();
            thermometre.SetFloat("Temperature", cauldronLife);
        }
    }

    /// <summary>
    /// InputManager calls this on the first held key; until then FixedUpdate does nothing.
    /// </summary>
    public void startGame()
    {
        started = true;
        starter.SetTrigger("start");
        fond.SetTrigger("start");
    }

    public bool isStarted() { return started; }

    public void changeSceneEndGame(int note)
    {
        // Requires the 5 s wait from AttenteFin to be over, and ignores calls on an instance that
        // is no longer registered.
        if (!attente && Instance == this)
        {
            if (gameEnded && note == 4)
            {
                // Clears the singleton so the Parameters in the next scene can take over and a key
                // still held in later steps loads nothing more.
                Instance = null;
                StartCoroutine(LoadScene(0));
            }
            else if (gameEnded && note == 0)
            {
                Instance = null;
                StartCoroutine(LoadScene(1));
            }
        }
    }

    public IEnumerator LoadScene(int i)
    {
        yield return new WaitForSeconds(0.1f);
        // Index 0 loads build scene 1, index 1 reloads the active scene, and other values load
        // nothing.
        if(i == 0)
        {
        SceneManager.LoadScene(1);
        }else if (i == 1) { SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex); }
    }

    /// <summary>
    /// Resets to a black solution, full life and no water; Awake calls it only on the instance that
    /// becomes the singleton.
    /// </summary>
    private void newPotion()
    {
        float rouge = 0;
        float vert = 0;
        float bleu = 0;

        solutionColorResult = new Vector3(rouge*30, vert*30, bleu*30);

        solutionSprite.color = new Color(solutionColorResult.x/30,solutionColorResult.y/30, solutionColorResult.z / 30);

        cauldronLife = cauldronMaxLife;

        waterQuantity = 0;
        memWater = 0;
    }

    public void DetectEndGame()
    {
        if(cauldronLife < 0)
        {
            // Setting this stops the FixedUpdate block, so the end sequence below starts only once
            // from there.
            gameEnded = true;
            StartCoroutine(AttenteFin());
            endAnimation.Play();

            //on active le délai pour les maisons
            Invoke("InstanciateHouse", 2f);
        }
    }

    private void InstanciateHouse()
    {
        // x is red plus green, y is red plus blue, z is blue plus green. Example: colour (10, 6,
        // 2) gives (16, 12, 8); x leads by 4, so a seuil under 4 shows yellow and any higher seuil
        // shows ruins.
        Vector3 houseMixes = new Vector3(solutionColorResult.x + solutionColorResult.y, solutionColorResult.x + solutionColorResult.z, solutionColorResult.z + solutionColorResult.y);

        if (houseMixes.x > houseMixes.y && houseMixes.x > houseMixes.z)
        {
            if (Mathf.Abs(houseMixes.x - Mathf.Max(houseMixes.y, houseMixes.z)) > seuil)
            {
                d.MaisonFinjaune();
            }
            else
            {
                d.MaisonRuines();
            }
        }
        else if (houseMixes.y > houseMixes.x && houseMixes.y > houseMixes.z)
        {
            if (Mathf.Abs(houseMixes.y - Mathf.Max(houseMixes.x, houseMixes.z)) > seuil)
            {
                d.MaisonFinMagenta();
            }
            else
            {
                d.MaisonRuines();
            }
        }
        else if (houseMixes.z > houseMixes.y && houseMixes.z > houseMixes.x)
        {
            if (Mathf.Abs(houseMixes.z - Mathf.Max(houseMixes.y, houseMixes.x)) > seuil)
            {
                d.MaisonFinCyan();
            }
            else
            {
                d.MaisonRuines();
            }
        }
        else
        {
            // A tie for the largest mix, including an all-black solution, gives ruins.
            d.MaisonRuines();
        }

        fin.SetActive(true);
    }

    public IEnumerator AttenteFin()
    {
        yield return new WaitForSeconds(5);
        attente = false;
    }

    public bool isEnded()
    {
        return gameEnded;
    }

    public void Cool(float amount)
    {
        // Life rises ten times as fast as water: amount 0.75 over a 0.02 s step adds 0.15 life and
        // 0.015 water, each capped.
        cauldronLife += amount * Time.deltaTime * 10;
        waterQuantity = Mathf.Min(waterQuantity + amount * Time.deltaTime, maxWater);

        if(cauldronLife > cauldronMaxLife)
        {
            cauldronLife = cauldronMaxLife;
        }
    }

    public void affectColorCauldron(float r, float g, float b)
    {
        // Adding potion clears the stored water, so later water blends start again from zero.
        waterQuantity = 0;
        // Only the first non-zero channel in red, green, blue order counts: that channel gains 0.1
        // up to 30 while the other two lose 0.05 down to 0, so a potion of (1, 0.5, 0) raises only
        // red.
        if(r != 0 && solutionColorResult.x >= 0)
        {
            //testing values
            solutionColorResult.x = Mathf.Min(30, solutionColorResult.x + 0.1f);
            solutionColorResult.y = Mathf.Max(0, solutionColorResult.y - 0.05f);
            solutionColorResult.z = Mathf.Max(0, solutionColorResult.z - 0.05f);


        } else if (g != 0 && solutionColorResult.y >= 0)
        {
            solutionColorResult.x = Mathf.Max(0, solutionColorResult.x - 0.05f);
            solutionColorResult.y = Mathf.Min(30, solutionColorResult.y + 0.1f);
            solutionColorResult.z = Mathf.Max(0, solutionColorResult.z - 0.05f);
        }
        else if (b != 0 && solutionColorResult.z >= 0)
        {
            solutionColorResult.x = Mathf.Max(0, solutionColorResult.x - 0.05f);
            solutionColorResult.y = Mathf.Max(0, solutionColorResult.y - 0.05f);
            solutionColorResult.z = Mathf.Min(30, solutionColorResult.z + 0.1f);
        }
    }

}
