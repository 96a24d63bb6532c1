/*
 * Builds a filled polygon mesh around the object's origin from an array of radii, one spoke per
 * value, spaced evenly clockwise from straight up. Set makes sure the mesh, filter and renderer
 * exist and fills cached arrays. It then copies the mesh's current geometry into start buffers and
 * the new shape into end buffers. In play mode the VertexAnimation coroutine blends between them
 * over duration; in the editor the end shape is written at once.
 */
using UnityEngine;
using System.Collections; 

public class UIPolygon : MonoBehaviour
{
    public bool dynamic_uv = false;

	/// <summary>
	/// When true, every triangle is written a second time with reversed winding so the fan renders
	/// from both faces.
	/// </summary>
	public bool two_side = true;

	/// <summary>
	/// Radius of each spoke in order; Set builds nothing from an array shorter than 3.
	/// </summary>
	public float[] values = null;

	public Color32 color = Color.white;

	public int renderQueue = 3000;

	// 유니티 기본 컴포넌트(Mesh Filter, Mesh Renderer)
	public Mesh mesh = null;
	public MeshFilter meshFilter = null;
	public MeshRenderer meshRenderer = null;

	// 프로퍼티 캐싱을 위한 변수들
	private Vector2[] uv = null;
	private Color32[] colors = null;
	private Vector3[] vertices = null;
	private int[] triangles = null;

	// 애니매이션을 위한 변수들
	private Vector2[] uv_start = null;
	private Vector2[] uv_end = null;
	private Vector2[] uv_ani = null;
	private Vector3[] vertices_start = null;
	private Vector3[] vertices_end = null;
	private Vector3[] vertices_ani = null;

	//속도
	public float duration = 0.5f;

	[ContextMenu("Test")]
	void Test()
	{
		if(values == null)
		{
			TestRandom();
		}
		else
		{
			Set(values);
		}
	}

	[ContextMenu("Test Random")]
	void TestRandom()
	{
		var length = (values == null)? 5 : values.Length;
		var random_values = new float[length];
		for(var i=0; i < length; i++)
		{
			random_values[i] = Random.value;
		}
		Set(random_values);
	}

	void Init()
	{
		if(mesh == null)
		{
			mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSaveInEditor;
			mesh.name = "Mesh";
			mesh.MarkDynamic();
		}

		if(meshFilter == null)
		{
			meshFilter = gameObject.GetComponent<MeshFilter>();
		}
		if(meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}

		if(meshRenderer == null)
		{
			meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}
		if(meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}

		if(meshRenderer)
		{
			meshRenderer.castShadows = false;
			meshRenderer.receiveShadows = false;
		}
	}

	public void Set(float[] _values, float _duration)
    {
        duration = _duration;
        Set(_values);
    }

	public void Set(float[] _values)
	{
		Init();

		values = _values;
		if(values == null || values.Length < 3)
			return;

		int length = values.Length;
		int offset = two_side ? 2 : 1;

		// Each array has one slot more than values because index 0 is the shared center point.
		if (uv == null || uv.Length != length+1) 
			uv = new Vector2[length+1];
		
		if (colors == null || colors.Length != length+1) 
			colors = new Color32[length+1];
		
		if (vertices == null || vertices.Length != length+1) 
			vertices = new Vector3[length+1];
		
		if (triangles == null || triangles.Length != length*offset*3) 
			triangles = new int[length*offset*3];

        // 중심에서 시작합니다
        uv[0] = new Vector2(0, 0);
		colors[0] = color;
		vertices[0] = new Vector3(0, 0, 0);

		// fill the vertices
		for(int i = 0; i < length; i++)
		{
			// Negative angles run clockwise: with 4 values the spokes sit at 0, -90, -180 and -270
			// degrees.
			float angle = -360f * Mathf.Clamp01(i / (float)length);

			// vertex
			Vector3 v = Vector3.up * values[i];
			MathUtil.RotateZ(ref v, angle * Mathf.Deg2Rad);

			// uv
			Vector2 u = dynamic_uv? Vector2.up * values[i] : Vector2.up;
			MathUtil.Rotate(ref u, angle * Mathf.Deg2Rad);

			uv[i+1] = u;
			colors[i+1] = color;
			vertices[i+1] = v;

			// Triangle i joins the center, spoke i and the next spoke, and the last one wraps to
			// vertex 1; with 4 values, i = 3 gives (0, 4, 1).
			int i_0 = i*3+0;
			int i_1 = i*3+1;
			int i_2 = i*3+2;
			triangles[i_0] = 0;
			triangles[i_1] = i+1;
			triangles[i_2] = (i+2 <= length)? i+2 : 1;

			// Copies the same three indices into mirrored slots counted from the end of the array,
			// in reverse order; with 4 values, i = 0 fills slots 21..23 with 2, 1, 0.
			if(two_side)
			{
				triangles[triangles.Length-i_2-1] = triangles[i_2];
				triangles[triangles.Length-i_1-1] = triangles[i_1];
				triangles[triangles.Length-i_0-1] = triangles[i_0];
			}
		}

		// A changed vertex count needs a cleared mesh before new arrays go in; after Clear the
		// mesh has no uvs or vertices, so the start copy loops below copy nothing.
		if(mesh.vertexCount != vertices.Length)
		{
			mesh.Clear();
		}

		if(uv_start == null || uv_start.Length != uv.Length)
			uv_start = new Vector2[uv.Length];
		if(uv_end == null || uv_end.Length != uv.Length)
			uv_end = new Vector2[uv.Length];
		if(uv_ani == null || uv_ani.Length != uv.Length)
			uv_ani = new Vector2[uv.Length];

		for(int i=0; i < mesh.uv.Length; i++)
			uv_start[i] = mesh.uv[i];

		for(int i=0; i < uv_end.Length; i++)
			uv_end[i] = uv[i];


		if(vertices_start == null || vertices_start.Length != vertices.Length)
			vertices_start = new Vector3[vertices.Length];
		if(vertices_end == null || vertices_end.Length != vertices.Length)
			vertices_end = new Vector3[vertices.Length];
		if(vertices_ani == null || vertices_ani.Length != vertices.Length)
			vertices_ani = new Vector3[vertices.Length];

		for(int i=0; i < mesh.vertices.Length; i++)
			vertices_start[i] = mesh.vertices[i];

		for(int i=0; i < vertices_end.Length; i++)
			vertices_end[i] = vertices[i];


		if(Application.isPlaying == true)
		{
			// Stopping by name ends any running blend first; because start is read from the mesh,
			// a new target continues from wherever the previous blend left off.
			StopCoroutine("VertexAnimation");
			StartCoroutine("VertexAnimation", duration);
		}
		else
		{
			mesh.vertices = vertices_end;
			mesh.uv = uv_end;
		}

		mesh.colors32 = colors;
		mesh.triangles = triangles;

		// In play mode the coroutine has already run its first step, so bounds and normals come
		// from the start shape; the coroutine does not recompute them.
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		meshFilter.mesh = mesh;

		if(meshRenderer.sharedMaterial != null)
		{
			meshRenderer.sharedMaterial.renderQueue = renderQueue;
		}
	}

	/// <summary>
	/// Weight w rises from 0 toward 1 with Time.time; a duration of 0 skips the loop and the end
	/// shape is written at once.
	/// </summary>
	IEnumerator VertexAnimation(float duration)
	{
		float start_time = Time.time;
		float end_time = start_time + duration;

		while(end_time > Time.time)
		{
			float w = (Time.time - start_time) / duration;

			for(int i = 0; i < vertices_ani.Length; i++)
			{
				uv_ani[i] = Vector2.Lerp(uv_start[i], uv_end[i], w);
				vertices_ani[i] = Vector3.Lerp(vertices_start[i], vertices_end[i], w);
			}

			if(mesh)
			{
				mesh.vertices = vertices_ani;
				mesh.uv = uv_ani;
			}

			yield return null;
		}

		if(mesh)
		{
			mesh.vertices = vertices_end;
			mesh.uv = uv_end;
		}
	}
}
