/*
 * Builds the game's scene in code and then drives it the way the engine would. BuildScene creates
 * timers, the player's weapon object and a bare player transform. It also adds one zombie with
 * firing effects, a herd of two deer, a path follower and a GUI demo. Main steps 2400 frames and
 * prints the zombie's and the deer's state every five seconds of game time, then lists the last
 * frame's GUI draws. The tests call BuildScene too, so its numbers, names and child order are what
 * they check.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the game's scene in code with Unity's own calls, then steps
/// the frame loop at 60 frames a second and prints what the scripts did.
/// </summary>
public class Program {
	public static void BuildScene()
	{
		new GameObject("Timer") { tag = "Timer" }.AddComponent<Timer>();
		new GameObject("fireTimer") { tag = "fireTimer" }.AddComponent<Timer>();
		// The player's FPS object is named by GameConstants.SelectedWeaponName, so Main and the
		// tests find it through that setting rather than a literal.
		new GameObject(GameConstants.SelectedWeaponName).AddComponent<FPS>();
		// The player is a bare transform at (0, 2, 0), given to every enemy as target_fps; the
		// tests expect the zombie to stop 2.9 to 5 units from it.
		Transform player = new GameObject("Player").transform;
		player.position = new Vector3(0, 2, 0);
		new GameObject("Area") { tag = "Area" }.AddComponent<Area>().zombiePath = true;
		
		// A zombie that walks its path to the player and fires.
		GameObject zombie = new GameObject("Zombie");
		GameObject model = Child(zombie, "Model", Vector3.zero);
		model.AddComponent<Animation>();
		model.AddComponent<Rigidbody>();
		// Model must stay the zombie's first child and Camera its second, because the tests reach
		// them with GetChild(0) and GetChild(1).
		Child(zombie, "Camera", Vector3.zero).SetActive(false);
		Enemy enemy = zombie.AddComponent<Enemy>();
		enemy.enemyHealthBar = Child(zombie, "enemyhealth", Vector3.up * 2);
		enemy.target_fps = player;
		enemy.enemyType = Enemy.EnemyType.EnemyStanding;
		enemy.speed = 0.1f;
		enemy.paths = new[] { new Vector3(0, 0, 40), new Vector3(10, 0, 30), new Vector3(0, 0, 12) };
		EnemyFiring firing = zombie.AddComponent<EnemyFiring>();
		firing.prefab_fireEffect = Child(zombie, "FireEffect", Vector3.zero);
		firing.rightFireMuzzel = Child(zombie, "RightMuzzle", Vector3.zero);
		firing.leftFireMuzzel = Child(zombie, "LeftMuzzle", Vector3.zero);
		firing.fireAudio = Child(zombie, "FireAudio", Vector3.zero);
		firing.fireAudio.AddComponent<AudioSource>();
		
		// A herd of two deer that walk in, and flee when startDeerRunning is sent.
		DeerMovementScript herd = new GameObject("Herd").AddComponent<DeerMovementScript>();
		herd.deers = new Transform[2];
		herd.fleePoint = new Transform[2];
		herd.movePos = new[] { new Vector3(-20, 0, 20), new Vector3(-16, 0, 24) };
		for(int i = 0; i < 2; i++)
		{
			GameObject deer = new GameObject("Deer" + i) { tag = "Deer" };
			GameObject deerModel = Child(deer, "Model", Vector3.zero);
			deerModel.AddComponent<Animation>();
			deerModel.AddComponent<Rigidbody>();
			deerModel.AddComponent<DeerAnimator>();
			deerModel.AddComponent<DeerAnimationScript>();
			Child(deerModel, "RedDeer", Vector3.zero).AddComponent<Renderer>();
			Enemy deerEnemy = deer.AddComponent<Enemy>();
			deerEnemy.tag = i;
			deerEnemy.target_fps = player;
			deerEnemy.currentAnimation_ = Enemy.CurrentAnimation.Hit;
			deerEnemy.paths = new[] { new Vector3(-40, 0, i * 4), new Vector3(-30, 0, 10), new Vector3(-20, 0, 30), new Vector3(-10, 0, 50) };
			herd.deers[i] = deer.transform;
			herd.fleePoint[i] = new GameObject("FleePoint" + i).transform;
			// Flee points land at (-60, 0, 40) and (-60, 0, 45), 5 units apart per deer.
			herd.fleePoint[i].position = new Vector3(-60, 0, 40 + i * 5);
		}
		
		// An object following the path through pathObject's children.
		GameObject pathObject = new GameObject("PathPoints");
		Child(pathObject, "Point0", Vector3.zero);
		Child(pathObject, "Point1", new Vector3(40, 0, 0));
		Child(pathObject, "Point2", new Vector3(40, 0, 40));
		Child(pathObject, "Point3", new Vector3(80, 0, 40));
		new GameObject("Follower").AddComponent<CustomPath>().pathObject = pathObject;
		
		Demo demo = new GameObject("Demo").AddComponent<Demo>();
		demo.background = new Texture2D(1024, 768) { name = "background" };
		demo.button = new Texture2D(128, 64) { name = "button" };
	}
	
	/// <summary>
	/// Sets the parent before the position. The parent setter keeps the world position, and the
	/// position setter then stores an offset from the parent. So the child ends at the parent's
	/// position plus the offset, e.g. enemyhealth at (0, 2, 0) over a zombie at the origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.position = parent.transform.position + position;
		return child;
	}
	
	public static void Main()
	{
		BuildScene();
		Enemy zombie = GameObject.Find("Zombie").GetComponent<Enemy>();
		EnemyFiring firing = zombie.GetComponent<EnemyFiring>();
		FPS player = GameObject.Find(GameConstants.SelectedWeaponName).GetComponent<FPS>();
		// 2400 frames of 1/60 s are 40 seconds of game time; every 300th frame, so each 5 seconds,
		// prints two lines.
		for(int frame = 1; frame <= 60 * 40; frame++)
		{
			PlayerLoop.Step(1f / 60);
			if(frame % (60 * 5) == 0)
			{
				Console.WriteLine("t=" + Time.time.ToString("F1") + "s zombie at " + zombie.transform.position + " playing " + zombie.GetAnimation()
					+ ", burst shots " + firing.toggleCount + ", player health " + player.health);
				Console.WriteLine("  deer at " + GameObject.Find("Deer0").transform.position + " and " + GameObject.Find("Deer1").transform.position
					+ ", follower at " + GameObject.Find("Follower").transform.position);
			}
		}
		// GUI.drawn is cleared before each frame's OnGUI, so this lists only the draws of the
		// final frame.
		foreach(var (rect, texture) in GUI.drawn)
			Console.WriteLine("Demo drew " + texture.name + " at " + rect);
	}
}
