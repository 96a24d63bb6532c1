/*
 * A pooled ghost that freezes one skinned mesh's current pose and fades it out. Set bakes the
 * source into a dynamic mesh and gives every submesh the supplied material, with the source's
 * textures and cutoff copied in. It then places the object at the source and starts EndProcess,
 * which fades alpha and returns the object through Collection. Clear empties the mesh and
 * materials; it runs on scene change, on destroy and before each return to the pool.
 */
using UnityEngine;
using System.Collections;

public class StopMotionEffect : MonoBehaviour {

	//-- Property
	///////////////////////////////////////////////////
	Mesh mesh;
	MeshFilter mesh_filter;
	MeshRenderer mesh_renderer;

	//-- Unity
	///////////////////////////////////////////////////
	void Awake() {
		// One mesh per instance, rebaked on every Set; MarkDynamic flags it for frequent updates.
		mesh = new Mesh();
		mesh.MarkDynamic();
		mesh.name = "StopMotionMesh";
		mesh_filter = gameObject.AddComponent<MeshFilter>();
		mesh_filter.mesh = mesh;
		mesh_renderer = gameObject.AddComponent<MeshRenderer>();
		mesh_renderer.receiveShadows = false;
		mesh_renderer.castShadows = false;
		
		ResourceManager.Inst.sceneChange += this.Clear;
	}

	void OnDestroy() {
		if(ResourceManager.Get != null){
			ResourceManager.Get.sceneChange -= this.Clear;
		}
		Clear();
		Destroy(mesh);
	}

	//-- Public
	///////////////////////////////////////////////////
	public void Clear() {
		if(mesh) mesh.Clear();
		// Clear detaches the mesh from the filter, which is why Set reassigns mesh_filter.mesh
		// after baking.
		mesh_filter.mesh = null;
		
		Util.DestroyMaterial(mesh_renderer);
	}

	public void Set(SkinnedMeshRenderer skinned_mesh_renderer, Material material, float time) {
		//! Parameter 예외 처리
		if(skinned_mesh_renderer == null) {
			return;
		}

		//! 머티리얼 > 0, materialIndex 예외 처리
		int material_count = skinned_mesh_renderer.materials.Length;
		// With no source materials or no ghost material, the object goes back at once instead of
		// staying active and empty.
		if(material_count == 0 || material == null) {
			Collection();
			return;
		}

		//! Mesh 덤프
		skinned_mesh_renderer.BakeMesh(mesh);
		mesh_filter.mesh = mesh;
		
		//! 덤프 머티리얼 설정
		Material[] materials = new Material[material_count];
		for(int i = 0; i < material_count; ++i) {
			materials[i] = material;
		}
		mesh_renderer.materials = materials;
		
		//! 머티리얼 설정
		for(int i=0; i<material_count; ++i) {
			if(skinned_mesh_renderer.materials[ i ].HasProperty(SingletonBase<HashIDMng>.Inst._MainTex)) {
				Texture main_texture = skinned_mesh_renderer.materials[ i ].GetTexture( SingletonBase<HashIDMng>.Inst._MainTex );
				mesh_renderer.materials[ i ].SetTexture( SingletonBase<HashIDMng>.Inst._MainTex, main_texture );
			}

			if(skinned_mesh_renderer.materials[ i ].HasProperty(SingletonBase<HashIDMng>.Inst._BumpMap)) {
				Texture main_texture = skinned_mesh_renderer.materials[ i ].GetTexture( SingletonBase<HashIDMng>.Inst._BumpMap );
				mesh_renderer.materials[ i ].SetTexture( SingletonBase<HashIDMng>.Inst._BumpMap, main_texture );
			}

			if(skinned_mesh_renderer.materials[ i ].HasProperty(SingletonBase<HashIDMng>.Inst._MaskMap)) {
				Texture main_texture = skinned_mesh_renderer.materials[ i ].GetTexture( SingletonBase<HashIDMng>.Inst._MaskMap );
				mesh_renderer.materials[ i ].SetTexture( SingletonBase<HashIDMng>.Inst._MaskMap, main_texture );
			}
			
			if(skinned_mesh_renderer.materials[ i ].HasProperty(SingletonBase<HashIDMng>.Inst._Cutoff)) {
				float cutOff = skinned_mesh_renderer.materials[ i ].GetFloat( SingletonBase<HashIDMng>.Inst._Cutoff );
				mesh_renderer.materials[ i ].SetFloat( SingletonBase<HashIDMng>.Inst._Cutoff, cutOff );
			}
		}
		
		transform.position	= skinned_mesh_renderer.transform.position;
		transform.rotation	= skinned_mesh_renderer.transform.rotation;
		transform.localScale = Vector3.one;
		
		// The coroutine can only start on an active GameObject, which is why Fire activates pooled
		// objects before calling Set.
		StartCoroutine("EndProcess", time);
	}

	IEnumerator EndProcess(float time) {
		// Alpha falls linearly from each material's start value to 0: with time 0.5 and start
		// alpha 0.8, 0.25 s in gives (1 - 0.5) * 0.8 = 0.4. With time 0 the loop never runs, so
		// there is no division and the object is collected at once.
		float time_start = Time.fixedTime;
		float time_end = time_start + time;
		float[] alpha_start = new float[mesh_renderer.materials.Length];
		for(int i=0; i<mesh_renderer.materials.Length; ++i) {
			Material material = mesh_renderer.materials[i];
			if(material != null) {
				alpha_start[i] = material.GetColor(SingletonBase<HashIDMng>.Inst._Color).a;
			}
		}
		
		while(time_end > Time.fixedTime) {
			for(int i=0; i<mesh_renderer.materials.Length; ++i) {
				Material material = mesh_renderer.materials[i];
				if(material != null) {
					Color color = material.GetColor(SingletonBase<HashIDMng>.Inst._Color);
					color.a = (1.0f - (Time.fixedTime - time_start) / time) * alpha_start[i];
					material.SetColor(SingletonBase<HashIDMng>.Inst._Color, color);
				}
			}
			
			yield return null;
		}

		Collection();
	}

	// 풀로 회수
	void Collection() {
		Clear();
		// Without a manager to take the object back, it is destroyed instead.
		if(StopMotionEffectMng.Get) {
			StopMotionEffectMng.Get.Collection(this);
		} else {
			Destroy(gameObject);
		}
	}
}
