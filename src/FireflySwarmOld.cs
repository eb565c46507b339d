/*
 * Moves a swarm of fireflies in world space and draws them as instanced meshes. Each frame, every
 * firefly steps toward a point that circles the target, then reacts to each other firefly and then
 * jitters. Close neighbours push it away and ones within cohesion range pull it in. After the
 * fireflies move, the circling point is recomputed, so they chase the previous frame's point.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireflySwarmOld : MonoBehaviour {
    [Header("Count")]
    [Range(0, COUNT_MAX)]
    public int count;
    private const int COUNT_MAX = 100;

    [Header("Mesh")]
    public Mesh mesh;
    public Material material;

    [Header("Agents")]
    public Transform target;
    public Vector3 agentPosition;

    [Header("Firefly")]
    public float fireflySizeMin = 0.05f;
    public float fireflySizeMax = 0.1f;

    [Space(5)]
    public float cohesionRange = 4.0f;
    public float cohesionSpeed = 0.035f;
    public float seperationRange = 0.2f;
    public float seperationSpeed = 0.05f;

    [Space(5)]
    public float moveAroundSpeed = 0.7f;
    public float targetPositionUpdateRate = 0.4f;
    public float wiggle = 0.8f;
    private float smoothTime = 1.0f;

    [Space(5)]
    public float targetForceStart = 2f;
    public float targetForce = 0.1f;
    public float targetFollowSpeed = 0.4f;
    public float agentRadius = 5f;
    public float agentPull = 1.5f;
    public float agentSpeed = 2f;
    public float agentCircle = 2f;

    private List<Firefly> fireflies;

    private List<Agent> agents;

    private List<Matrix4x4> matrices = new List<Matrix4x4>();

    private void Start() {
        CheckCount();
    }

    private void Update() {
        CheckCount();
        UpdateMovement();
        DrawMesh();
    }

    void CheckCount() {
        count = Mathf.Clamp(count, 0, COUNT_MAX);

        if (fireflies == null) {
            fireflies = new List<Firefly>();
        }

        if (fireflies.Count != count) {
            if (fireflies.Count < count) {
                while (fireflies.Count < count) {
                    Firefly firefly = new Firefly(this);
                    fireflies.Add(firefly);
                }
            }
            else {
                while (fireflies.Count > count) {
                    fireflies.RemoveAt(fireflies.Count - 1);
                }
            }
        }
    }

    void UpdateMovement() {
        foreach (Firefly firefly in fireflies) {
            firefly.Update();
        }
        // Places the point on a circle of radius agentCircle around the target. For example, when
        // Time.time×agentSpeed equals π/2 the offset is (2, 0) with agentCircle 2.
        agentPosition = new Vector3(Mathf.Sin(Time.time * agentSpeed), Mathf.Cos(Time.time * agentSpeed)) * agentCircle;
    }

    void DrawMesh() {
        matrices.Clear();
        foreach (Firefly firefly in fireflies) {
            // Positions are already world positions here, so no target offset is added.
            matrices.Add(Matrix4x4.TRS(firefly.position, Quaternion.identity, Vector3.one * firefly.size));
        }
        Graphics.DrawMeshInstanced(this.mesh, 0, this.material, matrices);
    }

    private void OnDrawGizmos() {
        Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
        // Shows the point the fireflies are heading for and a sphere of agentRadius around it.
        Gizmos.DrawWireSphere(target.position + agentPosition, agentRadius);
    }

    public class Firefly {
        private FireflySwarmOld swarm;

        public float size;
        public Vector3 position;
        public Vector3 direction;

        private Vector3 currentVelocity;

        private Vector3 targetPosition;

        public Firefly(FireflySwarmOld swarm) {
            this.swarm = swarm;
            this.size = Random.Range(swarm.fireflySizeMin, swarm.fireflySizeMax);
            // Starts within ±2 units of the world origin, not of the target.
            this.position = new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f));
        }

        public void Update() {
            MoveToTarget();
            MoveLikeSwarm();
            MoveWiggle();
        }

        void MoveToTarget() {
            // MoveTowards never goes past the goal and moves at most targetFollowSpeed×deltaTime
            // per frame.
            this.position = Vector3.MoveTowards(this.position, swarm.target.position + swarm.agentPosition, swarm.targetFollowSpeed * Time.deltaTime);
        }

        void MoveRandom() {

        }

        void MoveLikeSwarm() {
            float dist;
            Vector3 dir;
            // Every firefly checks every other one, so 100 fireflies make 9,900 checks per frame.
            // Positions change during the pass, so the outcome depends on list order.
            foreach (Firefly firefly in swarm.fireflies) {
                if (firefly == this) {
                    continue;
                }
                dist = Vector3.Distance(this.position, firefly.position);
                dir = (firefly.position - this.position).normalized;

                if (dist <= swarm.seperationRange) {
                    // The floor stops a division by zero when two fireflies share a point.
                    dist = Mathf.Max(0.001f, dist);
                    // The push grows as the distance shrinks. With range 0.2, speed 0.05 and
                    // distance 0.1, a firefly moves 0.1 units per second.
                    this.position -= dir * swarm.seperationSpeed * swarm.seperationRange / dist * Time.deltaTime;

                }
                else if (dist < swarm.cohesionRange) {
                    // The pull weakens with distance and with swarm size. With speed 0.035, 35
                    // fireflies and a distance of 2, a firefly moves 0.0005 units per second.
                    this.position += dir * swarm.cohesionSpeed / swarm.fireflies.Count * 1f / dist * Time.deltaTime;
                }
            }
        }

        void MoveWiggle() {
            // A random direction in the XY plane with a length of wiggle×deltaTime.
            this.position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * swarm.wiggle * Time.deltaTime;
        }

        public void MoveBoid() {
            // The per-frame chance scales with deltaTime, so at a rate of 0.4 a new goal is picked
            // about 0.4 times per second.
            if (Random.value < swarm.targetPositionUpdateRate * Time.deltaTime) {
                targetPosition = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f));
            }

            // SmoothDamp keeps its velocity between calls through currentVelocity, and its speed
            // is capped at moveAroundSpeed.
            this.position = Vector3.SmoothDamp(this.position, targetPosition, ref currentVelocity, swarm.smoothTime, swarm.moveAroundSpeed, Time.deltaTime);
        }
    }

    public class Agent {
        public Vector3 position;
    }
}
