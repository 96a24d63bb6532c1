/*
 * A single flying shard of a broken mesh, reused from MeshBreakEffectMng's pool. Awake adds its
 * physics and render components. Set gives the shard its own copy of the source mesh that draws
 * one triangle slice, places it on the source part and launches it. It then schedules Collection
 * after three to five seconds while a coroutine fades the shard out. Collection frees the mesh
 * copy and returns the object to the pool, or destroys it when no manager exists.
 */
using UnityEngine;
using System.Collections;

public class MeshBreakEffect : MonoBehaviour {
    public Rigidbody rigid_body;
    public BoxCollider box_collider;
    public Mesh mesh;
    public MeshFilter mesh_filter;
    public MeshRenderer mesh_renderer;
    private int[] triangles = null;

    /// <summary>
    /// Components are added once per object and stay through every reuse from the pool.
    /// </summary>
    void Awake() {
        rigid_body = gameObject.AddComponent<Rigidbody>();
        box_collider = gameObject.AddComponent<BoxCollider>();
        mesh_filter = gameObject.AddComponent<MeshFilter>();
        mesh_renderer = gameObject.AddComponent<MeshRenderer>();

        gameObject.layer = LayerMask.NameToLayer("ItemDrop");
   }

    public void OnDestroy() {
        Clear();
    }

    private void Clear() {
        UnityEngine.Object.Destroy(mesh);
        mesh_filter.mesh = null;

        Util.DestroyMaterial(mesh_renderer);
    }

    public void Set(GameObject part, Material original_material, Mesh other_mesh, int[] indices, int start, int count, Vector3 force) {
        if (part == null) {
            Collection();
            return;
        }

        // The index buffer is kept when a reused shard gets a slice of the same length, so
        // repeated 1500-index slices allocate only once.
        if (triangles == null || triangles.Length != count) {
            triangles = new int[count];
        }

        System.Array.Copy(indices, start, triangles, 0, count);

        // Instantiate clones the shared source mesh, so replacing the triangles changes only this
        // shard's copy; the copy keeps all vertices but draws just the slice.
        mesh = UnityEngine.Object.Instantiate(other_mesh) as Mesh;
        mesh.triangles = triangles;

        mesh_filter.mesh = mesh;
        mesh_renderer.material = original_material;
        mesh_renderer.material.color = original_material.color;

        transform.position = part.transform.position;
        transform.rotation = part.transform.rotation;
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);

        box_collider.center = mesh.bounds.center;
        box_collider.size = mesh.bounds.size;

        // Pooled shards keep the motion of their last use, so it is zeroed before the new
        // impulses.
        rigid_body.velocity = Vector3.zero;
        rigid_body.angularVelocity = Vector3.zero;
        rigid_body.inertiaTensorRotation = Quaternion.identity;

        rigid_body.AddForce(force, ForceMode.Impulse);
        rigid_body.AddTorque(force, ForceMode.Impulse);
        rigid_body.AddExplosionForce(SingletonBase<MeshBreakEffectMng>.Inst.explosion_force, GetExplosionPosition(force), SingletonBase<MeshBreakEffectMng>.Inst.explosion_radius);
        CollectionDelayRandom();
        SetAlphaCutoffOffset(0f);
    }

    /// <summary>
    /// Explosion origin: the collider's world centre moved one unit against a per-axis randomly
    /// scaled force, e.g. force (0,0,6) gives a point one unit back along -z, so the blast pushes
    /// along the force; a zero force leaves the centre itself.
    /// </summary>
    private Vector3 GetExplosionPosition(Vector3 force) {
        Vector3 pos = transform.position + transform.rotation * box_collider.center * transform.lossyScale.y;

        Vector3 rand = new Vector3(force.x * Random.value, force.y * Random.value, force.z * Random.value);
        Vector3 explosion_position = pos - rand.normalized;

        return explosion_position;
    }

    private void SetAlphaCutoffOffset(float offset) {
        if (mesh_renderer && mesh_renderer.material) {
            mesh_renderer.material.SetFloat(SingletonBase<HashIDMng>.Inst._Cutoff_Offset, offset);
        }
    }

    /// <summary>
    /// With delay 4 the fade starts at now+3 and lasts 1 second, passing 0.5 at now+3.5; earlier
    /// frames pass a negative value, a delay under 1 fades over the whole delay, and a delay of 0
    /// skips the loop.
    /// </summary>
    private IEnumerator SetAlphaCutoffOffset_Coroutine(float delay) {
        // 1초동안 서서히 사라지는것을 표현하기 위해 파괴시점으로 부터 1초전에 표현 시작
        float start_time = Mathf.Max(Time.time, Time.time + delay - 1f);

        float end_time = Time.time + delay;
        float duration = end_time - start_time;
        SetAlphaCutoffOffset(0f);
        while (end_time > Time.time) {
            float percent = (Time.time - start_time) / duration;
            SetAlphaCutoffOffset(percent);
            yield return null;
        }
        SetAlphaCutoffOffset(1f);
    }

    private void CollectionDelayRandom() {
        CollectionDelay(Random.Range(3f, 5f));
    }

    private void CollectionDelay(float delay) {
        Invoke("Collection", delay);

        StartCoroutine("SetAlphaCutoffOffset_Coroutine", delay);
    }

    /// <summary>
    /// Reached by name through Invoke, or directly from Set when there is no part; the
    /// string-started fade is stopped first so it cannot write to the material after Clear.
    /// </summary>
    private void Collection() {
        StopCoroutine("SetAlphaCutoffOffset_Coroutine");

        SetAlphaCutoffOffset(1f);

        Clear();
        if (SingletonBase<MeshBreakEffectMng>.Get) {
            SingletonBase<MeshBreakEffectMng>.Get.Collection(this);
        } else {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
