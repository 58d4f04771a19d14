using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class Rope2D : MonoBehaviour
{
	/// <summary>
	/// Размер скругления ребер звеньев цепи.
	/// </summary>
	public float edgeRadius;

	/// <summary>
	/// Размер звена цепи.
	/// </summary>
	public float ropeWidth = 0.25f, ropeHeight = 0.1f, mass = 1f, drag = 0.25f;

	public bool useHingeJoint, hideInHierarchy = true;
	
	[Tooltip("Connecting nodes using WheelJoints")]
	public bool fixConnectNodes;

	/// <summary>
	/// Используется для построения цепи. Содержит информацию о положении и связи точек построения.
	/// </summary>
	[HideInInspector]
	public List<Node> nodes;

	/// <summary>
	/// Рэндерер цепи.
	/// </summary>
	[HideInInspector]
	public LineRenderer lineRenderer;

	/// <summary>
	/// Обновление цепи.
	/// </summary>
	private void Update()
	{
		UpdatePositions();
	}

	/// <summary>
	/// Обновление положений звеньев цепи.
	/// </summary>
	public void UpdatePositions()
	{
		// Line points follow child order, which Rebuild creates in chain order from the first node
		// to the last.
		lineRenderer.positionCount = transform.childCount;
		int i = 0;
		foreach (Transform t in transform)
		{
			lineRenderer.SetPosition(i++, t.position);
		}
	}

	/// <summary>
	/// Перестроение Цепи.
	/// </summary>
	public void Rebuild()
	{
		//Очистка.
		foreach (Transform child in transform.Cast<Transform>().ToList())
		{
			// Destroy is deferred and works only in play mode; DestroyImmediate is needed in the
			// editor.
			if (Application.isPlaying)
				Destroy(child.gameObject);
			else
				DestroyImmediate(child.gameObject);
		}

		//Контроль ссылок и данных.
		if (lineRenderer == null) lineRenderer = GetComponent<LineRenderer>();
		if (nodes == null) nodes = new List<Node>();

		//Построение цепи.
		var lastNode = BuildNode("ConnectionNode", nodes[0].position, Quaternion.identity);
		var lastRigidbody2D = BuildRigidbody2D(lastNode, mass, drag, nodes[0].connection);
		
		Vector2 wheelConnectOffset = new Vector2(ropeWidth / 2f, 0);

		for (var i = 1; i < nodes.Count; i++)
		{
			var sNode = nodes[i - 1];
			var eNode = nodes[i];
			lastRigidbody2D = BuildChunk(sNode.position, eNode.position, ropeWidth, ropeHeight, lastRigidbody2D);

			// A connection node inserts a kinematic anchor body that the next segment hangs from.
			if (eNode.connection)
			{
				var connectionNode = BuildNode("ConnectionNode", eNode.position, Quaternion.identity);
				var connectionRigidbody2D = BuildRigidbody2D(connectionNode, mass, drag, true);

				// With fixConnectNodes set, anchors are joined by wheel joints even when hinge
				// joints are chosen.
				if (useHingeJoint && !fixConnectNodes)
					BuildHingeJoint2D(connectionNode, lastRigidbody2D, Vector2.zero);
				else
					BuildWheelJoint2D(connectionNode, lastRigidbody2D, Vector2.zero, wheelConnectOffset);
				lastRigidbody2D = connectionRigidbody2D;
			}
		}
		// A free end still gets a non-kinematic end node joined to the last chunk, so the rope
		// ends at that node's position.
		if (!nodes[nodes.Count - 1].connection)
		{
			var connectionNode = BuildNode("ConnectionNode", nodes[nodes.Count - 1].position, Quaternion.identity);
			BuildRigidbody2D(connectionNode, mass, drag, false);
			if (useHingeJoint && !fixConnectNodes)
				BuildHingeJoint2D(connectionNode, lastRigidbody2D, Vector2.zero);
			else
				BuildWheelJoint2D(connectionNode, lastRigidbody2D, Vector2.zero, wheelConnectOffset);
		}
		
		if (hideInHierarchy)
			foreach (Transform child in transform.Cast<Transform>().ToList())
				child.hideFlags = HideFlags.HideInHierarchy;

		UpdatePositions();
	}

	/// <summary>
	/// Построение звена цепи.
	/// </summary>
	/// <param name="start">Начальная позиция звена.</param>
	/// <param name="end">Конечная позиция звена.</param>
	/// <param name="width">Ширина одного звена.</param>
	/// <param name="height">Высота одного звена.</param>
	/// <param name="currentRigidbody2D">Текущий рэгдбоди.</param>
	/// <returns>Возвращает созданный рэгдбоди.</returns>
	private Rigidbody2D BuildChunk(Vector3 start, Vector3 end, float width, float height, Rigidbody2D currentRigidbody2D)
	{
		//Построение одного звена цепи.
		var direction = (end - start).normalized * width;
		var length = Vector3.Distance(end, start);
		var count = (int)(length / width) + (length % width > 0 ? 1 : 0);

		Vector2 wheelAnchorOffset = new Vector2(width / 2f, 0);
		// The first link is centred half a link from start, and each link is rotated to point
		// along the segment.
		Vector3 chunkPosition = start + direction / 2f;
		Quaternion rotation = Quaternion.FromToRotation(Vector3.right, direction);
		for (var i = 0; i < count; i++)
		{
			var newNode = BuildNode("Node" + transform.childCount, chunkPosition, rotation);
			var rigidbody2D = BuildRigidbody2D(newNode, mass, drag, false);
			BuildBoxCollider2D(newNode, width, height);
			
			// When fixConnectNodes is set, only the first link after a connection uses a wheel
			// joint.
			if (useHingeJoint && !(fixConnectNodes && i == 0))
				BuildHingeJoint2D(newNode, currentRigidbody2D, -wheelAnchorOffset);
			else
				BuildWheelJoint2D(newNode, currentRigidbody2D, -wheelAnchorOffset, currentRigidbody2D.isKinematic ? Vector2.zero : wheelAnchorOffset);
			currentRigidbody2D = rigidbody2D;

			chunkPosition += direction;
		}
		return currentRigidbody2D;
	}

	/// <summary>
	/// Построить BoxCollider2D.
	/// </summary>
	/// <param name="node">GameObject, к которому необходимо добавить компонент.</param>
	/// <param name="width">Ширина.</param>
	/// <param name="height">Высота.</param>
	/// <returns></returns>
	private BoxCollider2D BuildBoxCollider2D(GameObject node, float width, float height)
	{
		BoxCollider2D boxCollider2D = node.AddComponent<BoxCollider2D>();
		boxCollider2D.size = new Vector2(width, height);
		boxCollider2D.edgeRadius = edgeRadius;
		return boxCollider2D;
	}

	/// <summary>
	/// Построить Rigidbody2D
	/// </summary>
	/// <param name="node">GameObject, к которому необходимо добавить компонент.</param>
	/// <param name="mass">Масса.</param>
	/// <param name="linearDrag">Линейное сопротивление.</param>
	/// <param name="isKinematic">Кинематическое тело?</param>
	/// <returns></returns>
	private Rigidbody2D BuildRigidbody2D(GameObject node, float mass, float linearDrag, bool isKinematic)

	{	
		Rigidbody2D rigidbody2D = node.AddComponent<Rigidbody2D>();
		rigidbody2D.isKinematic = isKinematic;
		rigidbody2D.mass = mass;
		rigidbody2D.drag = linearDrag;
		return rigidbody2D;
	}

	/// <summary>
	/// Построить HingeJoint2D
	/// </summary>
	/// <param name="node">GameObject, к которому необходимо добавить компонент.</param>
	/// <param name="connectedBody">Кокое тело должно быть подключено.</param>
	/// <param name="anchor">Точка сочленения.</param>
	/// <returns></returns>
	private HingeJoint2D BuildHingeJoint2D(GameObject node, Rigidbody2D connectedBody, Vector2 anchor)

	{
		var hingeJoint2D = node.AddComponent<HingeJoint2D>();
		hingeJoint2D.connectedBody = connectedBody;
		hingeJoint2D.anchor = anchor;
		return hingeJoint2D;
	}

	/// <summary>
	/// Построить WheelJoint2D
	/// </summary>
	/// <param name="node">GameObject, к которому необходимо добавить компонент.</param>
	/// <param name="connectedBody">Кокое тело должно быть подключено.</param>
	/// <param name="anchor">Точка сочленения.</param>
	/// <param name="connectedAnchor">Точка сочленения у подключеного тела.</param>
	/// <returns></returns>
	private WheelJoint2D BuildWheelJoint2D(GameObject node, Rigidbody2D connectedBody, Vector2 anchor, Vector2 connectedAnchor)
	{
		var wheelJoint2D = node.AddComponent<WheelJoint2D>();
		wheelJoint2D.connectedBody = connectedBody;
		wheelJoint2D.anchor = anchor;
		wheelJoint2D.connectedAnchor = connectedAnchor;
		wheelJoint2D.suspension = new JointSuspension2D() { dampingRatio = 1f, frequency = 25f, angle = 0f };
		return wheelJoint2D;
	}

	/// <summary>
	/// Построка новой ноды.
	/// </summary>
	/// <param name="nodeName">Имя Новой ноды.</param>
	/// <param name="position">Локальная позиция, где будет расположена нода.</param>
	/// <param name="rotation">Угол поворота.</param>
	/// <returns></returns>
	private GameObject BuildNode(string nodeName, Vector3 position, Quaternion rotation)

	{
		var node = new GameObject(nodeName);
		node.transform.SetParent(transform);
		// Positions are local to the rope, so node positions are relative to this object.
		node.transform.localPosition = position;
		node.transform.localRotation = rotation;
		node.layer = gameObject.layer;
		return node;
	}
	
	/// <summary>
	/// Перестроить цепь.
	/// </summary>
	private void Reset()
	{
		// Default rope is two pinned ends one unit left and right of the origin.
		nodes = new List<Node>
			{
				new Node { position = Vector3.left, connection = true }, 
				new Node { position = Vector3.right, connection = true } 
			};

		Rebuild();
	}

	/// <summary>
	/// Struct for chunks.
	/// </summary>
	[System.Serializable]
	public struct Node
	{
		public Vector3 position;
		public bool connection;
	}
}
