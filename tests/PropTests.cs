// Level props.
using System.Linq;
using UnityEngine;
using Xunit;
using static HazardTests;
using static UnityEngine.Engine;

public class PropTests
{
	/// <summary>
	/// The 0.04 s advance after each move lets the physics step report trigger entries and exits.
	/// </summary>
	static void Put(Component c, float x, float y) { At(c, x, y); Advance(0.04f); }

	/// <summary>
	/// The box is made a trigger before T is added, so T sits on a trigger zone.
	/// </summary>
	static T Zone<T>(float x) where T : Component
	{
		var zone = Box(x, 0, 0);
		zone.isTrigger = true;
		return zone.gameObject.AddComponent<T>();
	}

	[Fact]
	public void WaterRopeAndRotator()
	{
		World.Reset();
		var water = Zone<Water2D>(0);
		var body = Body(0, 5);
		// The first 21 mesh vertices are the surface nodes, read here by height.
		float[] Surface() => water.GetComponent<MeshFilter>().mesh.vertices.Take(21).Select(v => v.y).ToArray();
		// Entering at x -0.5 (node 5) dips the surface there; leaving at x 0.8 (node 18) raises it there.
		Put(body, -0.5f, 0);
		Assert.Equal(5, System.Array.IndexOf(Surface(), Surface().Min()));
		Put(body, 0.8f, 5);
		Assert.Equal(18, System.Array.IndexOf(Surface(), Surface().Max()));

		var rope = new GameObject().AddComponent<Rope2D>();
		At(rope, 10, 0);
		rope.nodes = new() { new() { position = Vector3.left, connection = true }, new() { position = Vector3.right } };
		rope.Rebuild();
		// A pinned node, eight links of 0.25 and a free end node, each joined to the one before.
		var links = rope.transform.Cast<Transform>().ToList();
		// Ten children are expected: the node offsets of left and right around x 10 give a 2-unit
		// rope, which makes eight 0.25 links between the two end nodes. The end node sits at (11,
		// 0).
		Assert.Equal(10, links.Count);
		Assert.True(links[0].GetComponent<Rigidbody2D>().isKinematic && links[9].position == new Vector3(11, 0));
		for (var i = 1; i < 10; i++)
			Assert.Same(links[i - 1].GetComponent<Rigidbody2D>(), links[i].GetComponent<AnchoredJoint2D>().connectedBody);
		Advance(0.5f);
		// After 0.5 s the middle of the rope has sagged below y -0.5, and the line renderer
		// follows the link positions.
		Assert.True(links[5].position.y < -0.5f && rope.lineRenderer.GetPosition(5) == links[5].position);

		// A turn every 5 s, in real time.
		var rotator = new GameObject().AddComponent<Rotator>();
		Time.timeScale = 0;
		// 1.25 s is a quarter of a 5 s turn. A z angle near 270 means the quarter turn goes
		// clockwise, and it happens with time scale at 0.
		Advance(1.25f);
		Assert.InRange(rotator.transform.eulerAngles.z, 269, 272);
	}

	/// <summary>
	/// Entering the first zone shows the "Hint" dialog and leaving it hides it. The floating panel
	/// grows from scale 0 to 1 on entry and deactivates on exit.
	/// </summary>
	[Fact]
	public void ZonesRingAndScreenProps()
	{
		World.Start();
		Scenes.LevelBasics();
		var hint = Scenes.Dialog<Dialog>("Hint", DialogSystem.Instance.transform);
		Zone<DialogTrigger>(0).dialogName = "Hint";
		var panel = new GameObject().AddComponent<FloatingPanel>();
		With(Zone<FloatingPanelTrigger>(10), ("floatingPanel", panel));
		var body = Body(0, 5);
		Put(body, 0, 0);
		Assert.True(hint.isActive);
		Put(body, 0, 5);
		Advance(0.2f);
		Assert.False(hint.isActive || hint.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, panel.transform.localScale);
		Put(body, 10, 0);
		Advance(0.2f);
		Assert.Equal(Vector3.one, panel.transform.localScale);
		Put(body, 10, 5);
		Advance(0.2f);
		Assert.False(panel.gameObject.activeSelf);

		// A body passing down through the ring scores; one passing up does not.
		var ring = Zone<Ring>(20);
		ring.goalParticle = Burst(Child(ring), 1, 1);
		ring.tolerance = 0.5f;
		var toast = Object.FindObjectOfType<Toast>(true).toastText;
		At(body, 20, -3);
		body.GetComponent<Rigidbody2D>().velocity = Vector2.up * 10;
		Advance(1);
		// The toast text is still empty after the upward pass, so no goal was counted.
		Assert.Equal("", toast.text);
		body.GetComponent<Rigidbody2D>().velocity = Vector2.down * 10;
		Advance(1);
		Assert.Equal("Goal!", toast.text);
		Assert.True(ring.goalParticle.isPlaying);

		var button = new GameObject("Button", typeof(RectTransform)).AddComponent<EntranceEasyButton>();
		button.OnPointerEnter(null);
		// Pointer entry moves the button less than 3 units away; ResetPosition puts it back at the
		// origin.
		Assert.InRange(button.transform.position.magnitude, 0.01f, 3);
		button.ResetPosition();
		Assert.Equal(Vector3.zero, button.transform.position);

		new GameObject().AddComponent<Camera>();
		var filler = With(Off<FillerScaler>(0), ("multiplier", 2f));
		filler.gameObject.SetActive(true);
		// The x scale is the y scale of 10 times 16/9, so the filler's width keeps a 16:9 ratio.
		Assert.True(filler.transform.localScale == new Vector3(160 / 9f, 10, 1));

		// A clip played without time scale runs on real time while the game is paused.
		var animation = new GameObject().AddComponent<Animation>();
		animation["Open"].length = 0.5f;
		var done = false;
		Time.timeScale = 0;
		button.StartCoroutine(animation.Play("Open", false, () => done = true));
		Advance(0.3f);
		Assert.False(done);
		// The clip is 0.5 s long, so 0.3 s of real time puts it about 60% through.
		Assert.InRange(animation["Open"].normalizedTime, 0.5f, 0.7f);
		Advance(0.3f);
		Assert.True(done);
	}
}
