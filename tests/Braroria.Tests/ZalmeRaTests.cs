// The ZalmeRa library's calls and components, the arrow pool and the object labels, each run on objects in
// a stand-in scene built inside the test and driven through frames.
using System;
using System.IO;
using System.Linq;
using Braroria;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using ZalmeRa;

// Counts the messages a component under test sends to its object.
public class MessageCounter : MonoBehaviour
{
	/// <summary>
	/// Each field counts how often its message arrived; SendMessage finds the private methods below
	/// by their names.
	/// </summary>
	public int shown, finished;

	void IconShown() { shown++; }

	void AllShown() { finished++; }
}

public static class ZalmeRaScene
{
	/// <summary>
	/// Compares by distance rather than exact equality, with a default tolerance of 0.01, and names
	/// both vectors when it fails.
	/// </summary>
	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
	}

	// A camera at the origin looking along +z, found as Camera.main.
	public static Camera MainCamera()
	{
		GameObject go = new GameObject("Camera");
		// Camera.main looks for the MainCamera tag, so this camera is the one it returns.
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	// A prefab: an active object under a hidden holder, so only its copies run.
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject holder = new GameObject("Prefabs");
		// The inactive holder keeps the child inactive in the hierarchy, so its components do not
		// wake, while the child stays activeSelf and its instantiated copies start active.
		holder.SetActive(false);
		GameObject go = new GameObject(name, components);
		go.transform.SetParent(holder.transform, false);
		return go;
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size, int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	// A unit box with a Rigidbody that falls under gravity.
	public static GameObject Body(string name, Vector3 position)
	{
		GameObject go = Box(name, position, Vector3.one);
		go.AddComponent<Rigidbody>();
		return go;
	}

	// Runs frames and returns what Debug.Log printed meanwhile.
	public static string Printed(Action action)
	{
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(before);
		}
		return output.ToString();
	}
}

public class ZalmeRaMathsTests
{
	[Fact]
	public void ProportionsRoundingAndCasts()
	{
		// 75 is halfway from 50 to 100, so the result is halfway from 0 to 10, which is 5.
		Assert.Equal(5, LairMaths.ProportionalOffset(75, 50, 100, 0, 10));
		Assert.Equal(5f, LairMaths.RoundToValue(7f, 5f));
		// 7 rounds down to the multiple 5, while 7.5, exactly halfway, rounds up to 10.
		Assert.Equal(10f, LairMaths.RoundToValue(7.5f, 5f));
		// -1 mod 5 gives 4, where the C# % operator would give -1.
		Assert.Equal(4, LairMaths.NegativeMod(-1, 5));
		Assert.Equal(-3, LairMaths.FloorDouble(-2.5));
		// The result is 9, not 10, so with 1 passed the first element is left out of the search.
		Assert.Equal(9f, LairMaths.Max(new float[] { 10f, 1f, 9f, 3f }, 1));
		Assert.Equal(7f, LairMaths.Lerp(10f, 4f, 0.5f));
		// A t of -0.5 gives 5, the same as 0.5 would.
		Assert.Equal(5.0, LairMaths.Lerp(0.0, 10.0, -0.5));
		// -10 degrees comes back as 350, so the angles are brought into 0 to 360.
		Assert.Equal(new Vector3(350, 10, 0), LairMaths.FixRotations(new Vector3(-10, 10, 0)));
		// Digits of an int, exact powers of ten included.
		Assert.Equal(2, LairMaths.SizeOfInt(42));
		Assert.Equal(2, LairMaths.SizeOfInt(10));
		// Just below a power of ten that a float cannot tell from it.
		Assert.Equal(8, LairMaths.SizeOfInt(99999999));
		Assert.Equal(9, LairMaths.SizeOfInt(999999999));
	}

	[Fact]
	public void AnglesAndSteering()
	{
		// 4 radians lies past π, so it wraps to 4 - 2π, about -2.283.
		Assert.Equal(4f - 2f * Mathf.PI, LairMaths.WrapAngle(4f), 4);
		// From -3 towards a heading of 3 the shorter turn crosses the seam, clamped to the turn speed.
		Vector3 towardsThree = new Vector3(Mathf.Cos(3f), 0, Mathf.Sin(3f));
		// The straight difference from -3 to 3 is 6, but the shorter turn is 6 - 2π, about -0.283;
		// capped at 0.1, the heading becomes -3.1 without being wrapped.
		Assert.Equal(-3.1f, LairMaths.TurnToFace(Vector3.zero, towardsThree, -3f, 0.1f), 3);
		// The angle is measured in the x-z plane, so +z from the origin is π/2.
		Assert.Equal(Mathf.PI / 2, LairMaths.GetOrientation(Vector3.zero, Vector3.forward), 4);
		// Turning from π/2 - 2 to π/2 takes 2 radians, and spread over 2 seconds that is a rate of
		// 1.
		Assert.Equal(1f, LairMaths.CalculateSpeedForTTFOT(Vector3.zero, Vector3.forward, Mathf.PI / 2 - 2f, 2f), 4);
		// Across the seam the rate takes the shorter turn over the time.
		Assert.Equal((6f - 2f * Mathf.PI) / 2f, LairMaths.CalculateSpeedForTTFOT(Vector3.zero, towardsThree, -3f, 2f), 4);
		Assert.Equal(270f, LairMaths.calculateRotation(Vector3.left), 3);
		// The Vector3 overload above answers in degrees (270 for left), while this Vector2
		// overload answers in radians.
		Assert.Equal(Mathf.PI / 2, LairMaths.calculateRotation(new Vector2(0, -3)), 4);
		Assert.Equal(Mathf.PI, LairMaths.calculateRotation(new Vector2(1, 0), new Vector2(-1, 0)), 4);
		// Going from +x to +z about +y is a signed -90 degrees.
		Assert.Equal(-90f, LairMaths.AngleSigned(Vector3.right, Vector3.forward, Vector3.up), 3);
		// 90 degrees on a circle of radius 2 around (1, 1, 5) lands two units along +x.
		ZalmeRaScene.Near(new Vector3(3, 1, 5), LairMaths.GetPositionOnCircle(new Vector3(1, 1, 5), 2f, 90f));
		Assert.Equal(new Vector2(0, 1), LairMaths.calculatePerpendicular(new Vector2(1, 0)));
		// y is kept, and (x, z) = (0, 1) is turned a quarter to (-1, 0).
		Assert.Equal(new Vector3(-1, 2, 0), LairMaths.GetPerpendicular(new Vector3(0, 2, 1), true));
		// With a factor of 1 against an up normal, the downward y component comes back flipped to
		// +1.
		Assert.Equal(new Vector3(1, 1, 0), LairMaths.CalculateDeflection(new Vector3(1, -1, 0), 1f, Vector3.up));
		// The two diagonals of the square from 0 to 2 cross at (1, 1).
		Assert.Equal(new Vector2(1, 1), LairMaths.FindLineIntersection(Vector2.zero, new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
		// Both lines have slope 1 and never meet, and the result is the zero vector.
		Assert.Equal(new Vector2(0, 0), LairMaths.FindLineIntersection(Vector2.zero, Vector2.one, new Vector2(0, 1), new Vector2(1, 2)));
		Quaternion start = Quaternion.Euler(0, 90, 0), target = Quaternion.Euler(30, 0, 10);
		// RotationBetween is the relative turn, so applying it after start must point forward
		// where target does.
		ZalmeRaScene.Near(target * Vector3.forward, start * LairMaths.RotationBetween(start, target) * Vector3.forward);
		// Outside the area on one axis alone is outside.
		Assert.True(LairMaths.OutsideBounds(new Vector3(5, 0, 0), -Vector3.one, Vector3.one));
		Assert.False(LairMaths.OutsideBounds(Vector3.zero, -Vector3.one, Vector3.one));
		Assert.True(LairMaths.OutsideBounds(new Vector2(0, -5), -Vector2.one, Vector2.one));
	}

	[Fact]
	public void TransformsAndScreenPointsOnTheGround()
	{
		Host.Reset();
		Transform parent = new GameObject("Parent").transform;
		parent.position = new Vector3(5, 0, 0);
		Transform child = new GameObject("Child").transform;
		child.position = new Vector3(1, 2, 3);
		child.localScale = new Vector3(2, 2, 2);
		// The extra flag moves the child onto the parent and resets its scale to one, as the next
		// two checks show.
		child.SetParent(parent, true, true);
		Assert.Equal(parent.position, child.position);
		Assert.Equal(Vector3.one, child.localScale);
		Transform copy = new GameObject("Copy").transform;
		child.rotation = Quaternion.Euler(0, 90, 0);
		// The first argument receives the values, so copy takes child's position and rotation.
		LairMaths.CopyTransform(copy, child);
		Assert.Equal(child.position, copy.position);
		ZalmeRaScene.Near(child.forward, copy.forward);

		// A camera above a Ground box, looking down: the screen's centre lands on the box's top.
		Camera camera = ZalmeRaScene.MainCamera();
		camera.transform.position = new Vector3(0, 10, 0);
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject ground = ZalmeRaScene.Box("Ground", Vector3.zero, new Vector3(20, 1, 20), LayerMask.NameToLayer("Ground"));
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		// The centre ray from height 10 meets the unit-tall box's top face at y 0.5.
		ZalmeRaScene.Near(new Vector3(0, 0.5f, 0), LairMaths.ConvertInputToWorld(centre));
		ZalmeRaScene.Near(new Vector3(0, 3.5f, 0), LairMaths.ProjectInputToGivenZ(camera, centre, 3f));
		// Projecting from the screen leaves the box where it was.
		Assert.Equal(Vector3.zero, ground.transform.position);
		ground.layer = 0;
		// Once the box is off the Ground layer, the camera overload finds nothing and returns the
		// zero vector.
		Assert.Equal(Vector3.zero, LairMaths.ConvertInputToWorld(camera, centre));
	}
}

public class ZalmeRaRandomTests
{
	[Fact]
	public void WeightedAndRangedDraws()
	{
		int[] counts = new int[3], floatCounts = new int[3];
		int trues = 0, chances = 0;
		// With 4000 draws, weights 1, 0 and 3 give index 0 about a quarter of the time, near 1000,
		// and index 1 never; the ranges allow for spread.
		for (int i = 0; i < 4000; i++)
		{
			counts[LairMaths.RandomFromList(new int[] { 1, 0, 3 })]++;
			floatCounts[LairMaths.RandomFromList(new float[] { 1f, 0f, 3f })]++;
			trues += LairMaths.RandomBool() ? 1 : 0;
			chances += LairMaths.PercentageChance(0.25f) ? 1 : 0;
			// Deviate(10, 2) stays within 2 of 10.
			Assert.InRange(LairMaths.Deviate(10f, 2f), 8f, 12f);
		}
		Assert.Equal(0, counts[1]);
		Assert.InRange(counts[0], 800, 1200);
		Assert.Equal(0, floatCounts[1]);
		Assert.InRange(floatCounts[0], 800, 1200);
		Assert.InRange(trues, 1800, 2200);
		Assert.InRange(chances, 800, 1200);
		// When every weight is zero, the draw returns index 0.
		Assert.Equal(0, LairMaths.RandomFromList(new int[] { 0, 0 }));

		FloatRange range = new FloatRange { min = 2f, max = 3f };
		float first = range.value;
		Assert.InRange(first, 2f, 3f);
		// Each read of value draws again, so among twenty reads at least one must differ from the
		// first.
		Assert.Contains(Enumerable.Range(0, 20).Select(i => range.value), v => v != first);
	}

	[Fact]
	public void SystemRandomExtensions()
	{
		// A fixed seed makes the thousand draws the same on every run.
		System.Random random = new System.Random(7);
		long low = long.MaxValue, high = long.MinValue;
		bool negative = false, positive = false, yes = false, no = false;
		for (int i = 0; i < 1000; i++)
		{
			long value = random.NextLong(-5, 5);
			low = Math.Min(low, value);
			high = Math.Max(high, value);
			Assert.InRange(random.NextLong(3), 0, 2);
			long wide = random.NextLong();
			negative |= wide < 0;
			positive |= wide > 0;
			// 0.99999994 is the largest float below 1, so NextFloat never returns 1.
			Assert.InRange(random.NextFloat(), 0f, 0.99999994f);
			if (random.NextBool()) yes = true; else no = true;
		}
		Assert.Equal(-5, low);
		// The extremes reached are -5 and 4, so the lower bound is included and the upper bound
		// excluded.
		Assert.Equal(4, high);
		Assert.True(negative && positive && yes && no);
	}
}

public class ZalmeRaArrayTests
{
	[Fact]
	public void ArraysKeepTheirElements()
	{
		int[,] grid = { { 1, 2, 3 }, { 4, 5, 6 } };
		// Going from 2×3 to 3×2 keeps the elements whose indices fit in both shapes and fills new
		// cells with 0.
		Framework.ResizeArray(ref grid, 3, 2);
		Assert.Equal(new int[,] { { 1, 2 }, { 4, 5 }, { 0, 0 } }, grid);
		int[] list = { 1, 2, 3 };
		Framework.RemoveFromArray(ref list, 1);
		Assert.Equal(new int[] { 1, 3 }, list);
		// Index 5 is out of range, and the array is left as it was, with no exception.
		Framework.RemoveFromArray(ref list, 5);
		Assert.Equal(new int[] { 1, 3 }, list);
		string[] names = { "a", "b", "c" };
		LairMaths.RemoveFromArray(0, ref names);
		Assert.Equal(new string[] { "b", "c" }, names);
		// Unlike the Framework version, the LairMaths one takes the index first and throws when it
		// is out of range.
		Assert.Throws<ArgumentOutOfRangeException>(() => LairMaths.RemoveFromArray(5, ref names));
	}

	[Fact]
	public void SortingByNameKeepsEveryObject()
	{
		Host.Reset();
		GameObject pear = new GameObject("Pear"), apple = new GameObject("Apple"), fig = new GameObject("Fig"), apple2 = new GameObject("Apple");
		GameObject[] input = { pear, apple, fig, apple2 };
		// Names are sorted ascending, and both "Apple" objects are kept.
		Assert.Equal(new[] { "Apple", "Apple", "Fig", "Pear" }, Framework.SortAlphabetically(input).Select(g => g.name));
		// With false the order is descending by name, and the two Apples keep their input order.
		Assert.Equal(new[] { pear, fig, apple, apple2 }, LairMaths.SortAlphabetically(input, false));
		// A count of four distinct objects means none was lost or listed twice.
		Assert.Equal(4, Framework.SortAlphabetically(input).Distinct().Count());
		Assert.Equal(4, LairMaths.SortAlphabetically(input).Distinct().Count());
	}

	[Fact]
	public void HierarchyIsPrintedAndKept()
	{
		Host.Reset();
		Transform a = new GameObject("A").transform, b = new GameObject("B").transform, c = new GameObject("C").transform;
		b.SetParent(a);
		c.SetParent(b);
		a.position = new Vector3(1, 2, 3);
		string printed = ZalmeRaScene.Printed(() => Framework.PrintHeirarchy(c));
		// Output is the name and a colon, then each ancestor's name, nearest first, with no
		// separator.
		Assert.Equal("C: BA", printed.Trim());
		Assert.Equal(b, c.parent);
		// Printing neither detaches nor moves the object.
		Assert.Equal(new Vector3(1, 2, 3), c.position);
		Assert.Equal("A:", ZalmeRaScene.Printed(() => Framework.PrintHeirarchy(a)).Trim());
	}
}

public class ZalmeRaStringTests
{
	[Fact]
	public void CamelCasesAndVectors()
	{
		Assert.Equal("Player Health", LairStrings.PadCamelCases("PlayerHealth", " "));
		// Each capital after the first gets the pad, even inside the run "HP".
		Assert.Equal("H P Bar", LairStrings.PadCamelCases("HPBar", " "));
		// With 0 passed, the first capital is padded as well.
		Assert.Equal("-Player-Health", LairStrings.PadCamelCases("PlayerHealth", "-", 0));
		// The output of Vector3.ToString parses back to the same vector.
		Assert.Equal(new Vector3(1, 2.5f, -3), LairStrings.ParseVector3(new Vector3(1, 2.5f, -3).ToString()));
		Assert.ThrowsAny<Exception>(() => LairStrings.ParseVector3("(1, 2)"));
	}
}

public class ZalmeRaBehaviourTests
{
	[Fact]
	public void IconListShowsIconsInARowThenReportsAllShown()
	{
		Host.Reset();
		GameObject icon = ZalmeRaScene.Prefab("Icon");
		icon.AddComponent<TransitionalObject>().transitionInTime = 0.1f;
		GameObject row = new GameObject("Row");
		row.transform.position = new Vector3(10, 0, 0);
		Transform second = new GameObject("Second").transform;
		second.position = new Vector3(12, 0, 0);
		MessageCounter counter = row.AddComponent<MessageCounter>();
		GameObject receiver = new GameObject("Receiver");
		MessageCounter finished = receiver.AddComponent<MessageCounter>();
		IconList list = row.AddComponent<IconList>();
		list.prefab = icon.GetComponent<TransitionalObject>();
		list.secondIconPosition = second;
		// Each icon is reported to the row itself (no target), the end to the receiver.
		list.finishIndividualMethod = row.AddComponent<MessageSender>();
		list.finishIndividualMethod.methodName = "IconShown";
		list.allFinishedMethod = row.AddComponent<MessageSender>();
		list.allFinishedMethod.target = receiver;
		list.allFinishedMethod.methodName = "AllShown";
		// One frame first lets the added components start before they are used.
		Host.Frame();

		list.DisplayIcons(3);
		list.DisplayIcons(3);
		// Each call shows one more icon; they are spaced by the 2-unit gap from the row to
		// secondIconPosition, which gives x 10, 12 and 14.
		list.DisplayIcons(3);
		// 0.2 s covers the 0.1 s transition of each icon.
		Host.Run(0.2f);
		TransitionalObject[] icons = row.GetComponentsInChildren<TransitionalObject>();
		Assert.Equal(new[] { 10f, 12f, 14f }, icons.Select(t => t.transform.position.x));
		// A sender with no target delivers IconShown to its own object, the row, once per icon.
		Assert.Equal(3, counter.shown);
		Assert.Equal(0, finished.finished);
		list.DisplayIcons(3);
		// A fourth call, with all three already shown, sends AllShown to the receiver.
		Assert.Equal(1, finished.finished);

		// After a reset the hidden icons are shown again, no more than asked for.
		list.Reset();
		// GetComponentsInChildren without true skips inactive objects, so Reset leaves every icon
		// hidden.
		Assert.Empty(row.GetComponentsInChildren<TransitionalObject>());
		list.DisplayIcons(2);
		list.DisplayIcons(2);
		list.DisplayIcons(2);
		Assert.Equal(new[] { icons[0], icons[1] }, row.GetComponentsInChildren<TransitionalObject>());
		// The first two icons are shown again rather than copied anew, and the third stays hidden.
		Assert.Equal(3, row.GetComponentsInChildren<TransitionalObject>(true).Length);
		Assert.Equal(5, counter.shown);
		// 3 + 2 icons have been shown, and the third call of DisplayIcons(2) reports the end a
		// second time.
		Assert.Equal(2, finished.finished);
	}

	[Fact]
	public void EnableAtTimeSwitchesTheTargetOnSchedule()
	{
		Host.Reset();
		GameObject go = new GameObject("Timer");
		MessageCounter target = go.AddComponent<MessageCounter>();
		EnableAtTime timer = go.AddComponent<EnableAtTime>();
		timer.runOnAwake = true;
		timer.target = target;
		timer.enabling = new[] { false, true };
		timer.times = new[] { 1f, 2f };
		Host.Run(0.9f);
		Assert.True(target.enabled);
		Host.Run(0.2f);
		Assert.False(target.enabled);
		// The target is turned off at 1 s and back on 2 s after that, at 3 s; checks at 0.9, 1.1,
		// 2.9 and 3.1 s bracket both switches.
		Host.Run(1.8f);
		Assert.False(target.enabled);
		Host.Run(0.2f);
		Assert.True(target.enabled);

		// Unmatched lists start nothing.
		EnableAtTime broken = go.AddComponent<EnableAtTime>();
		broken.target = target;
		broken.enabling = new[] { false };
		broken.times = new[] { 0.1f, 0.2f };
		// One enabling entry against two times does not match, so StartRunning changes nothing and
		// the target stays on.
		broken.StartRunning();
		Host.Run(0.5f);
		Assert.True(target.enabled);
	}

	[Fact]
	public void FollowObjectKeepsItsOffsetOnTheFollowedAxes()
	{
		Host.Reset();
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(1, 0, 0);
		GameObject follower = new GameObject("Follower");
		follower.transform.position = new Vector3(0, 5, 0);
		FollowObject follow = follower.AddComponent<FollowObject>();
		follow.objectToFollow = target;
		follow.followAxis = new Vector3(1, 0, 1);
		// The first frame takes the offset to the target, -1 on x and 0 on z; the y of 5 is never
		// followed.
		Host.Frame();
		target.position = new Vector3(4, 3, 2);
		Host.Frame();
		// The target at (4, 3, 2) plus that offset gives (3, 5, 2).
		Assert.Equal(new Vector3(3, 5, 2), follower.transform.position);
	}

	[Fact]
	public void ContinousMovementRampsUpItsSpin()
	{
		Host.Reset();
		GameObject go = new GameObject("Spinner");
		ContinousMovement spin = go.AddComponent<ContinousMovement>();
		spin.isRotation = true;
		spin.accelerationTime = 1f;
		spin.speed = new Vector3(0, 90, 0);
		Host.Run(1f);
		float ramped = go.transform.eulerAngles.y;
		// Ramping from 0 to 90 degrees per second over 1 s averages 45, so the angle after one
		// second lands near 45.
		Assert.InRange(ramped, 40f, 50f);
		Host.Run(0.5f);
		// At full speed, 0.5 s adds 90 × 0.5 = 45 degrees.
		Assert.Equal(ramped + 45f, go.transform.eulerAngles.y, 1);
		spin.Reset();
		// Reset puts the rotation back to zero.
		Assert.Equal(Vector3.zero, go.transform.eulerAngles);
	}

	[Fact]
	public void DestroyOnCollideRemovesItselfOnTheChosenLayers()
	{
		Host.Reset();
		int ground = LayerMask.NameToLayer("Ground");
		ZalmeRaScene.Box("Floor", Vector3.zero, new Vector3(30, 1, 30), ground);
		GameObject destroyed = ZalmeRaScene.Body("Destroyed", new Vector3(-5, 2, 0));
		// The mask is built as a bit shifted to the Ground layer's number.
		destroyed.AddComponent<DestroyOnCollide>().collisionLayer = 1 << ground;
		GameObject hidden = ZalmeRaScene.Body("Hidden", new Vector3(0, 2, 0));
		DestroyOnCollide hide = hidden.AddComponent<DestroyOnCollide>();
		hide.collisionLayer = 1 << ground;
		hide.deactivate = true;
		GameObject kept = ZalmeRaScene.Body("Kept", new Vector3(5, 2, 0));
		kept.AddComponent<DestroyOnCollide>().collisionLayer = 1 << LayerMask.NameToLayer("Water");
		Host.Run(1.5f);
		// A destroyed object compares equal to null under Unity's equality, while a deactivated
		// one does not.
		Assert.True(destroyed == null);
		Assert.False(hidden.activeSelf);
		Assert.True(kept.activeSelf);
		// The kept body rests on the floor's top at 0.5 plus half its unit height, giving 1.
		Assert.Equal(1f, kept.transform.position.y, 2);

		// A 2D trigger as the engine sends it.
		Collider2D water = new GameObject("Water2D").AddComponent<Collider2D>();
		water.gameObject.layer = LayerMask.NameToLayer("Water");
		kept.SendMessage("OnTriggerEnter2D", water);
		Host.Frame();
		// The Water layer matches its mask, so the 2D trigger removes it by the end of the frame.
		Assert.True(kept == null);
	}

	[Fact]
	public void DestroyOnLayerRemovesWhatEntersThenItself()
	{
		Host.Reset();
		int items = LayerMask.NameToLayer("Item");
		GameObject zone = new GameObject("Zone");
		zone.AddComponent<DestroyOnLayer>().collisionLayer = 1 << items;
		Collider2D item = new GameObject("Item").AddComponent<Collider2D>();
		item.gameObject.layer = items;
		Collider2D other = new GameObject("Other").AddComponent<Collider2D>();
		GameObject guard = new GameObject("Guard");
		DestroyOnLayer deactivating = guard.AddComponent<DestroyOnLayer>();
		deactivating.collisionLayer = 1 << items;
		deactivating.deactivate = true;
		Host.Frame();
		zone.SendMessage("OnTriggerEnter2D", other);
		zone.SendMessage("OnTriggerStay2D", item);
		guard.SendMessage("OnTriggerEnter2D", item);
		Host.Frame();
		// OnTriggerStay2D removes a matching object just as OnTriggerEnter2D would, while an
		// object on another layer is left.
		Assert.True(item == null);
		Assert.False(other == null);
		// With deactivate set, the guard switches itself off instead of removing the item.
		Assert.False(guard.activeSelf);
		Host.Run(20f);
		Assert.False(zone == null);
		Host.Run(0.3f);
		// The zone removes itself after 20 to 20.3 s of running, while the deactivated guard is
		// not removed.
		Assert.True(zone == null);
		Assert.False(guard == null);
	}

	[Fact]
	public void DestroyWhenOffScreenHandsOverToItsParticles()
	{
		Host.Reset();
		// The camera at the origin looks along +z, so objects at z 10 are in view and objects at z
		// -10 are behind it.
		ZalmeRaScene.MainCamera();
		GameObject plain = new GameObject("Plain");
		plain.transform.position = new Vector3(0, 0, 10);
		plain.AddComponent<MeshRenderer>();
		plain.AddComponent<DestroyWhenOffScreen>();
		GameObject smoky = new GameObject("Smoky");
		smoky.transform.position = new Vector3(0, 0, 10);
		smoky.AddComponent<MeshRenderer>();
		GameObject smoke = new GameObject("Smoke");
		smoke.transform.SetParent(smoky.transform, false);
		ParticleSystem.MainModule main = smoke.AddComponent<ParticleSystem>().main;
		main.startLifetime = 1f;
		DestroyAfterParticles after = smoke.AddComponent<DestroyAfterParticles>();
		after.particles = smoke.GetComponent<ParticleSystem>();
		smoky.AddComponent<DestroyWhenOffScreen>();
		Host.Run(0.5f);
		Assert.False(plain == null || smoky == null);
		// While the object is on screen, the particle hand-off stays disabled.
		Assert.False(after.enabled);

		plain.transform.position = new Vector3(0, 0, -10);
		smoky.transform.position = new Vector3(0, 0, -10);
		Host.Frame();
		Assert.True(plain == null);
		Assert.False(smoky == null);
		// Behind the camera, the plain object goes at once, while the one with particles enables
		// DestroyAfterParticles and stops its particles.
		Assert.True(after.enabled);
		Assert.False(after.particles.isPlaying);
		Host.Run(0.8f);
		Assert.False(smoke == null);
		Host.Run(0.3f);
		// Smoke with a lifetime of 1 s is still there at 0.8 s and gone by 1.1 s, and the parent
		// goes with it.
		Assert.True(smoke == null);
		Assert.True(smoky == null);
	}

	[Fact]
	public void EventOnMouseDownInvokesItsEvent()
	{
		Host.Reset();
		GameObject go = new GameObject("Button3D");
		go.AddComponent<BoxCollider>();
		EventOnMouseDown click = go.AddComponent<EventOnMouseDown>();
		click.message = new UnityEvent();
		int clicks = 0;
		click.message.AddListener(() => clicks++);
		Host.Frame();
		// The engine sends OnMouseDown when the mouse is pressed over the collider.
		go.SendMessage("OnMouseDown");
		go.SendMessage("OnMouseDown");
		// Each OnMouseDown invokes the event once.
		Assert.Equal(2, clicks);
	}

	[Fact]
	public void CollisionPrinterLogsHitsAndClicks()
	{
		Host.Reset();
		ZalmeRaScene.Box("Floor", Vector3.zero, new Vector3(10, 1, 10));
		GameObject ball = ZalmeRaScene.Body("Ball", new Vector3(0, 2, 0));
		ball.AddComponent<CollisionPrinter>();
		string landing = ZalmeRaScene.Printed(() => Host.Run(1f));
		// The ball falls onto the floor, and the hit is logged with both names.
		Assert.Contains("Ball Hit Collider Floor", landing);
		// While it rests on the floor each step logs the contact again.
		string resting = ZalmeRaScene.Printed(() => Host.Run(0.1f));
		Assert.Contains("Ball Hit Collider Floor", resting);

		Collider2D pickup = new GameObject("Pickup").AddComponent<Collider2D>();
		string messages = ZalmeRaScene.Printed(() =>
		{
			ball.SendMessage("OnTriggerEnter2D", pickup);
			ball.SendMessage("OnMouseDown");
		});
		// The trigger line and the mouse line are printed in the order the messages were sent.
		Assert.Equal(new[] { "Ball Hit 2D Trigger Pickup", "Mouse Pressed: Ball" }, messages.Trim().Split(Environment.NewLine));
	}

	[Fact]
	public void FaceSceneCameraTurnsWithTheCamera()
	{
		Host.Reset();
		Camera camera = ZalmeRaScene.MainCamera();
		camera.transform.position = new Vector3(3, 4, -10);
		camera.transform.rotation = Quaternion.Euler(20, 45, 0);
		GameObject sign = new GameObject("Sign");
		sign.transform.position = new Vector3(1, 2, 3);
		sign.AddComponent<FaceSceneCamera>();
		Host.Frame();
		ZalmeRaScene.Near(camera.transform.forward, sign.transform.forward);
		// The sign copies the camera's rotation, matching both forward and up, instead of turning
		// toward the camera's position.
		ZalmeRaScene.Near(camera.transform.up, sign.transform.up);
	}

	[Fact]
	public void ObjectDebuggerLabelsFollowTheirObjects()
	{
		Host.Reset();
		Camera camera = ZalmeRaScene.MainCamera();
		GameObject bubble = ZalmeRaScene.Prefab("Bubble", typeof(GUIText), typeof(ObjectLabel));
		// Labels are copied from this prefab.
		ObjectDebugger.infoBubble = bubble.GetComponent<ObjectLabel>();
		GameObject cow = new GameObject("Cow");
		cow.transform.position = new Vector3(0, 0, 10);
		ObjectDebugger.Log(cow, "health 5", 0);
		ObjectDebugger.Log(cow, "walking", 1);
		Host.Frame();
		ObjectLabel label = UnityEngine.Object.FindObjectsOfType<ObjectLabel>().Single(l => l.target == cow.transform);
		// Each Log fills the line at its index, and each line ends with a newline.
		Assert.Equal("health 5\nwalking\n", label.GetComponent<GUIText>().text);
		// The label sits at the viewport point one unit above the object.
		Assert.Equal(camera.WorldToViewportPoint(new Vector3(0, 1, 10)), label.transform.position);

		// Later lines replace theirs; the label clamps to the screen when asked.
		ObjectDebugger.Log(cow, "health 4", 0);
		label.clampToScreen = true;
		cow.transform.position = new Vector3(100, 0, 10);
		Host.Frame();
		Assert.Equal("health 4\nwalking\n", label.GetComponent<GUIText>().text);
		// The object is far to the right, so clamping holds the label at x 0.95.
		Assert.Equal(0.95f, label.transform.position.x, 3);

		// The label goes with its object; logging the object's successor makes a new one.
		UnityEngine.Object.Destroy(cow);
		Host.Run(0.1f);
		Assert.True(label == null);
		GameObject calf = new GameObject("Calf");
		ObjectDebugger.Log(calf, "born", 3);
		Host.Frame();
		ObjectLabel second = UnityEngine.Object.FindObjectsOfType<ObjectLabel>().Single(l => l.target == calf.transform);
		// Logged at index 3, the text is just "born\n", so the unset lines before it add nothing.
		Assert.Equal("born\n", second.GetComponent<GUIText>().text);
	}
}

public class ArrowPoolTests
{
	[Fact]
	public void ArrowsFlyFromTheShooterAndTheOldestIsReused()
	{
		Host.Reset();
		GameObject arrowPrefab = ZalmeRaScene.Prefab("Arrow", typeof(Arrow));
		ArrowManager manager = new GameObject("Arrows").AddComponent<ArrowManager>();
		manager.arrowPrefab = arrowPrefab;
		// At most two arrows exist at once; once both are in use, the oldest is reused.
		manager.maxActiveArrows = 2;
		ZalmeRaScene.Box("Wall", new Vector3(5, 0, 0), new Vector3(1, 10, 10));
		Host.Frame();

		manager.ShootArrow(new Vector3(0, 1, 0), Quaternion.LookRotation(Vector3.right), 30f);
		Arrow first = UnityEngine.Object.FindObjectsOfType<Arrow>().Single();
		Assert.Equal(new Vector3(0, 1, 0), first.transform.position);
		Host.Frame();
		// One frame carries the arrow a unit along +x, and gravity has already started to lower
		// it.
		Assert.Equal(1f, first.transform.position.x, 2);
		Assert.True(first.transform.position.y < 1f);
		Host.Run(0.5f);
		Assert.False(first.flying);
		// It stops at x 4.5, the near face of the unit-thick wall centred at 5.
		Assert.Equal(4.5f, first.transform.position.x, 2);

		manager.ShootArrow(new Vector3(0, 1, 20), Quaternion.LookRotation(Vector3.forward), 30f);
		Host.Frame();
		// Firing the second arrow leaves the first where it landed.
		Assert.Equal(4.5f, first.transform.position.x, 2);
		manager.ShootArrow(new Vector3(0, 1, -20), Quaternion.LookRotation(Vector3.back), 30f);
		Arrow[] arrows = UnityEngine.Object.FindObjectsOfType<Arrow>();
		Assert.Equal(2, arrows.Length);
		Assert.True(first.flying);
		// With both arrows in use, the third shot takes the oldest one and moves it to the new
		// start.
		Assert.Equal(new Vector3(0, 1, -20), first.transform.position);

		// A destroyed arrow's slot gets a new arrow when its turn comes.
		Arrow second = arrows.Single(a => a != first);
		UnityEngine.Object.Destroy(second.gameObject);
		Host.Frame();
		manager.ShootArrow(new Vector3(0, 1, 40), Quaternion.LookRotation(Vector3.forward), 30f);
		Arrow third = UnityEngine.Object.FindObjectsOfType<Arrow>().Single(a => a != first);
		Assert.True(third.flying);
		// The destroyed arrow's place is filled by a new arrow.
		Assert.Equal(new Vector3(0, 1, 40), third.transform.position);
		manager.ShootArrow(new Vector3(0, 1, 60), Quaternion.LookRotation(Vector3.forward), 30f);
		// The next shot again reuses first, now the oldest, and the count stays at two.
		Assert.Equal(new Vector3(0, 1, 60), first.transform.position);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Arrow>().Length);
	}
}
