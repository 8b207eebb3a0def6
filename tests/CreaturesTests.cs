using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class CreaturesTests : GameTest
{
	readonly ITestOutputHelper output;
	public CreaturesTests(ITestOutputHelper o) { output = o; }

	[Fact]
	public void Probe()
	{
		SignIn();
		var cam = Make<Camera>();
		var sfx = Make<sfxManager>(s => s.gameObject.AddComponent<AudioSource>());
		var pc = Make<playerControls>(p => {
			p.gameObject.tag = "Player";
			p.gameObject.AddComponent<CharacterController>();
			p.cam = cam.transform;
			var w = p.gameObject.AddComponent<playerWeapons>();
			w.cam = cam.transform;
			w.animator = p.gameObject.AddComponent<Animator>();
			w.weapons = new[] { new playerWeapons.weapon { name = "Pistol", gun = new GameObject("gun"), playerPref = "pistolWeapon" } };
		});
		Frames(10);
		foreach (var l in EngineHost.log) output.WriteLine(l.type + ": " + l.message);
	}
}
