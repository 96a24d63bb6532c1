/*
 * Pools StopMotionEffect objects under one child container and fires a batch of them for a
 * character. Fire takes one effect per renderable part from CreateStopMotionEffect, which reuses a
 * queued effect or builds a new one. Each effect comes back through Collection, which deactivates
 * and enqueues it. Scene changes trim the queue, and PreLoading fills it ahead of time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StopMotionEffectMng : SingletonBase<StopMotionEffectMng> {


	//-- Property
	///////////////////////////////////////////////////
	// 전용 씬 오브젝트
	private GameObject stopMotionEffects;

	// 머티리얼 생성 최소화
	public Material[] materials;

	// 풀링
	Queue<StopMotionEffect> queue_collected = new Queue<StopMotionEffect>();

	/// <summary>
	/// PreLoading leaves at least preload_count in the queue; OnSceneChange destroys queued effects
	/// beyond save_count.
	/// </summary>
	int preload_count = 50;
	int save_count = 100;

	//-- Unity
	///////////////////////////////////////////////////
	new void Awake() {
		stopMotionEffects = new GameObject("StopMotionEffect");
		stopMotionEffects.transform.parent = transform;
		stopMotionEffects.layer = LayerMaskNumber.Inst.Character;

		// Fire indexes this array directly, so material_index must be 0 or 1.
		materials = new Material[2];
		materials[0] = ResourceManager.Inst.Load<Material>("Entity/Common/Materials/StopMotion.mat", false);
		materials[1] = ResourceManager.Inst.Load<Material>("Entity/Common/Materials/StopMotion2.mat", false);

		ResourceManager.Inst.sceneChange += this.OnSceneChange;
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		if(ResourceManager.Get != null){
			ResourceManager.Get.sceneChange -= this.OnSceneChange;
		}
	}


	void OnSceneChange()
	{
		// Trims from the front: with 130 queued, the 30 oldest are dequeued and 100 stay. Entries
		// already destroyed test false and are skipped.
		while(queue_collected.Count > save_count){
			StopMotionEffect effect = queue_collected.Dequeue();
			if(effect){
				Destroy(effect.gameObject);
			}
		}
	}
	//-- Public
	///////////////////////////////////////////////////
	public void Fire(Character character, int material_index, float time) {
		if(character == null || character.parts == null) {
			return;
		}

		//# MATERIAL 은 매번 생성하지 말고 캐싱하여 사용
		Material material = materials[material_index];
		// Part types 0 to 15 are tried, and parts without a skinned renderer get no effect.
		for(int i = 0; i < 16; ++i) {
			CharacterPart part = character.parts[ (CharacterParts.PART_TYPE)i ];
			if(part == null || part.skinned_mesh_renderer == null) {
				continue;
			}

			StopMotionEffect stop_motion_effect = CreateStopMotionEffect();
			// Pooled effects are inactive, and Set needs an active object to start its fade.
			stop_motion_effect.gameObject.SetActive(true);
			stop_motion_effect.Set(part.skinned_mesh_renderer, material, time);
		}
	}

	public StopMotionEffect CreateStopMotionEffect(){
		if(queue_collected.Count != 0){
			return queue_collected.Dequeue();
		} else {
			GameObject obj = new GameObject("StopMotionEffect");
			obj.transform.parent = stopMotionEffects.transform;
			obj.layer = stopMotionEffects.layer;
			return obj.AddComponent<StopMotionEffect>();
		}
	}

	public void Collection(StopMotionEffect stopMotionEffect){
		if(stopMotionEffect == null){
			return;
		}
		//# 풀로 회수
		stopMotionEffect.gameObject.SetActive(false);
		queue_collected.Enqueue(stopMotionEffect);
	}

	public void PreLoading(){
		// Every effect is taken before any is returned; otherwise each Create would dequeue the
		// one just returned. With 20 already queued, 20 are reused and 30 built, leaving 50 in the
		// queue.
		StopMotionEffect[] preload_bundle = new StopMotionEffect[preload_count];
		for(int i=0; i<preload_count; ++i){
			preload_bundle[i] = CreateStopMotionEffect();		//#CreateStopMotionEffect
		}

		for(int i=0; i<preload_count; ++i){
			Collection(preload_bundle[i]);						//#Collection
		}
	}



}
