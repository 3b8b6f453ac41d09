/*
 * Checks the scene components one at a time. Each test builds bare GameObjects with Add, sets a
 * component's fields or calls its setup method, and then advances the simulated clock with
 * Host.Wait or Host.Step. It then asserts on transforms, renderers, private fields or the shared
 * log. Some tests change static state, such as Time.timeScale and CallBackObj.bLevelSlide, that
 * outlives the test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scene components, run by the host.
public class ComponentsTest : GameTest
{
	/// <summary>
	/// The position is set before T is added, so the component is created on an object that is
	/// already in place. The defaults put it at the origin.
	/// </summary>
	static T Add<T>(string name, float x = 0, float y = 0) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// The bounds are inclusive: Near(90, x, 2) accepts 88 to 92. Without a tolerance the default
	/// is 0.3.
	/// </summary>
	static void Near(float want, float got, float tol = 0.3f)
	{
		Assert.InRange(got, want - tol, want + tol);
	}

	[Fact]
	public void MoveScriptMovesThereAndBackAndSpins()
	{
		// The platform starts at x = 5 with mx 10 and mtime 1, so after one second it is near 15
		// and after two it is back near 5.
		MoveScript m = Add<MoveScript>("platform", 5);
		m.mx = 10;
		m.mtime = 1;
		MoveScript b = Add<MoveScript>("pfBaddieRotate", 1, 2);
		b.gameObject.AddComponent<Renderer>();
		// A quarter turn over rtime 1 gives about 90° on z after one second (0.25 × 360). The
		// baddie keeps its position and its renderer ends up disabled.
		b.rotateZ = 0.25f;
		b.rtime = 1;
		Host.Wait(1);
		Near(15, m.transform.position.x);
		Assert.Equal(0, m.transform.eulerAngles.z);
		Near(90, b.transform.eulerAngles.z, 2);
		Assert.Equal(new Vector3(1, 2, 0), b.transform.position);
		Assert.False(b.renderer.enabled);
		Host.Wait(1);
		Near(5, m.transform.position.x);
	}

	[Fact]
	public void WobbleScalesThereAndBack()
	{
		Wobble w = Add<Wobble>("w");
		w.init(2, 3, 1, 1);
		// The extra 0.05 s gives the scale time to settle at (2, 3, 1) before it heads back to
		// one.
		Host.Wait(1.05f);
		Assert.True(Vector3.Distance(new Vector3(2, 3, 1), w.transform.localScale) < 0.1f);
		Host.Wait(1);
		Assert.True(Vector3.Distance(Vector3.one, w.transform.localScale) < 0.1f);
	}

	[Fact]
	public void ShroomWobbleStopsAfterSecondCompletion()
	{
		ShroomWobble s = Add<ShroomWobble>("shroom");
		BoxCollider c = s.gameObject.AddComponent<BoxCollider>();
		// The collider starts off and must stay off while the wobble runs. After 0.5 s in all it
		// is back on, no iTween remains, and the scale is within 0.05 of one.
		c.enabled = false;
		s.init(1.2f, 0.8f, 1, 0.2f);
		s.Wobble();
		Host.Wait(0.25f);
		Assert.False(c.enabled);
		Assert.NotEqual(Vector3.one, s.transform.localScale);
		Host.Wait(0.25f);
		Assert.True(c.enabled);
		Assert.Empty(s.GetComponents<iTween>());
		Assert.True(Vector3.Distance(Vector3.one, s.transform.localScale) < 0.05f);
	}

	[Fact]
	public void SimpleRotateTurnsSetAxesUnlessPaused()
	{
		SimpleRotate r = Add<SimpleRotate>("r");
		r.z = 1;
		r.speed = 90;
		Host.Wait(1);
		Near(90, r.transform.eulerAngles.z, 2);
		Assert.Equal(0, r.transform.eulerAngles.x);
		// A time scale of 0 freezes the spin, so the angle after another second is still about 90
		// (speed 90 about z).
		Time.timeScale = 0;
		Host.Wait(1);
		Near(90, r.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void MoveUVTextureScrollsWithTime()
	{
		MoveUVTexture m = Add<Renderer>("bg").gameObject.AddComponent<MoveUVTexture>();
		Host.Wait(2);
		// An offset of 0.1 after 2 s means the texture scrolls about 0.05 per second.
		Near(0.1f, m.renderer.material.mainTextureOffset.x, 0.002f);
	}

	[Fact]
	public void BouncyStarsDropAlongTheArc()
	{
		GameObject star = new GameObject("star");
		BouncyStars b = Add<BouncyStars>("bouncy");
		b.setBouncyStars(star, 3, 8, 10, 10, 20, 45, 1);
		b.DropStars();
		Host.Wait(0.5f);
		Vector3[] at = Objects("pfStar").Select(g => g.transform.position).OrderBy(p => p.x).ToArray();
		Assert.Equal(3, at.Length);
		Vector3 prev = new Vector3(10, 10);
		foreach (Vector3 p in at)
		{
			// The expected arc starts at (10, 10), taking 20 as the speed and 45 as the angle.
			// Both components are 20·cos 45° ≈ 14.142, so t = (x − 10)/14.142 and y = 10 + 14.142t
			// − 10t², which is a gravity of 20.
			float t = (p.x - 10) / 14.142f;
			Near(10 + 14.142f * t - 10 * t * t, p.y, 0.05f);
			// Stars sorted by x must be more than 8 apart, in x or in y, from the previous star or
			// from the start point.
			Assert.True(Mathf.Max(p.x - prev.x, Mathf.Abs(p.y - prev.y)) > 8);
			prev = p;
		}
	}

	[Fact]
	public void BouncyStarsBounceKeepsNinetyPercent()
	{
		// The floor box is 100 × 2 × 10 at the origin. The star starts at (0, 5) going straight up
		// at 20, and jumpVel is private, so it is read by reflection.
		new GameObject("floor").AddComponent<BoxCollider>().transform.localScale = new Vector3(100, 2, 10);
		BouncyStars b = Add<BouncyStars>("bouncy");
		b.setBouncyStars(new GameObject("star"), 2, 8, 0, 5, 20, 90, 1);
		b.DropStars();
		var vel = typeof(BouncyStars).GetField("jumpVel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Host.Wait(0.3f);
		Assert.Equal(20f, vel.GetValue(b));
		Host.Wait(0.3f);
		// After the bounce the speed is 20 × 0.9 = 18.
		Near(18, (float)vel.GetValue(b), 0.01f);
	}

	[Fact]
	public void BaddieFollowsItsTarget()
	{
		GameObject t = new GameObject("target");
		t.transform.position = new Vector3(10, 0, 0);
		Baddie b = Add<Baddie>("baddie");
		b.setBaddie(t, 0.5f, 0, 0);
		Host.Step();
		// One step moves the baddie 0.5 toward the target along +x. Facing +x gives a yaw of
		// Atan2(1, 0) = 90°.
		Assert.Equal(new Vector3(0.5f, 0, 0), b.transform.position);
		Near(90, b.transform.eulerAngles.y, 0.01f);
		Host.Wait(1);
		// After a second it sits exactly on the target, with no overshoot.
		Assert.Equal(t.transform.position, b.transform.position);
	}

	[Fact]
	public void UIViewportMapsCornersToRect()
	{
		Camera src = Add<Camera>("src");
		UIViewport v = Add<UIViewport>("view");
		v.sourceCamera = src;
		v.topLeft = new GameObject("tl").transform;
		v.topLeft.position = new Vector3(-7.5f, 5, 0);
		v.bottomRight = new GameObject("br").transform;
		Host.Step();
		// The source camera's view must span x −7.5..7.5 and y −5..5, as the expected rect
		// implies. Then (−7.5, 5) maps to viewport (0, 1) and the origin to (0.5, 0.5), which is
		// the top-left quarter.
		Assert.Equal(new Rect(0, 0.5f, 0.5f, 0.5f), v.camera.rect);
		Assert.Equal(0.5f, v.camera.orthographicSize);
	}

	[Fact]
	public void WaitAndScoreTickFollowTime()
	{
		Wait w = Add<Wait>("wait");
		Host.Step();
		// Waiting is still true at 0.45 s and false by 0.55 s, so the 0.5 s limit falls between
		// the two checks.
		w.Start(0.5f);
		Host.Wait(0.45f);
		Assert.True(w.bWaiting());
		Host.Wait(0.1f);
		Assert.False(w.bWaiting());
		ScoreTick st = new ScoreTick(0, 100, 50);
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			st.Update();
		}
		// Counting from 0 to 100 gives about 50 after 60 frames. It reaches exactly 100 and sets
		// bFin only after the extra frames.
		Near(50, st.score, 1);
		Assert.False(st.bFin);
		Host.Wait(0.1f);
		for (int i = 0; i < 70; i++)
		{
			Host.Step();
			st.Update();
		}
		Assert.Equal(100, st.score);
		Assert.True(st.bFin);
		// A start already past the end jumps to the end value and finishes on the first Update.
		st = new ScoreTick(10, 5, 1);
		st.Update();
		Assert.Equal(5, st.score);
		Assert.True(st.bFin);
	}

	[Fact]
	public void CallBackEndsTheLevelSlide()
	{
		CallBackObj.bLevelSlide = true;
		Add<CallBackObj>("cb").SendMessage("CompleteLevelSlide");
		Assert.False(CallBackObj.bLevelSlide);
		// The handler clears the static flag and also writes that assignment into the log.
		Assert.Contains("bLevelSlide = false;", log.ToString());
	}

	[Fact]
	public void DemoButtonsSpinAndStop()
	{
		tk2dDemoButtonController d = Add<tk2dDemoButtonController>("demo");
		d.SendMessage("SpinLeft");
		Host.Wait(0.5f);
		float a = d.transform.eulerAngles.y;
		Assert.NotEqual(0, a);
		d.SendMessage("SpinRight");
		Host.Wait(0.5f);
		// Spinning right for as long as it spun left brings the angle back to 0 modulo 360. After
		// StopSpinning the angle stays put.
		Near(0, d.transform.eulerAngles.y % 360, 0.01f);
		d.SendMessage("StopSpinning");
		Host.Wait(0.5f);
		Near(0, d.transform.eulerAngles.y % 360, 0.01f);
	}

	[Fact]
	public void DemoReloadReloadsTheLevel()
	{
		Load("L07");
		GameObject go = Add<tk2dDemoReloadController>("reload").gameObject;
		go.SendMessage("Reload");
		Host.Step();
		Assert.Equal("L07", Application.loadedLevelName);
		// The level reloads under the same name, and the reload object is destroyed, which == null
		// reports for Unity objects.
		Assert.True(go == null);
	}

	[Fact]
	public void TestProbeLogsWhatLiesBelow()
	{
		Add<_Test_>("probe", 0, 10);
		Add<BoxCollider>("floor", 0, 7);
		Host.Step();
		// The probe at y 10 logs the collider below it and the gap to its top. A unit box centred
		// at 7 tops out at 7.5, giving 10 − 7.5 = 2.5.
		Assert.Equal("floor, 2.5\n", log.ToString());
		GameObject.Find("floor").transform.position = new Vector3(0, 0, 0);
		Host.Step();
		// After the floor moves, the log is unchanged, so the probe reports only once.
		Assert.Equal("floor, 2.5\n", log.ToString());
	}

	[Fact]
	public void UpdateFPSShowsAverageAndColour()
	{
		GUIText txt = Add<GUIText>("fps");
		// Each case runs frames × dt seconds (0.0625, 0.5 and 0.5) and expects 1/dt as the
		// reading. 8 FPS shows red, 16 yellow and 32 green.
		foreach ((float dt, int frames, string text, Color color) in new[] { (0.0625f, 1, "16.00 FPS", Color.yellow), (0.125f, 4, "8.00 FPS", Color.red), (0.03125f, 16, "32.00 FPS", Color.green) })
		{
			for (int i = 0; i < frames; i++)
			{
				Host.Step(dt);
				Utils.UpdateFPS(txt.gameObject);
			}
			Assert.Equal(text, txt.text);
			Assert.Equal(color, txt.material.color);
		}
	}
}
