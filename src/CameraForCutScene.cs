/*
 * Runs a scripted cut-scene camera. When the object is enabled with valid settings, it reparents
 * the main camera under a dummy camera rig and either plays a camera animation or waits keep_time
 * seconds. It also swaps animator controllers on chosen characters and freezes every found AI
 * controller. Enabling also sets the cut-scene flags on the character and player managers, turns
 * on depth of field, and hides the HUD and camera controller. End either calls On_End or
 * deactivates the object, and OnDisable then puts back the shared state: camera parent,
 * controller, field of view, HUD, animators and AI controllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class CameraForCutScene : MonoBehaviour
{
	/// <summary>
	/// Pairs a character with its AI controller, so the AI object can be switched off for the
	/// cut-scene and on again afterwards; either field may be null.
	/// </summary>
	private class CHARACTER_AI_CONTROLLER
	{
		public Character character;

		public AIController ai_controller;
	}

	/// <summary>
	/// Timing in seconds from cut-scene start; the distortion runs for end_time minus start_time,
	/// floored at zero, so the defaults give 1.5 seconds.
	/// </summary>
	[Serializable]
	public class BOSS_EFFECT_INFO
	{
		public bool enabled;

		public float start_time;

		public float end_time = 1.5f;
	}

	/// <summary>
	/// Per-character override: Start swaps in the cut-scene controllers and fires state_name, and
	/// End puts back the saved controllers, parent and active state. Each call looks the character
	/// up again by is_player, player_index and sequence_id, so both must resolve to the same
	/// character for the restore to land on it.
	/// </summary>
	[Serializable]
	public class CHARACTER_ANIMATION_INFO
	{
		public bool is_player;

		public int player_index;

		public int sequence_id;

		public RuntimeAnimatorController animator_controller;

		public RuntimeAnimatorController animator_cloak_controller;

		public string state_name;

		/// <summary>
		/// Saved by Start and handed back by End; stays null if the character had no animator at
		/// Start.
		/// </summary>
		private RuntimeAnimatorController original_animator_controller;

		private RuntimeAnimatorController original_animator_cloak_controller;

		/// <summary>
		/// Parent and active state captured before the character is moved under the cut-scene
		/// object and forced active.
		/// </summary>
		private Transform prev_parent;

		private bool prev_activeSelf;

		public void Start()
		{
			Character characterByIndex = SingletonBase<CharacterMng>.Inst.GetCharacterByIndex(is_player, player_index, -1, sequence_id);
			if (!(characterByIndex == null))
			{
				prev_activeSelf = characterByIndex.gameObject.activeSelf;
				prev_parent = characterByIndex.transform.parent;
				// An inactive character is switched on so its animator can take the trigger; End
				// switches it back off.
				if (!prev_activeSelf)
				{
					characterByIndex.gameObject.SetActive(true);
				}
				// The character now moves with the cut-scene root, which CutSceneStart has already
				// placed on the target before calling this.
				characterByIndex.transform.parent = SingletonBase<CameraMng>.Inst.cutscene.transform;
				if (characterByIndex.animator != null)
				{
					original_animator_controller = characterByIndex.animator.runtimeAnimatorController;
				}
				if (characterByIndex.animator_cloak != null)
				{
					original_animator_cloak_controller = characterByIndex.animator_cloak.runtimeAnimatorController;
				}
				SingletonBase<CharacterMng>.Inst.AnimatorSetting(characterByIndex.animator, animator_controller, true);
				SingletonBase<CharacterMng>.Inst.AnimatorSetting(characterByIndex.animator_cloak, animator_cloak_controller, false);
				// The trigger and state reset run only if the animator is valid after the swap;
				// the cloak gets the same trigger but no reset.
				if (characterByIndex.IsAnimatorValid())
				{
					characterByIndex.animator.SetTrigger(state_name);
					characterByIndex.InitState(true, false);
					characterByIndex.Idle();
				}
				if (characterByIndex.IsAnimatorCloakValid())
				{
					characterByIndex.animator_cloak.SetTrigger(state_name);
				}
				if (characterByIndex.player != null)
				{
					characterByIndex.player.FxPackSignActive(false);
				}
			}
		}

		public void End()
		{
			// Tests Get for null first, so End does nothing when the character manager is missing.
			if (!(SingletonBase<CharacterMng>.Get == null))
			{
				Character characterByIndex = SingletonBase<CharacterMng>.Get.GetCharacterByIndex(is_player, player_index, -1, sequence_id);
				if (!(characterByIndex == null))
				{
					if (characterByIndex.gameObject.activeSelf != prev_activeSelf)
					{
						characterByIndex.gameObject.SetActive(prev_activeSelf);
					}
					if (characterByIndex.transform.parent != prev_parent)
					{
						characterByIndex.transform.parent = prev_parent;
					}
					// Warps in place, at the position and facing the character has after being
					// reparented back.
					characterByIndex.Warp(characterByIndex.transform.position, characterByIndex.transform.forward, true, true, false);
					SingletonBase<CharacterMng>.Get.AnimatorSetting(characterByIndex.animator, original_animator_controller, true);
					SingletonBase<CharacterMng>.Get.AnimatorSetting(characterByIndex.animator_cloak, original_animator_cloak_controller, true);
					if (characterByIndex.player != null)
					{
						characterByIndex.player.FxPackSignActive(true);
					}
				}
			}
		}
	}

	public enum Target_Type
	{
		NONE,
		Plyaer,
		Boss
	}

	/// <summary>
	/// Cut-scene settings; the clip and target are kept out of JSON, and target is filled from
	/// target_type by SetTarget.
	/// </summary>
	[Serializable]
	public class INFO
	{
		[JsonIgnore]
		public AnimationClip camera_animation_clip;

		public Target_Type target_type;

		[JsonIgnore]
		public GameObject target;

		public Vector3 localPosition;

		public Vector3 localRotation;

		public BOSS_EFFECT_INFO boss_effect_info;

		/// <summary>
		/// Applied to the main camera on start; the earlier value is saved in OnEnable and faded
		/// back over 0.5 seconds in OnDisable.
		/// </summary>
		public float fieldOfView = 30f;

		/// <summary>
		/// Seconds before End is invoked when there is no camera clip to play.
		/// </summary>
		public float keep_time = 1f;

		/// <summary>
		/// When true, the camera keeps its local offset and is eased by the controller's spring in
		/// FixedUpdate, and the boss cut-scene UI opens; when false, the camera snaps to the dummy
		/// camera's origin.
		/// </summary>
		public bool boss_ui = true;

		public List<CHARACTER_ANIMATION_INFO> character_animation_infos = new List<CHARACTER_ANIMATION_INFO>();

		/// <summary>
		/// A clip alone makes the info valid; without one, keep_time must be positive, so no clip
		/// and keep_time 0 makes OnEnable deactivate the object at once.
		/// </summary>
		public bool IsValid()
		{
			if (camera_animation_clip == null)
			{
				return keep_time > 0f;
			}
			return true;
		}

		/// <summary>
		/// NONE leaves target as it was; a missing boss or player sets it to null.
		/// </summary>
		public void SetTarget()
		{
			switch (target_type)
			{
			case Target_Type.Boss:
			{
				Enemy boss = SingletonBase<EnemyMng>.Inst.GetBoss();
				if ((bool)boss)
				{
					target = boss.gameObject;
					break;
				}
				target = null;
				break;
			}
			case Target_Type.Plyaer:
			{
				Player player = SingletonBase<PlayerControllerMng>.Inst.cur.player;
				if ((bool)player)
				{
					target = player.gameObject;
					break;
				}
				target = null;
				break;
			}
			}
		}
	}

	public delegate void OnEndHandler();

	/// <summary>
	/// Captured in CutSceneStart; while it is null, FixedUpdate does nothing.
	/// </summary>
	private Camera camera_main;

	public GameObject DummyCameraParent;

	public GameObject DummyCamera;

	public GameObject DummyCameraTarget;

	public Animation camera_animation;

	private float fieldOfView_original;

	/// <summary>
	/// When set, End hands over to this callback instead of deactivating the object, so the
	/// callback decides when the cut-scene object goes away.
	/// </summary>
	public OnEndHandler On_End;

	public INFO info = new INFO();

	/// <summary>
	/// Filled on each enable and cleared after the restore, so every run starts from a fresh list.
	/// </summary>
	private List<CHARACTER_AI_CONTROLLER> character_ai_controllers = new List<CHARACTER_AI_CONTROLLER>();

	/// <summary>
	/// Registering here means the camera manager's lazy getter finds this instance instead of
	/// spawning the prefab.
	/// </summary>
	private void Awake()
	{
		SingletonBase<CameraMng>.Inst.cutscene = this;
	}

	private void Start()
	{
		SingletonBase<CameraMng>.Inst.cutscene = this;
	}

	private void OnDestroy()
	{
		if ((bool)SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.cutscene == this)
		{
			SingletonBase<CameraMng>.Get.cutscene = this;
		}
	}

	/// <summary>
	/// In boss_ui mode the main camera, now a child of DummyCamera, is eased by the controller's
	/// spring every physics step. Roll is zeroed and the angles are shifted by GetNearAngle against
	/// zero before the spring's angular velocity is added; position gets the spring's move velocity
	/// the same way.
	/// </summary>
	private void FixedUpdate()
	{
		CameraControl cur_camera_control = SingletonBase<CameraMng>.Inst.controller;
		if (info.boss_ui && !(camera_main == null) && !(cur_camera_control == null))
		{
			float delta_time = Time.fixedDeltaTime;
			Vector3 euler_angles = camera_main.transform.localRotation.eulerAngles;
			euler_angles.z = 0f;
			euler_angles -= MathUtil.GetNearAngle(euler_angles, Vector3.zero);
			euler_angles += cur_camera_control.spring_camera_info.CalcAngleVelocity(euler_angles, delta_time);
			Vector3 local_position = camera_main.transform.localPosition;
			local_position += cur_camera_control.spring_camera_info.ClacMoveVelocity(local_position, delta_time);
			camera_main.transform.localPosition = local_position;
			camera_main.transform.localRotation = Quaternion.Euler(euler_angles);
		}
	}

	/// <summary>
	/// Makes info's clip the Animation component's default clip and removes the previous default
	/// clip first; nothing happens with no clip, no component, or the clip already set.
	/// </summary>
	public void SetAnimation()
	{
		if (info.camera_animation_clip == null || !(camera_animation != null))
		{
			return;
		}
		AnimationClip clip = camera_animation.clip;
		if (!(clip != info.camera_animation_clip))
		{
			return;
		}
		if (clip != null)
		{
			camera_animation.RemoveClip(clip);
		}
		camera_animation.AddClip(info.camera_animation_clip, info.camera_animation_clip.name);
		camera_animation.clip = info.camera_animation_clip;
	}

	/// <summary>
	/// The root is placed on the target and the dummy parent offset is set before the camera is
	/// parented, so the camera follows the finished rig. Pending End and distortion invokes are
	/// cancelled first, so a restart neither ends early nor fires a stale effect.
	/// </summary>
	public void CutSceneStart()
	{
		camera_main = SingletonBase<CameraMng>.Inst.main;
		if (info.target != null)
		{
			base.transform.position = info.target.transform.position;
			base.transform.rotation = info.target.transform.rotation;
			base.transform.localScale = info.target.transform.localScale;
		}
		if ((bool)DummyCameraParent)
		{
			DummyCameraParent.transform.localPosition = info.localPosition;
			DummyCameraParent.transform.localRotation = Quaternion.Euler(info.localRotation);
		}
		if (camera_main != null && DummyCamera != null)
		{
			camera_main.transform.parent = DummyCamera.transform;
			// Scale is reset because the camera now sits under the rig's transform.
			camera_main.transform.localScale = Vector3.one;
			camera_main.fieldOfView = info.fieldOfView;
			if (info.boss_ui)
			{
				CameraControl controller = SingletonBase<CameraMng>.Inst.controller;
				// Zeroed so the spring in FixedUpdate starts from rest instead of carrying earlier
				// motion.
				controller.spring_camera_info.AngleVelocityZero();
				controller.spring_camera_info.MoveVelocityZero();
				controller.spring_camera_info.ZoomVelocityZero();
			}
			else
			{
				camera_main.transform.localPosition = Vector3.zero;
				camera_main.transform.localRotation = Quaternion.identity;
			}
		}
		if (IsInvoking("End"))
		{
			CancelInvoke("End");
		}
		if (IsInvoking("BossDistortionEffect"))
		{
			CancelInvoke("BossDistortionEffect");
		}
		if (camera_animation != null && camera_animation.clip != null)
		{
			// Advances the clip in the physics loop, the same loop that FixedUpdate runs in.
			camera_animation.animatePhysics = true;
			camera_animation.Play();
			// Restarted by name so only one end check runs; it calls End once the clip stops
			// playing.
			StopCoroutine("AnimationEndCheck");
			StartCoroutine("AnimationEndCheck");
		}
		else
		{
			Invoke("End", info.keep_time);
		}
		if (info.boss_effect_info != null && info.boss_effect_info.enabled)
		{
			// Shaders are set up now, and the distortion itself starts start_time seconds later.
			BossDistortionShaders();
			Invoke("BossDistortionEffect", info.boss_effect_info.start_time);
		}
		BossCutSceneAnimation();
		CharacterAnimationStart();
		UIStart();
	}

	/// <summary>
	/// An invalid info shuts the object off before any manager state is touched. is_cut_scene is
	/// set before DepthOfFieldEnable because the camera manager aims focus at the cut-scene target
	/// only while that flag is true. The AI controllers are gathered after CutSceneStart.
	/// </summary>
	public void OnEnable()
	{
		if (!info.IsValid())
		{
			base.gameObject.SetActive(false);
			return;
		}
		fieldOfView_original = SingletonBase<CameraMng>.Inst.main.fieldOfView;
		SingletonBase<CharacterMng>.Inst.all_camera_in = true;
		SingletonBase<PlayerControllerMng>.Inst.is_cut_scene = true;
		SingletonBase<CameraMng>.Inst.DepthOfFieldEnable(true);
		CutSceneStart();
		FindCharacterAiConroller();
		SetAiControllerDisable();
	}

	/// <summary>
	/// Skips the restore for an invalid info, matching OnEnable, which changed nothing in that
	/// case. Each manager is tested before use, so disabling still works when one is gone.
	/// </summary>
	private void OnDisable()
	{
		if (!info.IsValid())
		{
			return;
		}
		if ((bool)SingletonBase<CameraMng>.Inst)
		{
			SingletonBase<CameraMng>.Inst.DepthOfFieldEnable(false);
		}
		if ((bool)SingletonBase<CharacterMng>.Inst)
		{
			SingletonBase<CharacterMng>.Inst.all_camera_in = false;
		}
		if ((bool)SingletonBase<PlayerControllerMng>.Inst)
		{
			SingletonBase<PlayerControllerMng>.Inst.is_cut_scene = false;
		}
		if (camera_main != null)
		{
			camera_main.transform.parent = null;
		}
		if ((bool)SingletonBase<CameraMng>.Inst && SingletonBase<CameraMng>.Inst.controller != null)
		{
			CameraControl controller = SingletonBase<CameraMng>.Inst.controller;
			controller.gameObject.SetActive(true);
			// With a focus target, the controller is reset from that target's distance to the
			// camera; without one, the spring camera is switched off and on again.
			if (DummyCameraTarget != null)
			{
				float dist = Vector3.Distance(DummyCameraTarget.transform.position, camera_main.transform.position);
				controller.ReverseCameraInfo(dist);
			}
			else
			{
				controller.SetSpringCameraEnable(false, true);
				controller.SetSpringCameraEnable(true, false);
			}
			controller.FieldOfViewChange(fieldOfView_original, 0.5f);
		}
		// The HUD comes back on a short delay; UIStart cancels this pending call if a new
		// cut-scene begins first.
		Invoke("UIEnd", 0.01f);
		CharacterAnimationEnd();
		SetAiControllerRestore();
	}

	/// <summary>
	/// Hides the HUD and the camera controller, closes the stage start UI, and in boss_ui mode
	/// opens the boss UI labelled with the target's name.
	/// </summary>
	private void UIStart()
	{
		if (IsInvoking("UIEnd"))
		{
			CancelInvoke("UIEnd");
		}
		if (SingletonBase<PlayerControllerMng>.Inst.info != null && (bool)SingletonBase<PlayerControllerMng>.Inst.info.game_hud)
		{
			SingletonBase<PlayerControllerMng>.Inst.info.game_hud.SetActive(false);
		}
		if (SingletonBase<CameraMng>.Inst.controller != null)
		{
			SingletonBase<CameraMng>.Inst.controller.gameObject.SetActive(false);
		}
		SingletonBase<UIMng>.Inst.CloseUI<UIStageStart>(UIMng.UIID.STAGE_START);
		if (info.boss_ui)
		{
			UIBossCutScene uIBossCutScene = SingletonBase<UIMng>.Inst.OpenUI<UIBossCutScene>(UIMng.UIID.BOSS_CUT_SCENE, true, true);
			if ((bool)uIBossCutScene)
			{
				uIBossCutScene.gameObject.SetActive(true);
				if (info.target != null)
				{
					uIBossCutScene.Set(info.target.name);
				}
			}
		}
	}

	private void UIEnd()
	{
		if (SingletonBase<PlayerControllerMng>.Inst.info != null && (bool)SingletonBase<PlayerControllerMng>.Inst.info.game_hud)
		{
			SingletonBase<PlayerControllerMng>.Inst.info.game_hud.SetActive(true);
		}
		if ((bool)SingletonBase<UIMng>.Inst)
		{
			SingletonBase<UIMng>.Inst.CloseUI<UIBossCutScene>(UIMng.UIID.BOSS_CUT_SCENE);
		}
	}

	/// <summary>
	/// Rebuilds the list from the enemy, boss and player registries without removing duplicates, so
	/// a character found in two lists is added twice.
	/// </summary>
	public void FindCharacterAiConroller()
	{
		character_ai_controllers.Clear();
		FindEnemyAiController(SingletonBase<EnemyMng>.Inst.GetEnemys());
		FindEnemyAiController(SingletonBase<EnemyMng>.Inst.GetBosses());
		FindPlayerAiController(SingletonBase<PlayerRegister>.Inst.GetPlayers());
	}

	private void FindEnemyAiController(List<Enemy> enemys)
	{
		for (int i = 0; i < enemys.Count; i++)
		{
			Enemy enemy = enemys[i];
			if (!(enemy == null))
			{
				FindEnemyAiController(enemy);
			}
		}
	}

	/// <summary>
	/// Enemies are added even when their character or AI controller is null, whereas players need a
	/// character.
	/// </summary>
	private void FindEnemyAiController(Enemy enemy)
	{
		if (!(enemy == null))
		{
			CHARACTER_AI_CONTROLLER cHARACTER_AI_CONTROLLER = new CHARACTER_AI_CONTROLLER();
			cHARACTER_AI_CONTROLLER.character = enemy.character;
			cHARACTER_AI_CONTROLLER.ai_controller = enemy.ai_controller;
			character_ai_controllers.Add(cHARACTER_AI_CONTROLLER);
		}
	}

	private void FindPlayerAiController(uint player_id, int team_id)
	{
		for (int i = 0; i < 4; i++)
		{
			Player player = SingletonBase<PlayerRegister>.Inst.GetPlayer(player_id, team_id, i);
			if (!(player == null))
			{
				FindPlayerAiController(player);
			}
		}
	}

	private void FindPlayerAiController(List<Player> players)
	{
		for (int i = 0; i < players.Count; i++)
		{
			Player player = players[i];
			if (!(player == null))
			{
				FindPlayerAiController(player);
			}
		}
	}

	private void FindPlayerAiController(Player player)
	{
		if (!(player == null) && !(player.character == null))
		{
			CHARACTER_AI_CONTROLLER cHARACTER_AI_CONTROLLER = new CHARACTER_AI_CONTROLLER();
			cHARACTER_AI_CONTROLLER.character = player.character;
			cHARACTER_AI_CONTROLLER.ai_controller = player.ai_controller;
			character_ai_controllers.Add(cHARACTER_AI_CONTROLLER);
		}
	}

	/// <summary>
	/// Null entries and null fields are skipped, so a character without AI is still stopped.
	/// </summary>
	public void SetAiControllerDisable()
	{
		for (int i = 0; i < character_ai_controllers.Count; i++)
		{
			CHARACTER_AI_CONTROLLER cHARACTER_AI_CONTROLLER = character_ai_controllers[i];
			if (cHARACTER_AI_CONTROLLER != null)
			{
				if (cHARACTER_AI_CONTROLLER.ai_controller != null)
				{
					cHARACTER_AI_CONTROLLER.ai_controller.gameObject.SetActive(false);
				}
				if (cHARACTER_AI_CONTROLLER.character != null)
				{
					cHARACTER_AI_CONTROLLER.character.MoveStop(true);
				}
			}
		}
	}

	/// <summary>
	/// Only the AI objects are reactivated, and character movement is not resumed here. The list is
	/// cleared afterwards, so a second restore does nothing.
	/// </summary>
	public void SetAiControllerRestore()
	{
		for (int i = 0; i < character_ai_controllers.Count; i++)
		{
			CHARACTER_AI_CONTROLLER cHARACTER_AI_CONTROLLER = character_ai_controllers[i];
			if (cHARACTER_AI_CONTROLLER != null && cHARACTER_AI_CONTROLLER.ai_controller != null)
			{
				cHARACTER_AI_CONTROLLER.ai_controller.gameObject.SetActive(true);
			}
		}
		character_ai_controllers.Clear();
	}

	private void SetActiveAllEnemy(bool active)
	{
		List<Enemy> enemys = SingletonBase<EnemyMng>.Inst.GetEnemys();
		for (int i = 0; i < enemys.Count; i++)
		{
			Enemy enemy = enemys[i];
			if (!(enemy == null))
			{
				SetActiceCharacter(enemy.character, active);
			}
		}
	}

	private void SetActiceCharacter(Character character, bool active)
	{
		if (!(character == null) && !character.IsDie())
		{
			character.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Only bosses that are active in the hierarchy play their cut-scene reaction.
	/// </summary>
	private void BossCutSceneAnimation()
	{
		List<Enemy> bosses = SingletonBase<EnemyMng>.Inst.GetBosses();
		for (int i = 0; i < bosses.Count; i++)
		{
			Enemy enemy = bosses[i];
			if (!(enemy == null) && !(enemy.character == null) && enemy.gameObject.activeInHierarchy)
			{
				enemy.character.BossCutScene();
			}
		}
	}

	/// <summary>
	/// For example, start 0.5 and end 1.5 give 1.0 seconds, while an end before the start gives 0.
	/// </summary>
	private void BossDistortionEffect()
	{
		float value = info.boss_effect_info.end_time - info.boss_effect_info.start_time;
		value = Mathf.Max(0f, value);
		BossDistortionEffect(value);
	}

	private void BossDistortionEffect(float time)
	{
		List<Enemy> bosses = SingletonBase<EnemyMng>.Inst.GetBosses();
		for (int i = 0; i < bosses.Count; i++)
		{
			Enemy enemy = bosses[i];
			if ((bool)enemy && (bool)enemy.character)
			{
				enemy.character.DistortionEffect(time, 1f, 0f);
			}
		}
	}

	private void BossDistortionShaders()
	{
		List<Enemy> bosses = SingletonBase<EnemyMng>.Inst.GetBosses();
		for (int i = 0; i < bosses.Count; i++)
		{
			Enemy enemy = bosses[i];
			if ((bool)enemy && (bool)enemy.character)
			{
				enemy.character.SetDistortionShaders();
			}
		}
	}

	private void CharacterAnimationStart()
	{
		int count = info.character_animation_infos.Count;
		for (int i = 0; i < count; i++)
		{
			info.character_animation_infos[i].Start();
		}
	}

	private void CharacterAnimationEnd()
	{
		int count = info.character_animation_infos.Count;
		for (int i = 0; i < count; i++)
		{
			info.character_animation_infos[i].End();
		}
	}

	/// <summary>
	/// Polls once per frame until the camera clip stops, then ends the cut-scene.
	/// </summary>
	private IEnumerator AnimationEndCheck()
	{
		if (camera_animation == null)
		{
			yield break;
		}
		while (camera_animation.isPlaying)
		{
			yield return null;
		}
		End();
	}

	/// <summary>
	/// With a callback, character animations are restored before handing over. Without one,
	/// deactivation triggers OnDisable, which restores everything.
	/// </summary>
	public void End()
	{
		if (On_End != null)
		{
			CharacterAnimationEnd();
			On_End();
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}
}
