/*
 * Feeds each side with tasks. Each side keeps a waiting buffer object above the play area.
 * spawnExperience clones that buffer at the top and slides the clone down to y -0.5 in
 * FixedUpdate. The newly spawned random task becomes the next buffer. When the clone comes within
 * 0.3 of its target, a coroutine hands it to that side's InputManager as the current task. Tasks
 * call spawnExperience themselves when they finish, and a negative x selects the left side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExperienceSpawner : MonoBehaviour
{
    public List<GameObject> prefabs;
    private GameObject gaucheBuffer;
    private GameObject droiteBuffer;
    public InputManager leftManager;
    public InputManager rightManager;

    [SerializeField]
    private Transform[] spawnPoints;

    private GameObject leftmoving;
    private GameObject rightmoving;
    private Vector3 targetPos;
    private Vector3 righttargetPos;

    private bool isMoving = false;
    private bool rightisMoving = false;
    public float moveSpeed;

    public Parameters p;

    private bool rightcondition;
    private bool leftcondition;

    private void Awake()
    {
        // The first buffers must exist before the spawnExperience calls below, which clone them
        // and then destroy them.
        gaucheBuffer = Instantiate(prefabs[RandomPrefab()], new Vector3(-7.1f, 6, 0), Quaternion.identity);
        gaucheBuffer.GetComponent<Experience>().setLeft(true);
        gaucheBuffer.GetComponent<Experience>().setSpawner(this);
        gaucheBuffer.GetComponent<Experience>().Instantiate();
        droiteBuffer = Instantiate(prefabs[RandomPrefab()], new Vector3(7.1f, 6, 0), Quaternion.identity);
        droiteBuffer.GetComponent<Experience>().setLeft(false);
        droiteBuffer.GetComponent<Experience>().setSpawner(this);
        droiteBuffer.GetComponent<Experience>().Instantiate();


        spawnExperience(-6.6f, 6);
        spawnExperience( 6.6f, 6);

        rightcondition = false;
        leftcondition = false;

        p = GameObject.FindGameObjectWithTag("GameManager").GetComponent<Parameters>();
    }

    private void FixedUpdate()
    {
        if (!p.isEnded())
        {
            if (isMoving)
            {
                // MoveTowards advances at most moveSpeed times the fixed step per call, so the
                // descent runs at constant speed.
                leftmoving.transform.position = Vector3.MoveTowards(leftmoving.transform.position, targetPos, moveSpeed * Time.fixedDeltaTime);
                leftcondition = DistanceUnder(0.3f, leftmoving.transform.position, targetPos);
            }
            if (rightisMoving)
            {
                rightmoving.transform.position = Vector3.MoveTowards(rightmoving.transform.position, righttargetPos, moveSpeed * Time.fixedDeltaTime);
                rightcondition = DistanceUnder(0.3f, rightmoving.transform.position, righttargetPos);
            }
        }
    }

    public int RandomPrefab()
    {
        // Random.Range(0, 100) yields 0 to 99, so 10 of the 100 values pick prefab 0 and the rest
        // pick prefab 1.
        if (Random.Range(0,100) < 10) 
        {
           return 0; //On a 10% de chance de spawn C
        } else { return 1; }      //Sinon B
    }

    public void spawnExperience(float x, float y)
    {
        // This new task becomes the next buffer, placed 1.2 below y; it is not the one that
        // descends now.
        GameObject go = Instantiate(prefabs[RandomPrefab()], new Vector3(x, y-1.2f, 0), Quaternion.identity);
        go.GetComponent<Experience>().setLeft(x < 0);
        go.GetComponent<Experience>().setSpawner(this);
        go.GetComponent<Experience>().Instantiate();

        if (x < 0)
        {
            // The copy of the current buffer is the one that descends; the old buffer is then
            // destroyed and replaced by go.
            leftmoving = Instantiate(gaucheBuffer, new Vector3(x, y, 0), Quaternion.identity);
            targetPos = new Vector3(x, -0.5f, 0);
            isMoving = true;
            StartCoroutine(LeftDescente());

            leftmoving.GetComponent<Experience>().setSpawner(this);
            
            Destroy(gaucheBuffer);

            gaucheBuffer = go;
            gaucheBuffer.GetComponent<Experience>().setLeft(true);
        }
        else
        {
            rightmoving = Instantiate(droiteBuffer, new Vector3(x, y, 0), Quaternion.identity);
            righttargetPos = new Vector3(x, -0.5f, 0);
            rightisMoving = true;
            StartCoroutine(RightDescente());

            rightmoving.GetComponent<Experience>().setSpawner(this);
            
            Destroy(droiteBuffer);

            droiteBuffer = go;
            droiteBuffer.GetComponent<Experience>().setLeft(false);
        }
    }

    public bool DistanceUnder(float epsilon, Vector3 a, Vector3 b)
    {
        return (Vector3.Distance(a, b) < epsilon);
    }

    public IEnumerator LeftDescente()
    {
        // WaitUntil checks every frame; until it resumes, the side's InputManager keeps its
        // previous task, which is already destroyed when a finished task triggered the spawn.
        yield return new WaitUntil(() => leftcondition == true);
        isMoving = false;
        leftcondition = false;
        leftManager.actualOne = leftmoving.GetComponent<Experience>();
    }

    public IEnumerator RightDescente()
    {
        yield return new WaitUntil(() => rightcondition == true);
        rightisMoving = false;
        rightcondition = false;
        rightManager.actualOne = rightmoving.GetComponent<Experience>();
    }

}
