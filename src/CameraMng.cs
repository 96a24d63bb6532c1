/*
 * Holds the scene's main camera and the components around it, creating some lazily. Shake and
 * frustum are added to this object, radial blur and depth of field to the camera, and the
 * cut-scene rig comes from a prefab. A level load drops every cached reference and finds the main
 * camera again. Depth of field fades in or out through a coroutine that moves the aperture. During
 * a cut-scene it focuses on the boss or player head, and otherwise on the controller's focus
 * point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public class CameraMng : SingletonBase<CameraMng>
{
	[JsonIgnore]
	private Camera camera_main;

	[JsonIgnore]
	private CameraControl camera_controller;

	[JsonIgnore]
	private CameraVariable camera_variable;

	[JsonIgnore]
	private CameraShake camera_shake;

	[JsonIgnore]
	private CameraForCutScene camera_cutscene;

	[JsonIgnore]
	private ObstacleAlphaForCamera camera_obstacle_alpha;

	[JsonIgnore]
	private Frustum camera_frustum;

	[JsonIgnore]
	private RadialBlur effect_radial_blur;

	[JsonIgnore]
	private DeathEffect effect_death_effect;

	private DepthOfFieldScatter effect_depth_of_field;

	private bool enable_dof;

	private bool is_run_dof_coroutine;

	public Camera main => camera_main;

	public CameraControl controller
	{
		get
		{
			return camera_controller;
		}
		set
		{
			camera_controller = value;
		}
	}

	public CameraVariable variable
	{
		get
		{
			return camera_variable;
		}
		set
		{
			camera_variable = value;
		}
	}

	public CameraShake shake
	{
		get
		{
			if (camera_shake == null)
			{
				camera_shake = base.gameObject.AddComponent<CameraShake>();
			}
			return camera_shake;
		}
		set
		{
			camera_shake = value;
		}
	}

	/// <summary>
	/// Reading this spawns the cut-scene prefab when none is registered;
	/// cutscene_is_active_and_enable reads the field directly and never creates one.
	/// </summary>
	public CameraForCutScene cutscene
	{
		get
		{
			if (camera_cutscene == null)
			{
				camera_cutscene = Util.InstantiateComponent<CameraForCutScene>("Stage/Cut_Scene_Camera.prefab");
			}
			return camera_cutscene;
		}
		set
		{
			camera_cutscene = value;
		}
	}

	public bool cutscene_is_active_and_enable
	{
		get
		{
			if (camera_cutscene != null)
			{
				return camera_cutscene.isActiveAndEnabled;
			}
			return false;
		}
	}

	public ObstacleAlphaForCamera obstacle_alpha
	{
		get
		{
			return camera_obstacle_alpha;
		}
		set
		{
			camera_obstacle_alpha = value;
		}
	}

	public Frustum frustum
	{
		get
		{
			if (camera_frustum == null)
			{
				camera_frustum = Util.GetOrAddComponent<Frustum>(base.gameObject);
			}
			return camera_frustum;
		}
		set
		{
			camera_frustum = value;
		}
	}

	public RadialBlur radial_blur
	{
		get
		{
			if (effect_radial_blur == null && (bool)main)
			{
				effect_radial_blur = main.gameObject.AddComponent<RadialBlur>();
			}
			return effect_radial_blur;
		}
		set
		{
			effect_radial_blur = value;
		}
	}

	public DeathEffect death_effect
	{
		get
		{
			return effect_death_effect;
		}
		set
		{
			effect_death_effect = value;
		}
	}

	/// <summary>
	/// Created on the main camera on first read, disabled and with aperture 0, so the first fade
	/// starts from fully off.
	/// </summary>
	public DepthOfFieldScatter depth_of_field
	{
		get
		{
			if (effect_depth_of_field == null && (bool)main && (bool)SingletonBase<ResourceManager>.Inst)
			{
				effect_depth_of_field = main.gameObject.AddComponent<DepthOfFieldScatter>();
				effect_depth_of_field.dofHdrShader = SingletonBase<ResourceManager>.Inst.LoadShader("Hidden/Dof/DepthOfFieldScatter");
				effect_depth_of_field.aperture = 0f;
				effect_depth_of_field.enabled = false;
			}
			return effect_depth_of_field;
		}
		set
		{
			effect_depth_of_field = value;
		}
	}

	private void Awake()
	{
		ReSetMainCamera();
	}

	/// <summary>
	/// Cached components belong to the previous scene, so they are cleared and rebuilt lazily on
	/// next access.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		camera_controller = null;
		camera_variable = null;
		camera_shake = null;
		camera_obstacle_alpha = null;
		camera_frustum = null;
		camera_cutscene = null;
		effect_radial_blur = null;
		effect_death_effect = null;
		effect_depth_of_field = null;
		ReSetMainCamera();
	}

	/// <summary>
	/// Falls back to the first camera on the Default layer when no camera is tagged main; occlusion
	/// culling is turned off on the chosen camera.
	/// </summary>
	private void ReSetMainCamera()
	{
		camera_main = Camera.main;
		if (camera_main == null && Camera.allCamerasCount > 0)
		{
			Camera[] allCameras = Camera.allCameras;
			for (int i = 0; i < allCameras.Length; i++)
			{
				Camera camera = allCameras[i];
				if (camera != null && camera.gameObject.layer == SingletonBase<LayerMaskNumber>.Inst.Default)
				{
					camera_main = camera;
					break;
				}
			}
		}
		if (camera_main != null)
		{
			camera_main.useOcclusionCulling = false;
		}
		if (Camera.allCamerasCount <= 0)
		{
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("Camera List Print\n");
		Camera[] allCameras2 = Camera.allCameras;
		foreach (Camera camera2 in allCameras2)
		{
			if ((bool)camera2)
			{
				string sceneGameObjectPath = Util.GetSceneGameObjectPath(camera2.gameObject);
				stringBuilder.AppendFormat("{0}\n", sceneGameObjectPath);
			}
			else
			{
				stringBuilder.Append("Camera is null\n");
			}
		}
	}

	public void PreLoading()
	{
	}

	public void WorldEnable(bool enable)
	{
		WorldEnable(camera_main, enable);
	}

	/// <summary>
	/// Enabling draws the skybox and adds the background layer to the culling mask; disabling
	/// clears to transparent black and removes that layer.
	/// </summary>
	public void WorldEnable(Camera target_camera, bool enable)
	{
		if (!(target_camera == null))
		{
			if (enable)
			{
				target_camera.clearFlags = CameraClearFlags.Skybox;
				target_camera.cullingMask |= SingletonBase<LayerMaskNumber>.Inst.physics_Background;
			}
			else
			{
				target_camera.clearFlags = CameraClearFlags.SolidColor;
				target_camera.backgroundColor = Color.clear;
				target_camera.cullingMask &= ~SingletonBase<LayerMaskNumber>.Inst.physics_Background;
			}
		}
	}

	/// <summary>
	/// During a cut-scene, focus defaults to the rig's DummyCameraTarget and moves to the boss or
	/// player head slot when that character exists. Outside a cut-scene it goes to the controller's
	/// m_transform_AtPos, and with no controller nothing happens.
	/// </summary>
	public void DepthOfFieldEnable(bool enable)
	{
		if ((bool)SingletonBase<EnemyMng>.Inst && (bool)SingletonBase<PlayerControllerMng>.Inst && SingletonBase<PlayerControllerMng>.Inst.is_cut_scene)
		{
			if ((bool)cutscene)
			{
				Transform target = cutscene.DummyCameraTarget.transform;
				switch (cutscene.info.target_type)
				{
				case CameraForCutScene.Target_Type.Boss:
				{
					Enemy boss = SingletonBase<EnemyMng>.Inst.GetBoss();
					if ((bool)boss && (bool)boss.character)
					{
						target = boss.character.slots[Slots.Type.Head];
					}
					break;
				}
				case CameraForCutScene.Target_Type.Plyaer:
				{
					Player player = SingletonBase<PlayerControllerMng>.Inst.cur.player;
					if ((bool)player && (bool)player.character)
					{
						target = player.character.slots[Slots.Type.Head];
					}
					break;
				}
				}
				DepthOfFieldEnable(enable, target);
			}
		}
		else if ((bool)controller)
		{
			DepthOfFieldEnable(enable, controller.m_transform_AtPos);
		}
	}

	/// <summary>
	/// A repeat call toward the state already being faded to is ignored; a call with the other
	/// value stops the running fade and starts a new one from the current aperture.
	/// </summary>
	public void DepthOfFieldEnable(bool enable, Transform target)
	{
		if (!(controller == null) && !(depth_of_field == null) && (!is_run_dof_coroutine || enable_dof != enable))
		{
			enable_dof = enable;
			depth_of_field.focalTransform = target;
			StopCoroutine("DepthOfFieldCoroutine");
			StartCoroutine("DepthOfFieldCoroutine", enable);
		}
	}

	private IEnumerator DepthOfFieldCoroutine(bool enable)
	{
		if (depth_of_field == null)
		{
			yield break;
		}
		is_run_dof_coroutine = true;
		float aparture_max = 12f;
		float aparture_start = depth_of_field.aperture;
		float aparture_end = ((!enable) ? 0f : aparture_max);
		float time_duration_max = 0.5f;
		// Duration scales with the distance left: 12 down to 0 takes 0.5 seconds, 6 down to 0
		// takes 0.25, and a zero duration skips the loop.
		float time_duration = Mathf.Abs(aparture_start - aparture_end) / aparture_max * time_duration_max;
		float time_start = Time.time;
		float time_end = time_start + time_duration;
		depth_of_field.enabled = true;
		while (Time.time < time_end)
		{
			float time_elapsed = Time.time - time_start;
			depth_of_field.aperture = Mathf.Lerp(aparture_start, aparture_end, time_elapsed / time_duration);
			yield return null;
		}
		// Lands on the exact target, and after a fade-out leaves the component disabled.
		if ((bool)depth_of_field)
		{
			depth_of_field.aperture = aparture_end;
			depth_of_field.enabled = enable;
		}
		is_run_dof_coroutine = false;
	}
}
