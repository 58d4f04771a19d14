/*
 * Simulates a 2D water surface as a row of spring-driven nodes and renders it as a strip mesh.
 * Rebuild sizes the per-node arrays, builds the mesh and sets up the filter, renderer and trigger
 * collider. FixedUpdate integrates each node's spring, spreads height differences to neighbours
 * and writes the heights into the mesh's top vertices. Trigger events change the velocity of the
 * node nearest a collider: on entry, on exit and while a body moves sideways.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
[ExecuteInEditMode]
public class Water2D : MonoBehaviour
{
	public float nodeSpacing = 0.1f;
	public float width = 2f;
	public float height = 1f;
	public float springconstant = 0.02f;
	public float damping = 0.04f;
	public float spread = 0.05f;
	public float collisionForce = 0.5f, stayForce = 0.05f;
	public Material waterMaterial;
	public float endsDamp = 16f;
	/// <summary>
	/// Horizontal lead, in local units, ahead of a moving body where stay waves are applied.
	/// </summary>
	private float waveOffset = 0.5f;
	/// <summary>
	/// Every node height is clamped to this local range on each step, while the springs pull toward
	/// height / 2.
	/// </summary>
	public float min = 0.25f;
	public float max = 1f;

	float[] leftDeltas;
	float[] rightDeltas;
	BoxCollider2D collider2D;

	/// <summary>
	/// The mesh has twice this many vertices, and the first countOfNodes form the top edge.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	int countOfNodes;
	[SerializeField]
	Mesh mesh;
	[HideInInspector]
	[SerializeField]
	float[] xpositions;
	[HideInInspector]
	[SerializeField]
	float[] ypositions;
	[HideInInspector]
	[SerializeField]
	float[] velocities;
	[HideInInspector]
	[SerializeField]
	float[] accelerations;

	/// <summary>
	/// Rebuilds on every Awake, so the simulation always starts from rest with fresh arrays and
	/// mesh.
	/// </summary>
	private void Awake()
	{
		Rebuild();
	}

	private void FixedUpdate()
	{
		for (int i = 0; i < xpositions.Length; i++)
		{
			// Spring pull toward the rest height with velocity damping: with springconstant 0.02,
			// a node 0.1 above rest at zero velocity gets acceleration −0.002.
			float x = springconstant * (ypositions[i] - height / 2) + velocities[i] * damping;
			accelerations[i] = -x;
			// The height moves by the previous velocity before the new acceleration is added.
			ypositions[i] += velocities[i];
			velocities[i] += accelerations[i];
			ypositions[i] = Mathf.Clamp(ypositions[i], min, max);
		}
		
		// Heights are not changed in this pass, so every neighbour delta uses the same snapshot;
		// velocities get the deltas now.
		for (int i = 0; i < xpositions.Length; i++)
		{
			if (i > 0)
			{
				leftDeltas[i] = spread * (ypositions[i] - ypositions[i - 1]);
				velocities[i - 1] += leftDeltas[i];
			}

			if (i < xpositions.Length - 1)
			{
				rightDeltas[i] = spread * (ypositions[i] - ypositions[i + 1]);
				velocities[i + 1] += rightDeltas[i];
			}
		}

		// Stored deltas are applied to heights only after all of them exist, so node order does
		// not bias the result.
		for (int i = 0; i < xpositions.Length; i++)
		{
			if (i > 0)
				ypositions[i - 1] += leftDeltas[i];

			if (i < xpositions.Length - 1)
				ypositions[i + 1] += rightDeltas[i];
		}
		
		UpdateMesh();
	}

	public void Rebuild()
	{
		// With width 2 and spacing 0.1 this gives RoundToInt(20) + 1 = 21 nodes, one at each end.
		countOfNodes = Mathf.RoundToInt(width / nodeSpacing) + 1;
		xpositions = new float[countOfNodes];
		ypositions = new float[countOfNodes];
		velocities = new float[countOfNodes];
		accelerations = new float[countOfNodes];
		leftDeltas = new float[countOfNodes];
		rightDeltas = new float[countOfNodes];

		// BuildMesh must follow the array allocation because it fills the position, velocity and
		// acceleration arrays.
		BuildMesh();
		var filter = gameObject.GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		filter.mesh = mesh;

		var renderer = gameObject.GetComponent<MeshRenderer>();
		if (renderer == null)
			renderer = gameObject.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = waterMaterial;
		
		collider2D = GetComponent<BoxCollider2D>();
		collider2D.size = new Vector2(width, height);
	}

	private void UpdateMesh()
	{
		// Only the top vertices move; the bottom row keeps its build-time positions.
		var vertices = mesh.vertices;

		for (var i = 0; i < countOfNodes; i++)
		{
			vertices[i] = new Vector3(xpositions[i], ypositions[i], vertices[i].z);
		}

		mesh.vertices = vertices;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Entry adds −collisionForce to the nearest node's velocity and exit adds +collisionForce.
		MakeWave(other.transform.position, -collisionForce);
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		var rb = other.GetComponent<Rigidbody2D>();
		if (rb == null)
			return;
		// Bodies moving slower than 0.25 horizontally make no stay waves.
		if (Mathf.Abs(rb.velocity.x) < 0.25f)
			return;
		var pos = other.transform.position;
		pos.x += rb.velocity.x > 0? waveOffset : -waveOffset;
		MakeWave(pos, stayForce);
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		MakeWave(other.transform.position, collisionForce);
	}
	
	public void MakeWave(Vector3 worldPosition, float strenth)
	{
		// Made local so it compares with vertex x values; only x is used to pick the nearest
		// column.
		worldPosition = transform.InverseTransformPoint(worldPosition);
		var vertices = mesh.vertices;
		int nearestVertexIndex = -1;
		float minDistToVertexX = float.MaxValue;
		for (var i = 0; i < countOfNodes; i++)
		{
			var dist = Mathf.Abs(vertices[i].x - worldPosition.x);
			if (dist < minDistToVertexX)
			{
				minDistToVertexX = dist;
				nearestVertexIndex = i;
			}
		}
		velocities[nearestVertexIndex] += strenth;
	}

	private void BuildMesh()
	{
		mesh = new Mesh();
		int verticesCount = countOfNodes * 2;

		Vector3[] vertices = new Vector3[verticesCount];
		float xPosition = 0f;
		// Centres the mesh on the object: with width 2 and height 1, x runs from −1 to 1, the top
		// edge is at 0.5 and the bottom at −0.5.
		Vector3 normalizeOffset = new Vector3(width, height) / 2f;
		
		Vector2[] uv = new Vector2[verticesCount];
		for (var i = 0; i < countOfNodes; i++)
		{
			vertices[i] = new Vector3(xPosition, height) - normalizeOffset;
			vertices[i + countOfNodes] = new Vector3(xPosition, 0f) - normalizeOffset;
			xpositions[i] = vertices[i].x;
			ypositions[i] = vertices[i].y;
			accelerations[i] = 0f;
			velocities[i] = 0f;
			// U grows by xPosition / height, so the texture repeats once per height of distance; V
			// is 1 on top and 0 at the bottom.
			uv[i] = new Vector2(xPosition / height, 1f);
			uv[i + countOfNodes] = new Vector2(xPosition / height, 0f);
			xPosition += nodeSpacing;
		}

		// Each gap between neighbouring nodes becomes a quad of two triangles over top i, i+1 and
		// bottom i, i+1 (index i + countOfNodes).
		int[] triangles = new int[(countOfNodes - 1) * 6];
		for (var i = 0; i < countOfNodes - 1; i++)
		{
			triangles[i * 6] = i + 0;
			triangles[i * 6 + 1] = i + 1;
			triangles[i * 6 + 2] = i + countOfNodes + 1;
			triangles[i * 6 + 3] = i + countOfNodes;
			triangles[i * 6 + 4] = i + 0;
			triangles[i * 6 + 5] = i + countOfNodes + 1;
		}

		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}

	/// <summary>
	/// Reset and the Rebuild context menu both regenerate everything from the current settings.
	/// </summary>
	private void Reset()
	{
		Rebuild();
	}

	[ContextMenu("Rebuild")]
	public void AutoUpdate()
	{
		Rebuild();
	}
}
