/*
 * Draws a swarm of fireflies as one instanced mesh batch around a target transform. Each Update
 * first resizes the firefly list to match count. It then moves each firefly between random
 * offsets, drifts their destinations, swings the lights and builds one matrix per firefly. A
 * firefly's position is an offset from the target, and the target's world position is added only
 * when drawing. Agents registered through CreateAgent shift each newly picked destination toward a
 * random agent's point.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FireflySwarm : MonoBehaviour {

    [Header("Mesh")]
    public Mesh mesh;
    public Material material;

    [Header("Firefly")]
    public Transform target;

    [Header("Lights")]
    public Transform lightPivot;
    public List<Light> lights;

    /// <summary>
    /// Caps count through both the inspector range and the clamp in CheckCount. It also keeps a
    /// single instanced draw call within Unity's 1023-instance limit.
    /// </summary>
    private const int COUNT_MAX = 1000;

    [Header("Count")]
    [Range(0, COUNT_MAX)]
    public int count = 30;
    public Vector2 fireflySize = new Vector2(0.05f, 0.15f);

    /// <summary>
    /// Used as a half-extent, so each new destination lies within ±diameter of the centre on x and
    /// y.
    /// </summary>
    public float diameter = 3f;

    private List<Firefly> fireflies;

    private List<Agent> agents = new List<Agent>();

    /// <summary>
    /// Created lazily in CheckCount, then cleared and refilled on every draw.
    /// </summary>
    private List<Matrix4x4> matrices;

    /// <summary>
    /// Creates an agent to be used as a target for the fireflies
    /// </summary>
    public void CreateAgent(Vector3 targetPos) {
        // Agents are only ever added, so each one stays a possible destination from then on.
        Agent agent = new Agent(targetPos);
        agents.Add(agent);
    }

    /// <summary>
    /// CheckCount has to run first because it creates the lists that UpdateMovement and DrawMesh
    /// iterate.
    /// </summary>
    private void Update() {       
        CheckCount();
        CheckAgents();
        UpdateMovement();
        MoveLights();
        DrawMesh();
    }

    void CheckCount() {
        // Other scripts change count directly, so an out-of-range value is corrected here. A count
        // of -1 becomes 0, and 1200 becomes 1000.
        count = Mathf.Clamp(count, 0, COUNT_MAX);

        if (matrices == null) {
            matrices = new List<Matrix4x4>();
        }

        if (fireflies == null) {
            fireflies = new List<Firefly>();
        }

        if (fireflies.Count != count) {
            if (fireflies.Count < count) {
                // New fireflies are appended and extra ones are removed from the end. Going from
                // 30 to 25 drops the last five, and the others keep their motion.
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

    void CheckAgents() {
        if (agents == null) {
            agents = new List<Agent>();
        }

        if (agents.Count == 0) {
            return;
        }
    }

    void UpdateMovement() {
        foreach (Firefly firefly in fireflies) {
            firefly.MoveRandomly();
            firefly.Wiggle();
        }
    }

    void DrawMesh() {
        matrices.Clear();
        foreach (Firefly firefly in fireflies) {
            // The stored offset is added to the target's current position, so the whole swarm
            // travels with the target. Scale is uniform and set by the firefly's size.
            matrices.Add(Matrix4x4.TRS(target.position + firefly.position, Quaternion.identity, Vector3.one * firefly.size));
        }
        Graphics.DrawMeshInstanced(mesh, 0, material, matrices);
    }

    void MoveLights() {
        if (lightPivot == null) {
            return;
        }

        // Spins the pivot by a random Euler step of up to 100 degrees per second on each axis.
        lightPivot.Rotate(new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)) * Time.deltaTime * 100f);

        if (lights == null || lights.Count == 0) {
            return;
        }

        foreach (var light in lights) {
            // Each light gets a random distance of 0.5 to 1 along the pivot's local x axis, and
            // the pivot's rotation sweeps the lights around.
            var pos = new Vector3(Random.Range(0.5f, 1f), 0,0);
            light.transform.localPosition = pos;
        }
    }

    static Vector3 RandomVector(float x, float y, float z) {
        return new Vector3(Random.Range(-x, x), Random.Range(-y, y), Random.Range(-z, z));
    }

    /// <summary>
    /// Returns true with probability chance. For example, 0.3 gives true on about 30% of calls.
    /// </summary>
    static bool RandomDoIt(float chance = 0.5f) {
        return (Random.Range(0f, 1f) <= chance);
    }

    private class Firefly {
        private FireflySwarm swarm;
        private MoveRandomlyInfo moveInfo;
        private WiggleInfo wiggleInfo;

        public float size;
        public Vector3 position;

        public Firefly(FireflySwarm swarm) {
            this.swarm = swarm;
            // Size is drawn once from the fireflySize range, with x as the minimum and y as the
            // maximum.
            this.size = Random.Range(swarm.fireflySize.x, swarm.fireflySize.y);
            this.position = new Vector2(Random.Range(-3f, 3f), Random.Range(-3f, 3f));
            // moveInfo is a struct held in a field, so Randomize changes this firefly's copy in
            // place.
            moveInfo.Randomize(swarm);
            moveInfo.oldPosition = this.position;
            wiggleInfo.Randomize();
        }

        public void MoveRandomly() {
            moveInfo.timer += Time.deltaTime;
            // When the timer passes its limit, the current point becomes the new start and a fresh
            // destination and duration are picked.
            if (moveInfo.timer > moveInfo.timerMax) {
                moveInfo.oldPosition = this.position;
                moveInfo.Randomize(swarm);
            }
            // Slerp treats both offsets as vectors from the target and blends their direction and
            // length, so the path curves around the target. For example, a timer of 0.75 with a
            // limit of 1.5 gives the halfway point.
            this.position = Vector3.Slerp(moveInfo.oldPosition, moveInfo.newPosition, moveInfo.timer / moveInfo.timerMax);
        }

        public void Wiggle() {
            if (RandomDoIt(wiggleInfo.chance)) {
                // Only the destination is pushed, by up to amount×deltaTime on x and y, so the
                // nudge shows up through the next interpolation.
                moveInfo.newPosition += RandomVector(wiggleInfo.amount, wiggleInfo.amount, 0) * Time.deltaTime;
            }
        }

        private struct MoveRandomlyInfo {
            public float timer;
            public float timerMax;
            public Vector3 newPosition;
            public Vector3 oldPosition;

            public void Randomize(FireflySwarm swarm) {
                this.timer = 0f;
                // Each leg lasts between 1 and 2 seconds.
                this.timerMax = Random.Range(1f, 2f);
                this.newPosition = RandomVector(swarm.diameter, swarm.diameter, 0);
                // While there are agents, the box is around a random agent's target.
                if (swarm.agents.Count > 0) {
                    // Positions are offsets from the target, so the target's position at pick time
                    // is subtracted. If the target moves later, the destination moves with it.
                    this.newPosition += swarm.agents[Random.Range(0, swarm.agents.Count)].targetPos - swarm.target.position;
                }
            }
        }

        private struct WiggleInfo {
            public float chance;
            public float amount;

            public void Randomize() {
                // Chance and amount are drawn once per firefly, which gives each one its own
                // jitter.
                this.chance = Random.Range(0.2f, 0.8f);
                this.amount = Random.Range(1f, 4f);
            }
        }
    }

    private class Agent {
        public Vector3 targetPos;
        public Agent(Vector3 targetPos) {
            this.targetPos = targetPos;
            Debug.Log("Agent created!");
        }
    }
}
