/*
 * Each frame this casts a chain of rays from Target toward the main camera on the obstacle layer
 * and fades every object it hits. Hit objects get the replacement shader on their non-Fx materials
 * and fade down while they stay in CurrObstacles. Objects no longer hit move to PrevObstacles and
 * fade back up. Once their average fade factor reaches 1, their cached original shaders go back on
 * and their ObstacleInfo returns to the pool. The component registers itself as CameraMng's
 * obstacle_alpha and clears that link on destroy only if it still points here.
 */
using UnityEngine;
using System.Collections.Generic;

using Newtonsoft.Json;

public class ObstacleAlphaForCamera : MonoBehaviour
{
	[JsonIgnore]
	public GameObject Target = null;
	private Vector3 direction = Vector3.zero;

	public Dictionary<GameObject, ObstacleInfo> PrevObstacles = new Dictionary<GameObject, ObstacleInfo>();
	public Dictionary<GameObject, ObstacleInfo> CurrObstacles = new Dictionary<GameObject, ObstacleInfo>();
	public List<GameObject> RemoveObstacles = new List<GameObject>();
	
	private void Awake()
	{
		SingletonBase<CameraMng>.Inst.obstacle_alpha = this;
	}
	// Use this for initialization
	void Start ()
	{
		SingletonBase<CameraMng>.Inst.obstacle_alpha = this;
	}
	
	void OnDestroy()
	{
		if( SingletonBase<CameraMng>.Get && SingletonBase<CameraMng>.Get.obstacle_alpha == this)
		{
			SingletonBase<CameraMng>.Get.obstacle_alpha = null;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Clearing is_in first lets the raycast loop re-mark only the objects still between target
		// and camera this frame.
		if( Target == null || SingletonBase<CameraMng>.Inst.main == null)
			return;
		
		foreach( var _ in CurrObstacles)
		{
			ObstacleInfo obstacle = _.Value;
			if( obstacle != null)
				obstacle.is_in = false;
		}
		
		Vector3 start = Target.transform.position;
		Vector3 end = SingletonBase<CameraMng>.Inst.main.transform.position;
		direction = end - start;
		
		RaycastHit hit;
		while( direction.sqrMagnitude > 0f)
		{
			// Each pass casts from just past the previous hit toward the camera, so every obstacle
			// along the line is collected and not only the first.
			if( Physics.Raycast(start, direction.normalized, out hit, direction.magnitude * 2, SingletonBase<LayerMaskNumber>.Inst.physics_Obstacle))
			{
				// A hit exactly at the ray origin would never move start forward, so the loop
				// stops there.
				if( hit.point == start)
					break;
				
				GameObject hitObj = hit.transform.gameObject;
				
				ObstacleInfo obstacleExist = null;
				// An object that is fading back in and gets hit again has its original shaders put
				// back before it is reused. Copy then shares its arrays, so the fade continues
				// from the current factor rather than restarting at 1.
				if( PrevObstacles.ContainsKey(hitObj))
				{
					obstacleExist = PrevObstacles[hit.transform.gameObject];
					
					SetShader(obstacleExist, obstacleExist.shaderInstances);
					PrevObstacles.Remove(obstacleExist.gameObject);
				}
				
				if( !CurrObstacles.ContainsKey(hitObj))
				{
					ObstacleInfo obstacle = SingletonBase<ObjectPoolsMng>.Inst.obstacle_info.GetObject();
					if( obstacleExist != null)
						obstacle.Copy(obstacleExist);
					else
						obstacle.Set(hit.transform.gameObject);
					
					obstacle.is_in = true;
					
					SetShader(obstacle, "YG2/YG2_Diffuse_Alpha");
					
					CurrObstacles.Add(obstacle.gameObject, obstacle);
				}
				else
				{
					CurrObstacles[hitObj].is_in = true;
				}
				
				// Nudging start 0.01 past the hit along the ray keeps the next cast from hitting
				// the same surface again.
				start = hit.point + direction.normalized * 0.01f;
				direction = end - hit.point;
			}
			else
			{
				break;
			}
		}
		
		// Anything not re-marked this frame starts fading back in.
		foreach( var _ in CurrObstacles)
		{
			ObstacleInfo obstacle = _.Value;
			if( obstacle == null)
				continue;
			if( !obstacle.is_in)
			{
				PrevObstacles.Add(obstacle.gameObject, obstacle);
			}
		}
		
		foreach( var _ in PrevObstacles)
		{
			ObstacleInfo obstacle = _.Value;
			if( PrevObstacles == null)
				continue;

			// EndAlpha raises the factors at 5 per second; only when their average is back to 1
			// are the original shaders restored and the entry queued for the pool.
			if( true == EndAlpha(obstacle))
			{
				SetShader(obstacle, obstacle.shaderInstances);
				RemoveObstacles.Add(obstacle.gameObject);
			}

			// The entry leaves CurrObstacles even while it is still fading, so StartAlpha below no
			// longer lowers it.
			CurrObstacles.Remove(obstacle.gameObject);
		}
		
		// Pool returns wait until here because PrevObstacles cannot change while it is being
		// enumerated.
		for( int i = 0; i < RemoveObstacles.Count; ++i)
		{
			if( PrevObstacles.ContainsKey(RemoveObstacles[i]))
			{
				ObstacleInfo info = PrevObstacles[RemoveObstacles[i]];
				PrevObstacles.Remove(RemoveObstacles[i]);
				SingletonBase<ObjectPoolsMng>.Inst.obstacle_info.PutObject(ref info);
			}
		}

		RemoveObstacles.Clear();

		foreach (var _ in CurrObstacles)
		{
			// Each frame lowers the factors at 5 per second, so a factor of 1 reaches 0 after 0.2
			// s.
			StartAlpha(_.Value);
		}
	}
	
	
	
	void StartAlpha( ObstacleInfo obstacle)
	{
		if( obstacle.gameObject == null)
			return;
		
		SetAlpha(obstacle, -5f);
	}
	
	bool EndAlpha(ObstacleInfo obstacle)
	{
		if( obstacle.gameObject == null)
			return true;
		
		if( SetAlpha(obstacle, 5f) == 1f)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Steps every material's factor and returns their average. For example, factors 1 and 0.8 give
	/// 0.9, so EndAlpha keeps fading.
	/// </summary>
	float SetAlpha(ObstacleInfo obstacle, float factor)
	{
		float factor_sum = 0f;
		int count = obstacle.count;

		for( int i = 0; i < count; ++i)
		{
			obstacle.SetAlpha(i, factor);
			factor_sum += obstacle.factors[i];
		}
		
		return factor_sum / count;
	}
	
	/// <summary>
	/// Materials flagged as Fx keep their own shader.
	/// </summary>
	void SetShader(ObstacleInfo obstacle, string shadername)
	{
		List<Material> materials = obstacle.materials;
		int count = obstacle.count;
		
		 for( int i = 0; i < count; ++i)
		{
			if( obstacle.is_fxs[i])
				continue;
			
			Shader changeShader = SingletonBase<ResourceManager>.Inst.LoadShader(shadername);
			materials[i].shader = changeShader;
		}
	}
	
	/// <summary>
	/// Restores every material's cached shader, Fx ones included.
	/// </summary>
	void SetShader(ObstacleInfo obstacle, Shader[] shaderInstances)
	{
		List<Material> materials = obstacle.materials;
		int count = obstacle.count;
		
		 for( int i = 0; i < count; ++i)
		{
			materials[i].shader = shaderInstances[i];
		}
	}
	
	void OnDrawGizmos()
	{
		if( Application.isPlaying 
			&& SingletonBase<CameraMng>.Get != null 
			&& Target != null)
		{
			Vector3 start = Target.transform.position;
			
			Gizmos.color = Color.yellow;
			// direction holds the last segment cast this frame, from the final hit to the camera.
			Gizmos.DrawLine(start, start + direction * 2);
		}
	}
	
	/// <summary>
	/// Per-object cache of every child renderer's materials, with index-aligned arrays for original
	/// shader, fade factor, original alpha and which color properties exist.
	/// </summary>
	[System.Serializable]
	public class ObstacleInfo
	{
		public GameObject gameObject;
		public Renderer[] renderers;
		public List<Material> materials = new List<Material>();
		public Shader[] shaderInstances = null;
		public float[] factors = null;
		public float[] alphas = null;
		public bool[] is_fxs = null;
		public bool[] is_color = null;
		public bool[] is_tint_color = null;
		public bool is_in = false;
		
		
		public ObstacleInfo()
		{
			CreateArray(8);
		}
		
		public int count{ get { return materials == null ? 0 : materials.Count; } }
		
		/// <summary>
		/// Arrays only grow, never shrink, so a pooled instance can hold arrays longer than count;
		/// loops use count.
		/// </summary>
		public void CreateArray(int count)
		{
			if( shaderInstances == null || shaderInstances.Length < count)
				shaderInstances = new Shader[count];
			
			if( factors == null || factors.Length < count)
				factors = new float[count];

			if( alphas == null || alphas.Length < count)
				alphas = new float[count];

			if( is_fxs == null || is_fxs.Length < count)
				is_fxs = new bool[count];

			if( is_color == null || is_color.Length < count)
				is_color = new bool[count];

			if( is_tint_color == null || is_tint_color.Length < count)
				is_tint_color = new bool[count];
		}
		
		/// <summary>
		/// Clears the entry for reuse from the pool while keeping the allocated arrays.
		/// </summary>
		public void Init()
		{
			gameObject = null;
			renderers = null;
			materials.Clear();
			
			for( int i = 0; i < shaderInstances.Length; ++i)
				shaderInstances[i] = null;
			
			for( int i = 0; i < factors.Length; ++i)
				factors[i] = 0f;

			for( int i = 0; i < alphas.Length; ++i)
				alphas[i] = 0f;
			
			for( int i = 0; i < is_fxs.Length; ++i)
				is_fxs[i] = false;
			
			for( int i = 0; i < is_color.Length; ++i)
				is_color[i] = false;
			
			for( int i = 0; i < is_tint_color.Length; ++i)
				is_tint_color[i] = false;
			
			is_in = false;
		}
		
		public void Set(GameObject go)
		{
			if( go)
			{
				// Includes inactive children. Renderer.materials gives per-renderer material
				// instances, so the later shader and color changes do not touch shared materials.
				renderers = go.GetComponentsInChildren<Renderer>(true);
				Util.GetOrAddComponent<DestroyMaterial>(go);
				
				for( int i = 0; i < renderers.Length; ++i)
				{
					if(renderers[i].gameObject)
						Util.GetOrAddComponent<DestroyMaterial>(renderers[i].gameObject);

					materials.AddRange(renderers[i].materials);
				}
				
				CreateArray(count);
				
				for( int i = 0; i < count; ++i)
				{
					shaderInstances[i] = materials[i].shader;
					// Factor 1 means fully visible; fading starts from here.
					factors[i] = 1f;
					is_color[i] = materials[i].HasProperty(SingletonBase<HashIDMng>.Inst._Color);
					is_tint_color[i] = materials[i].HasProperty(SingletonBase<HashIDMng>.Inst._TintColor);
					is_fxs[i] = materials[i].shader.name.Contains("Fx");
					
					if( is_tint_color[i])
						alphas[i] = materials[i].GetColor("_TintColor").a;
					else if( is_color[i])
						alphas[i] = materials[i].GetColor("_Color").a;
				}
			}
			else
			{
				Init();
			}

			gameObject = go;
		}
		
		public void Copy(ObstacleInfo other)
		{
			gameObject = other.gameObject;
			renderers = other.renderers;
			materials = other.materials;
			shaderInstances = other.shaderInstances;
			factors = other.factors;
			alphas = other.alphas;
			is_fxs = other.is_fxs;
			is_color = other.is_color;
			is_tint_color = other.is_tint_color;
		}

		float GetAlpha( int index)
		{
			// The alpha never exceeds the material's original alpha. For example, with factor 0.3
			// and original 0.5 it yields 0.3, and with factor 0.9 it yields 0.5.
			return Mathf.Clamp(factors[index], 0f, alphas[index]);
		}

		public void SetAlpha(int index, float factor)
		{
			// With deltaTime 0.02 and factor -5, the stored factor drops by 0.1, and the result is
			// clamped to 0..1.
			factors[index] = Mathf.Clamp(factors[index] + Time.deltaTime * factor, 0f, 1f);
			
			if( is_color[index])
			{
				Color color = materials[index].GetColor(SingletonBase<HashIDMng>.Inst._Color); 
				materials[index].SetColor(SingletonBase<HashIDMng>.Inst._Color, new Color(color.r, color.g, color.b, GetAlpha(index)));
			}

			if( is_tint_color[index])
			{
				Color tint_color = materials[index].GetColor(SingletonBase<HashIDMng>.Inst._TintColor); 
				materials[index].SetColor(SingletonBase<HashIDMng>.Inst._TintColor, new Color(tint_color.r, tint_color.g, tint_color.b, GetAlpha(index)));
			}
		}
	}
}
