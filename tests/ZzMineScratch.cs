using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ZzMineScratch : GameTest
{
	[Fact]
	public void Explore()
	{
		Load("L01");
		Tap("/_CamPowerUp/butPowerUpPlay");
		Player p = Find<Player>("_Flubber_");
		var o = new System.Text.StringBuilder();
		for (int i = 0; i < 30; i++) { Host.Step(); }
		o.AppendLine(p.curState + " " + p.x + "," + p.y);
		Host.SetMouse(true, new Vector3(300, 200, 0)); Host.Step();
		Host.SetMouse(true, new Vector3(360, 300, 0)); Host.Step();
		Host.SetMouse(true, new Vector3(408, 370, 0)); Host.Step();
		o.AppendLine(p.curState + " arcs " + Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Count(g => g.name == "pfArc(Clone)" && g.renderer.enabled));
		Host.SetMouse(false, new Vector3(408, 370, 0));
		for (int i = 0; i < 200; i++) { Host.Step(); o.AppendLine(i + " " + p.curState + " " + p.x + "," + p.y + " dy " + p.dy + " n" + p.nJumps + " s" + p.nStars); if (p.curState == Player.PlayerState.STATE_BREATH_STAND) break; }
		System.IO.File.WriteAllText("/tmp/sc/out.txt", o.ToString() + log);
	}
}
