/*
 * Runs xUnit checks of the game's scripts on the stub engine. Each test rebuilds
 * Program.BuildScene's scene through Reset, steps 1/60 s frames with Frames, then asserts
 * positions, animation names, clip speeds and shared flags. Scene adds one frame first, so every
 * script has had Start and one Update before a test acts. The helpers reach an enemy's model as
 * its first child and read the speed of every clip state its Animation holds. Expected values are
 * traced from BuildScene's numbers, so changing its paths, speeds or child order changes these
 * tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene, Time and GameConstants are static: the tests run one at a time, each on a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests {
	static void Frames(float seconds)
	{
		// Rounds to whole frames: 1.9 s is 114 steps and 1f/60 is one step, so each named time is
		// met to within half a frame.
		for(int i = 0; i < Math.Round(seconds * 60); i++)
			PlayerLoop.Step(1f / 60);
	}
	
	static void Reset()
	{
		// Clear empties the scene, coroutines, GUI draws and clock and reseeds Random. The flags
		// below are static and reset by hand. GameConstants.totalKills and PlayerPrefs are not
		// reset, so the kill test compares with the count it finds.
		PlayerLoop.Clear();
		GameConstants.isFireEnabled = true;
		GameConstants.isGamePaused = GameConstants.isGameOver = GameConstants.isShowingObjective = false;
		GameConstants.isSlowMotionBullet = GameConstants.wasHeadShot = false;
		Program.BuildScene();
	}
	
	// A new scene after its first frame; returns the zombie.
	static Enemy Scene()
	{
		Reset();
		Frames(1f / 60);
		return Get("Zombie");
	}
	
	static Enemy Get(string name) => GameObject.Find(name).GetComponent<Enemy>();
	/// <summary>
	/// Child 0 is the Model object that BuildScene adds first to the zombie and to each deer.
	/// </summary>
	static Animation Clips(Enemy enemy) => enemy.transform.GetChild(0).animation;
	/// <summary>
	/// Only clips that were played or indexed have a state; an empty array passes any Assert.All.
	/// </summary>
	static float[] Speeds(Enemy enemy) => Clips(enemy).Cast<AnimationState>().Select(s => s.speed).ToArray();
	static FPS Player() => GameObject.Find(GameConstants.SelectedWeaponName).GetComponent<FPS>();
	/// <summary>
	/// The distance must be strictly below within; a failure prints both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float within = 0.1f) => Assert.True(Vector3.Distance(expected, actual) < within, expected + " != " + actual);
	
	[Fact]
	public void EnemyWalksItsPathThenStopsNearThePlayerPlayingHit()
	{
		Enemy zombie = Scene();
		Near(zombie.paths[0], zombie.transform.position);
		Frames(5);
		// Halfway by path length after five seconds, walking, and facing the point at 0.6 along
		// the path.
		Near(iTween.PointOnPath(zombie.paths, 0.5f), zombie.transform.position);
		Assert.Equal("Walk", zombie.GetAnimation());
		Vector3 ahead = iTween.PointOnPath(zombie.paths, 0.6f) - zombie.transform.position;
		Near(ahead / ahead.magnitude, zombie.transform.forward, 0.05f);
		Frames(15);
		float distance = Vector3.Distance(zombie.target_fps.position, zombie.transform.position);
		Assert.Equal("Hit", zombie.GetAnimation());
		// After 20 s it plays Hit within 2.9 to 5 units of the player at (0, 2, 0), and two more
		// seconds leave it exactly where it stopped.
		Assert.InRange(distance, 2.9f, 5f);
		Vector3 stopped = zombie.transform.position;
		Frames(2);
		Assert.Equal(stopped, zombie.transform.position);
	}
	
	[Fact]
	public void OutsideAZombieAreaEnemyWalksOnlyWhilePlayerFires()
	{
		Enemy zombie = Scene();
		// With zombiePath off, the zombie waits in place until isPlayerFiring is set, then covers
		// more than 3 units in a second.
		GameObject.Find("Area").GetComponent<Area>().zombiePath = false;
		Vector3 start = zombie.transform.position;
		Frames(1);
		Near(start, zombie.transform.position);
		zombie.isPlayerFiring = true;
		Frames(1);
		Assert.True(Vector3.Distance(start, zombie.transform.position) > 3);
	}
	
	[Fact]
	public void ShotEnemyPlaysFireEffectUntilItsTimerThenWalksOn()
	{
		Enemy zombie = Scene();
		Frames(1);
		zombie.gotShot = true;
		Vector3 shotAt = zombie.transform.position;
		// 1.9 s after the shot it still plays FireEffect where it was hit; by 2.1 s gotShot is
		// cleared, and by 3.1 s it walks from that spot.
		Frames(1.9f);
		Assert.Equal("FireEffect", zombie.GetAnimation());
		Near(shotAt, zombie.transform.position);
		Frames(0.2f);
		Assert.False(zombie.gotShot);
		Frames(1);
		Assert.Equal("Walk", zombie.GetAnimation());
		Assert.NotEqual(shotAt, zombie.transform.position);
		
		// Near the player it goes back to Hit.
		Frames(20);
		zombie.gotShot = true;
		Frames(1);
		Assert.Equal("FireEffect", zombie.GetAnimation());
		// 2.1 s after this shot gotShot is cleared and it plays Hit, not Walk.
		Frames(1.1f);
		Assert.False(zombie.gotShot);
		Assert.Equal("Hit", zombie.GetAnimation());
	}
	
	[Fact]
	public void SharedFlagsSetClipSpeedsAndStopMovement()
	{
		Enemy zombie = Scene();
		Vector3 before = zombie.transform.position;
		GameConstants.isGamePaused = true;
		Frames(1);
		Assert.All(Speeds(zombie), s => Assert.Equal(0f, s));
		Assert.Equal(before, zombie.transform.position);
		// Called while paused, this sets Deer1's clips back to 1, but the zombie's stay at 0 until
		// a frame runs unpaused.
		Enemy.resumeAnimations();
		Assert.All(Speeds(Get("Deer1")), s => Assert.Equal(1f, s));
		Assert.All(Speeds(zombie), s => Assert.Equal(0f, s));
		GameConstants.isGamePaused = false;
		Frames(1f / 60);
		Assert.All(Speeds(zombie), s => Assert.Equal(1f, s));
		
		GameConstants.isFireEnabled = false;
		// With firing disabled, slow-motion bullets give speed 0.1. Game over gives 0. Showing the
		// objective keeps speed 1 but holds the zombie still.
		GameConstants.isSlowMotionBullet = true;
		Frames(1f / 60);
		Assert.All(Speeds(zombie), s => Assert.Equal(0.1f, s));
		GameConstants.isSlowMotionBullet = false;
		GameConstants.isGameOver = true;
		Frames(1f / 60);
		Assert.All(Speeds(zombie), s => Assert.Equal(0f, s));
		GameConstants.isGameOver = false;
		GameConstants.isFireEnabled = true;
		GameConstants.isShowingObjective = true;
		before = zombie.transform.position;
		Frames(1);
		Assert.All(Speeds(zombie), s => Assert.Equal(1f, s));
		Assert.Equal(before, zombie.transform.position);
	}
	
	[Fact]
	public void BodyShotTakesWeaponPowerAndHeadShotTakesAllHealth()
	{
		Enemy zombie = Scene();
		zombie.decreaseHealth();
		// A body shot takes SelectedWeaponKillPower, 2, leaving 4, and the bar's x scale is 4/6 =
		// 2/3, so full health is 6; the head shot then takes all that is left.
		Assert.Equal(4f, zombie.GetHealth());
		Assert.Equal(2f / 3, zombie.enemyHealthBar.transform.localScale.x, 4);
		GameConstants.wasHeadShot = true;
		zombie.decreaseHealth();
		Assert.Equal(0f, zombie.GetHealth());
		Assert.Equal(0f, zombie.enemyHealthBar.transform.localScale.x);
	}
	
	[Fact]
	public void KillIsCountedOnceSavedAndPlaysTheBodyShotDeath()
	{
		Enemy zombie = Scene();
		int kills = GameConstants.totalKills;
		zombie.HitMe();
		// The second HitMe on the dead zombie must add no kill.
		zombie.HitMe();
		Assert.Equal(kills + 1, GameConstants.totalKills);
		Assert.Equal(kills + 1, PlayerPrefs.GetInt("TotalKills"));
		Assert.Equal(kills + 1, Player().totalKills);
		// No active object named enemyhealth may remain right after the kill.
		Assert.Null(GameObject.Find("enemyhealth"));
		Assert.Equal("Death1", zombie.GetAnimation());
		Assert.Equal(2f, Clips(zombie)["Death1"].speed);
		
		// The dead model stays where it fell.
		Transform model = zombie.transform.GetChild(0);
		Vector3 fell = model.position;
		// A unit upward is undone within one frame.
		model.position += Vector3.up;
		Frames(1f / 60);
		Assert.Equal(fell, model.position);
	}
	
	[Fact]
	public void HeadShotKillsWithDeath2AndARunningDeerDiesMirroredWoundedOnlyByABodyShot()
	{
		Enemy zombie = Scene();
		GameConstants.wasHeadShot = true;
		zombie.HitMe();
		Assert.Equal("Death2", zombie.GetAnimation());
		Assert.False(GameConstants.wasHeadShot);
		
		Enemy deer = Get("Deer0");
		// animationName is set directly to choose the case. Run Loop with a body shot gives
		// run_death, an x scale of -1 and the deerwounded texture. Jump with a head shot gives
		// run_death and no texture.
		deer.animationName = "Run Loop";
		deer.HitMe();
		Transform model = deer.transform.GetChild(0);
		Assert.Equal("run_death", deer.GetAnimation());
		Assert.Equal(-1f, model.localScale.x);
		Assert.Equal("deerwounded", model.Find("RedDeer").renderer.material.mainTexture.name);
		
		Enemy headShotDeer = Get("Deer1");
		headShotDeer.animationName = "Jump";
		GameConstants.wasHeadShot = true;
		headShotDeer.HitMe();
		Assert.Equal("run_death", headShotDeer.GetAnimation());
		Assert.Null(headShotDeer.transform.GetChild(0).Find("RedDeer").renderer.material.mainTexture);
	}
	
	[Fact]
	public void DeerAnimationEventsReachTheEnemy()
	{
		Scene();
		// SendMessage reaches every script on the model that has DeerAnimationEvent: event 1 gives
		// Death1, 3 gives Hit, 2 gives Death1.
		GameObject.Find("Deer0").transform.GetChild(0).gameObject.SendMessage("DeerAnimationEvent", 1);
		Assert.Equal("Death1", Get("Deer0").GetAnimation());
		GameObject model = GameObject.Find("Deer1").transform.GetChild(0).gameObject;
		model.SendMessage("DeerAnimationEvent", 3);
		Assert.Equal("Hit", Get("Deer1").GetAnimation());
		model.SendMessage("DeerAnimationEvent", 2);
		Assert.Equal("Death1", Get("Deer1").GetAnimation());
	}
	
	[Fact]
	public void MoveDeerWalksPathLegsAtSpeed10AndDestroysAtTheSecondToLastPoint()
	{
		Scene();
		Enemy deer = Get("Deer0");
		// Deer0's path starts at (-40, 0, 0) with legs of 14.14 and 22.36 units. At 10 units a
		// second it is 10 along after 1 s and about 0.86 into the second leg after 1.5 s. It
		// passes the second-to-last point at 36.5 units, about 3.65 s, so the check at 3.8 s finds
		// it gone.
		deer.moveDeer();
		Frames(1f / 60);
		Near(deer.paths[0], deer.transform.position);
		Frames(1);
		Assert.Equal(10f, Vector3.Distance(deer.paths[0], deer.transform.position), 0);
		Frames(0.5f);
		Near(deer.paths[1] + (deer.paths[2] - deer.paths[1]) * (0.8f / 22.36f), deer.transform.position, 0.3f);
		Frames(2.3f);
		Assert.Null(GameObject.Find("Deer0"));
	}
	
	[Fact]
	public void SetPathPointsGivesALiveEnemyANewPathAndEnableEnemyCameraShowsIt()
	{
		Enemy zombie = Scene();
		zombie.gameObject.SetActive(false);
		Vector3[] path = { Vector3.zero, Vector3.forward };
		// SetPathPoints keeps the same array, reactivates the inactive enemy and sets Walk's speed
		// to 0.8; once the enemy is dead, a new path is ignored.
		zombie.SetPathPoints(path);
		Assert.Same(path, zombie.paths);
		Assert.True(zombie.gameObject.activeSelf);
		Assert.Equal(0.8f, Clips(zombie)["Walk"].speed, 4);
		zombie.EnableEnemyCamera();
		// Child 1 is the Camera that BuildScene creates inactive.
		Assert.True(zombie.transform.GetChild(1).gameObject.activeSelf);
		zombie.HitMe();
		zombie.SetPathPoints(new Vector3[0]);
		Assert.Same(path, zombie.paths);
	}
	
	[Fact]
	public void EnemyFiresABurstAfterItsStartDelayAndStopsWhenHit()
	{
		Enemy zombie = Scene();
		EnemyFiring firing = zombie.GetComponent<EnemyFiring>();
		// Counts the frames in which the effect and both muzzles are active together.
		int Flashes(float seconds)
		{
			int count = 0;
			for(int i = 0; i < seconds * 60; i++)
			{
				PlayerLoop.Step(1f / 60);
				if(firing.prefab_fireEffect.activeSelf && firing.rightFireMuzzel.activeSelf && firing.leftFireMuzzel.activeSelf)
					count++;
			}
			return count;
		}
		// None in the first 1.9 s, 11 with the fire audio over the next 19.9 s, one more in 2.4 s,
		// and none in 12 s once hit.
		Assert.Equal(0, Flashes(1.9f));
		Assert.False(firing.fireAudio.audio.isPlaying);
		Assert.Equal(11, Flashes(19.9f));
		Assert.True(firing.fireAudio.audio.isPlaying);
		Assert.Equal(1, Flashes(2.4f));
		zombie.HitMe();
		Assert.Equal(0, Flashes(12));
	}
	
	[Fact]
	public void EachBurstRollsWhetherThePlayerIsDamaged()
	{
		// No frame is stepped, so no script's Start has run when the settings below change.
		Reset();
		EnemyFiring firing = Get("Zombie").GetComponent<EnemyFiring>();
		firing.totalBulletToFire = 0;
		firing.StartTimeDelay = 0.5f;
		Player().health = 1000;
		Frames(2 + 20 * 1.5f);
		// Each hit costs damagePerHit, 10, so lost health counts the hits. Clear reseeds Random,
		// so the count repeats between runs. The range only asks that some bursts, but not all of
		// about twenty, did damage.
		float hits = (1000 - Player().health) / 10;
		Assert.InRange(hits, 1, 19);
	}
	
	[Fact]
	public void PlayerDamageEndsTheGameAndFreezesEnemies()
	{
		Enemy zombie = Scene();
		Player().DoDamage();
		Assert.Equal(90f, Player().health);
		// 100 - 10 = 90 is still alive; nine more hits reach 0 and set isGameOver.
		Assert.False(GameConstants.isGameOver);
		for(int i = 0; i < 9; i++)
			Player().DoDamage();
		Assert.True(GameConstants.isGameOver);
		Vector3 before = zombie.transform.position;
		Frames(1);
		Assert.Equal(before, zombie.transform.position);
		Assert.All(Speeds(zombie), s => Assert.Equal(0f, s));
	}
	
	[Fact]
	public void HerdStopsDeerAndWalksEachToItsPlaceThenFleesWhenAlerted()
	{
		Scene();
		DeerMovementScript herd = GameObject.Find("Herd").GetComponent<DeerMovementScript>();
		Enemy deer = Get("Deer0");
		Assert.False(Clips(deer).isPlaying);
		// From its first path point: 28.28 units at 2 a second.
		Frames(7.07f);
		Near((deer.paths[0] + herd.movePos[0]) / 2, deer.transform.position);
		Frames(7.1f);
		Near(herd.movePos[0], deer.transform.position);
		
		herd.doAlert = true;
		herd.gameObject.SendMessage("startDeerRunning");
		Assert.False(herd.doAlert);
		// Up to the 3 s mark the deer stays at its place.
		Frames(2.9f);
		Near(herd.movePos[0], deer.transform.position);
		// 44.7 units at 10 a second, after 3 seconds.
		Frames(0.1f + 2.24f);
		Near((herd.movePos[0] + herd.fleePoint[0].position) / 2, deer.transform.position, 0.3f);
		Frames(4);
		Near(herd.fleePoint[0].position, deer.transform.position);
		Near(herd.fleePoint[1].position, Get("Deer1").transform.position);
	}
	
	[Fact]
	public void CustomPathMovesAlongThePathObjectsChildrenAt40AndStops()
	{
		Scene();
		Transform follower = GameObject.Find("Follower").transform;
		// Scene's frame and these 59 make one second, which at 40 units a second is the 40-unit
		// first leg. 1.5 s more give 100 units, 20 along the third leg, and after 2 s the end at
		// 120 units is held exactly.
		Frames(59f / 60);
		Near(new Vector3(40, 0, 0), follower.position);
		Frames(1.5f);
		Near(new Vector3(40, 0, 40) + new Vector3(20, 0, 0), follower.position);
		Frames(2);
		Assert.Equal(new Vector3(80, 0, 40), follower.position);
	}
	
	[Fact]
	public void DemoDrawsBackgroundAndButtonScaledToTheScreen()
	{
		Scene();
		var (background, button) = (GUI.drawn[0], GUI.drawn[1]);
		Assert.Equal("background", background.texture.name);
		Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), background.rect);
		Assert.Equal("button", button.texture.name);
		// Design sizes scale by 1280/1024 = 1.25 and 720/768 = 0.9375, so the button becomes 160 x
		// 60 at x 100.
		Assert.Equal(new Rect(80f * Screen.width / 1024, 0, 128f * Screen.width / 1024, 64f * Screen.height / 768), button.rect);
	}
	
	[Fact]
	public void RigidbodiesOfEnemiesAndDeerModelsAreKinematic()
	{
		Enemy zombie = Scene();
		Assert.True(zombie.transform.GetChild(0).rigidbody.isKinematic);
		GameObject deerModel = new GameObject("DeerModel");
		deerModel.AddComponent<Rigidbody>();
		deerModel.AddComponent<DeerAnimator>();
		// This model has no Enemy, yet its rigidbody is kinematic after one frame.
		Frames(1f / 60);
		Assert.True(deerModel.rigidbody.isKinematic);
	}
}
