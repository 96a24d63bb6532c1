/*
 * Collects every rigidbody under a character, indexes them by object name, and switches them
 * between simulated and inactive physics through enabled. Init must run first, since the other
 * members read the array it fills. Forces are applied to all bodies at one world point.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Ragdoll {
    private bool enable;
    public bool enabled {
        get { return enable; }
        // Enabling turns on gravity and makes colliders solid; disabling turns gravity off,
        // disables the colliders and marks them as triggers. Bodies already destroyed are skipped.
        set {
            for (int i = 0; i < rigidbodys.Length; ++i) {
                Rigidbody rb = rigidbodys[i];
                if (rb != null) {
                    rb.useGravity = value;
                    if (rb.collider != null) {
                        rb.collider.enabled = value;
                        rb.collider.isTrigger = !value;
                    }
                }
            }

            enable = value;
        }
    }

    [JsonIgnore]
    public bool valid {
        get { return rigidbodys.Length > 0; }
    }

    [JsonIgnore]
    public Rigidbody root {
        get {
            if (valid)
                return rigidbodys[0];
            return null;
        }
    }

    [JsonIgnore]
    public Rigidbody spline {
        get {
            if (valid && names.ContainsKey("Bip01 Spine"))
                return rigidbodys[names["Bip01 Spine"]];
            return null;
        }
    }

    [JsonIgnore]
    public Rigidbody random {
        get {
            int index = UnityEngine.Random.Range(0, rigidbodys.Length - 1);
            return rigidbodys[index];
        }
    }

    private Dictionary<string, int> names = new Dictionary<string, int>();

    private Rigidbody[] rigidbodys;

    public bool Init(Character character) {
        if (character == null) return false;

        // Inactive children are included. Names must be unique, since Dictionary.Add throws on a
        // repeated key.
        rigidbodys = character.GetComponentsInChildren<Rigidbody>(true);

        names.Clear();

        int len = rigidbodys.Length;
        for (int i = 0; i < len; ++i) {
            names.Add(rigidbodys[i].name, i);
            rigidbodys[i].gameObject.layer = SingletonBase<LayerMaskNumber>.Inst.Character;

            if (rigidbodys[i].collider != null) {
                rigidbodys[i].collider.material = Resources.Load<PhysicMaterial>("Entity/PhysicMaterial/Charactermaterial");
            }
        }

        return true;
    }

    public void AddForceAtPosition(Vector3 force, Vector3 position) {
        int len = rigidbodys.Length;
        for (int i = 0; i < len; ++i) {
            rigidbodys[i].AddForceAtPosition(force, position);
        }
    }

    /// <summary>
    /// Each body draws its own random magnitude between the bounds, so the parts separate unevenly.
    /// </summary>
    public void AddForceAtPosition(Vector3 force_direction, float force_min, float force_max, Vector3 position) {
        int len = rigidbodys.Length;
        for (int i = 0; i < len; ++i) {
            rigidbodys[i].AddForceAtPosition(force_direction * UnityEngine.Random.Range(force_min, force_max), position);
        }
    }
}
