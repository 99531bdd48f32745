/*
 * Draws a wave that grows outward from its origin, adding each frame a point sampled from the
 * waveform curve at the current radius and dropping the oldest once the trail is long enough. The
 * edge collider follows the wave's head. A receptor hit reports a received or lost signal through
 * the game manager, and so does passing the receptor unhit. Either way the collider is disabled
 * and the object is destroyed a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveController : MonoBehaviour
{ 
    public AnimationCurve waveform = new AnimationCurve();

    public float angle;
    public float velocity;

    public bool randomAngle = true;
    public int maxPoints = 40;

    private GameManagerController gameManager;
    private LineRenderer line;
    private EdgeCollider2D edgeCollider;
    private ParticleSystem particles;

    private int interval;
    private float radius;
    private Vector3 initialPos;

    private List<Vector3> stackPoints;

    private float pathRadius;
    private bool markedForDestroy;

    private void Start()
    {
        edgeCollider = (EdgeCollider2D)GetComponent<Collider2D>();
        particles = GetComponentInChildren<ParticleSystem>();
        line = GetComponent<LineRenderer>();
        stackPoints = new List<Vector3>();

        if (randomAngle) { angle = Random.Range(0f, 360f); }
        radius = 0;
        markedForDestroy = false;

        initialPos = transform.position + Vector3.right * 4;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle - 90f));
    }

    public void SetGameManager(GameManagerController gameManager)
    {
        this.gameManager = gameManager;

        // The wave travels 0.1 past the receptor's edge before it counts as missed. This must be
        // called before the second Update, which calls the manager once radius exceeds pathRadius.
        pathRadius = gameManager.receptor.radius + 0.1f;
    }

    private void Update()
    {
        // With maxPoints 40, the 41st frame removes one point before adding one, so the trail
        // stays at 40 points while growing.
        if(interval >= maxPoints && stackPoints.Count >= 1)
        {
            stackPoints.RemoveAt(0);

            line.numPositions = stackPoints.Count;
            line.SetPositions(stackPoints.ToArray());
        }

        if(radius <= pathRadius)
        {
            stackPoints.Add(new Vector3(radius, waveform.Evaluate(radius)));

            line.numPositions = stackPoints.Count;
            line.SetPositions(stackPoints.ToArray());

            edgeCollider.offset = new Vector2(radius, 0);
            radius += velocity;

            interval++;
        }

        else if (!markedForDestroy)
        {
            gameManager.LoseSignal();
            edgeCollider.enabled = false;
            markedForDestroy = true;
            // markedForDestroy keeps the loss from being reported again on later frames.
            Invoke("DestroyThis", 1f);
        }
    }

    void DestroyThis()
    {
        Destroy(this.gameObject);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Receptor" && this.tag == "Wave")
        {
            // A red end colour must meet a closed receptor, and a blue one an open receptor.
            if (line.endColor.r == 1f && !gameManager.receptor.open
             || line.endColor.b == 1f && gameManager.receptor.open)
            {
                gameManager.ReceiveSignal();
                particles.Play();

                edgeCollider.enabled = false;

                markedForDestroy = true;
                Invoke("DestroyThis", 1f);
            }

            else
            {
                gameManager.LoseSignal();
                edgeCollider.enabled = false;

                markedForDestroy = true;
                Invoke("DestroyThis", 1f);
            }
        }
    }
}
