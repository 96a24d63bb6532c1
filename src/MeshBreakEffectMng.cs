/*
 * Shatters a character into MeshBreakEffect shards and pools those shards. Fire walks the
 * character's part slots and bakes each skinned part into one shared mesh. It then splits every
 * submesh into index slices and hands each slice to a shard, taken from the FIFO pool or newly
 * made under a container object. Shards come back inactive through Collection; PreLoading fills
 * the pool ahead of time, and each scene change trims it to save_count.
 */
using System.Collections.Generic;

using UnityEngine;

public class MeshBreakEffectMng : SingletonBase<MeshBreakEffectMng> {
    private GameObject meshBreakEffects;

    public bool start_split_mesh = true;

    public int triangle_count = 500;
    /// <summary>
    /// Read anew on each access, so every shard gets its own random force between the min and max.
    /// </summary>
    public float explosion_force {
        get { return Random.Range(explosion_force_min, explosion_force_max); }
    }
    public float explosion_force_min = 70f;
    public float explosion_force_max = 125f;
    public float explosion_radius = 3f;
    public float direction_force {
        get { return Random.Range(direction_force_min, direction_force_max); }
    }
    public float direction_force_min = 3f;
    public float direction_force_max = 9f;

    private int preload_count = 100;
    private int save_count = 300;
    private Queue<MeshBreakEffect> queue_collected = new Queue<MeshBreakEffect>();
    /// <summary>
    /// Reused for every part; each shard clones it in Set, so the next bake leaves earlier shards
    /// untouched.
    /// </summary>
    private Mesh baked_mesh = new Mesh();

    void Awake() {
        baked_mesh.MarkDynamic();
        baked_mesh.name = "baked mesh";

        meshBreakEffects = new GameObject("MeshBreakEffects");
        meshBreakEffects.transform.parent = transform;

        SingletonBase<ResourceManager>.Inst.sceneChange += OnSceneChange;
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        UnityEngine.Object.Destroy(baked_mesh);

        if (SingletonBase<ResourceManager>.Get != null) {
            SingletonBase<ResourceManager>.Get.sceneChange -= OnSceneChange;
        }
    }

    /// <summary>
    /// Drops the oldest pooled shards until 300 remain; entries whose objects are already destroyed
    /// are skipped.
    /// </summary>
    void OnSceneChange() {
        while (queue_collected.Count > save_count) {
            var item = queue_collected.Dequeue();
            if (item) {
                UnityEngine.Object.Destroy(item.gameObject);
            }
        }
    }

    public void Fire(Character character, Vector3 direction) {
        if (character == null || character.parts == null) {
            return;
        }

        // Part types 0 to 15 are read by casting the loop index to the enum; empty slots and parts
        // without a skinned renderer are skipped.
        for (int i = 0; i < 16; i++) {
            CharacterPart part = character.parts[(CharacterParts.PART_TYPE)i];
            if (part == null || part.skinned_mesh_renderer == null) {
                continue;
            }

            Fire(part, direction);
        }
    }

    private void Fire(CharacterPart character_part, Vector3 direction) {
        SkinnedMeshRenderer skinned_mesh = character_part.skinned_mesh_renderer;
        if (skinned_mesh == null) {
            return;
        }

        skinned_mesh.BakeMesh(baked_mesh);
        Material[] materials = skinned_mesh.materials;

        Fire(character_part.gameObject, baked_mesh, materials, direction);
    }

    private void Fire(GameObject go, Mesh mesh, Material[] materials, Vector3 direction) {
        for (int s = 0; s < mesh.subMeshCount; s++) {
            int[] triangles = mesh.GetTriangles(s);

            // Slice size in triangles is the quality-scaled target, capped at a third of the
            // submesh: 500 at quality 0 with 300 triangles gives min(500, 100) = 100 triangles, or
            // 300 indices, making three shards; below 9 indices it becomes one triangle.
            int need_triangle_count = Mathf.Min(Mathf.Max(triangle_count * (SingletonBase<OptionMng>.Inst.Graphics_quality + 1), 1), triangles.Length / 3 / 3);
            int count = Mathf.Max(need_triangle_count, 1) * 3;

            for (int i = 0; i < triangles.Length; i += count) {
                // The last slice takes whatever indices are left.
                int breakTriangleCount = Mathf.Min(count, triangles.Length - i);

                MeshBreakEffect meshBreakEffect = CreateMeshBreakEffect();

                meshBreakEffect.Set(go, materials[s], mesh, triangles, i, breakTriangleCount, direction * direction_force);
           }
        }
    }

    private MeshBreakEffect CreateMeshBreakEffect() {
        MeshBreakEffect meshBreakEffect;
        // The oldest collected shard is reused first; a new one gets its components from
        // MeshBreakEffect.Awake.
        if (queue_collected.Count != 0) {
            meshBreakEffect = queue_collected.Dequeue();
        } else {
            GameObject go = new GameObject("MeshBreakEffect");
            Transform cached_transform = go.transform;
            cached_transform.parent = meshBreakEffects.transform;
            meshBreakEffect = go.AddComponent<MeshBreakEffect>();
        }
        return meshBreakEffect;
    }

    public void Collection(MeshBreakEffect meshBreakEffect) {
        if (meshBreakEffect == null) {
            return;
        }

        meshBreakEffect.gameObject.SetActive(false);
        queue_collected.Enqueue(meshBreakEffect);
    }

    /// <summary>
    /// All shards are created before any is collected; collecting inside the first loop would let
    /// the next create dequeue the shard just returned, so the pool would grow by at most one.
    /// </summary>
    public void PreLoading() {
        MeshBreakEffect[] effects = new MeshBreakEffect[preload_count];
        for (int i = 0; i < preload_count; ++i) {
            effects[i] = CreateMeshBreakEffect();
        }

        for (int i = 0; i < preload_count; ++i) {
            Collection(effects[i]);
        }
    }
}
