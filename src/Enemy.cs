/*
 * Controls one enemy that walks along a point path with iTween, then closes on the target and
 * plays its Hit clip, while GameConstants flags pause, slow or freeze its animations. Start finds
 * the player's FPS component, clones three Timer objects and puts the enemy at the path start.
 * Update then advances pathPercentage each frame. HitMe and decreaseHealth handle being shot: kill
 * counts, the health bar and the death clip. The first child holds the animated model, and an
 * object named enemyhealth is expected under this one.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {
	protected Component[] rigidbodies; //rigidbodys
 	protected Component[] sphereColliders; //spherecollider
	protected Area enemyArea;
	private EnemyFiring fireEnable;
	public bool gotShot;
	protected Area.AreaType areaType;
	public Transform target_fps;
	protected FPS player;
	public GameObject weapon;
	private bool isDead = false;
	public float fireRate = 0.1f;
	private bool findCollider;
	public float StartBeginTime = 2F;
	private float localScaleX = 1f;
	public bool isHeadshotLocked;
	public bool displayStats;
	
	private GameObject blastAudio;
	public bool isHit = false;
	
	public bool isReachedOnPathEnd = false;
	public bool isHitInHead;
	protected float stateValue;
	public float speed = 0.0015f;
	/// <summary>
	/// Progress along paths, from 0 to 1, used by iTween's PutOnPath and PointOnPath; it is clamped
	/// to 1 at the end.
	/// </summary>
	private float pathPercentage = 0f;
	int pointCount  = 6;
	float pathLength = 20f;
	float pointDeviation = 3f;
	public int pathNo_ = 0;
	public Vector3[] paths;
	protected GameObject timerPrefab;
	private Timer zombieFireEffect;
	private Timer zombieOnPath;
	protected Timer timer;
	public float enemyTotalHealth = 6f;
	/// <summary>
	/// Index of the next point in paths that moveDeer will move to.
	/// </summary>
	private int subPathNum;
	private Vector3[] selectedPath;
	private bool wasPaused = false;
	
	public GameObject enemyHealthBar;
	public float enemyCurrentHealth;
	public float enemyLife;
	public enum EnemyType
	{
		EnemyInCar,	EnemyStanding, EnemyInJeep
	}
	
	public enum CurrentAnimation
	{
		Walk, Idle, Death1, Death2,Hit, firEffect
	}
	
	private bool isBulletHit = false;
	/// <summary>
	/// Static, so it holds the first child of whichever enemy ran Start last; resumeAnimations acts
	/// on that one only.
	/// </summary>
	private static Transform deer;
	private Vector3 deerPos;
	/// <summary>
	/// Position the model is pinned to each frame after a bullet hit, for standing enemies.
	/// </summary>
	private Vector3 deadEnemyPos;
	
	
	public EnemyType enemyType;
	
	public CurrentAnimation currentAnimation_;
	
	
	/// <summary>
	/// Int field that hides Component.tag; DeerMovementScript uses it as an index into its flee
	/// points.
	/// </summary>
	public int tag = 0;
	public string animationName;
	
	private RaycastHit hit;
	public bool attackOnStop;
	public bool isPlayerFiring;
	void Start()
	{
		enemyCurrentHealth = enemyTotalHealth;
		//all initialization according to the situation goes here
		isReachedOnPathEnd = false;
		// target_fps must be assigned before Start runs, since it is read here first.
		targetPosition = target_fps.transform.position;
		
		deer = this.transform.GetChild(0);
		// The Timer-tagged object is the template that CreateTimer clones, so it has to be found
		// before any timer is made.
		timerPrefab = GameObject.FindGameObjectWithTag("Timer");
		weapon = GameObject.Find(GameConstants.SelectedWeaponName);
		player = weapon.GetComponent<FPS>();
		
		zombieFireEffect = CreateTimer(2);
		zombieOnPath = CreateTimer(2);
		
		rigidbodies = GetComponentsInChildren<Rigidbody>();
		sphereColliders = GetComponentsInChildren<SphereCollider>();
		// Making the child bodies kinematic keeps physics from moving them.
		for (int i = 0; i < rigidbodies.Length; i++) {
			rigidbodies[i].rigidbody.isKinematic = true;
		}
		timer = CreateTimer(1);
		
		animationName = currentAnimation_.ToString();
		
		if(animationName == "Walk")
		{
			transform.GetChild(0).animation[animationName].speed = 1.1f;
		}
		if(animationName == "Idle")
		{
			transform.GetChild(0).animation[animationName].speed = 1.1f;
		}
		transform.GetChild(0).animation.Play(currentAnimation_.ToString());
		transform.LookAt(target_fps);
		
		// Puts the enemy at percentage 0, the start of its path.
		iTween.PutOnPath(this.gameObject, paths, 0);
	}
	
	public string GetAnimation()
	{
		// Returns the Animation component's default clip, which need not be the clip now playing.
		return this.transform.GetChild(0).animation.clip.name;
	}
	
	void  OnDrawGizmos ()
	{
		
	}
	
	private void PlaceCharacter()
	{
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(this.transform.GetChild(0).position, Vector3.down, out hit))
		{
		}
		
	}
	
	public void EnableEnemyCamera()
	{
		transform.GetChild(1).gameObject.SetActive(true);
	}
	
	public void HitMe()
	{
			// Only the first call counts. isHit blocks further kills and also stops Update's
			// movement branch and EnemyFiring.
			if(!isHit)
			{
				isHit = true;
				GameConstants.totalKills++;
				// The kill total is written to PlayerPrefs and saved at once.
				PlayerPrefs.SetInt("TotalKills",GameConstants.totalKills);
				PlayerPrefs.Save();
				player.SetTotalKills(GameConstants.totalKills);
				
				if(animationName == "Run Loop" || animationName == "Jump")
				{
					//play crash sound
					GameConstants.isSlowMotionBullet = false;
					transform.GetChild(0).animation.Stop();
					// Negating the model's x scale mirrors it for the run_death clip.
					transform.GetChild(0).localScale = new Vector3(-(transform.GetChild(0).localScale.x),transform.GetChild(0).localScale.y, transform.GetChild(0).localScale.z);
					transform.GetChild(0).animation.Play("run_death");
					animationName = "run_death";
					Debug.Log("Animation Name1" + transform.GetChild(0).animation.clip.name);
					isBulletHit = true;
					if(!GameConstants.wasHeadShot)
					{
						GameObject redDeer = transform.GetChild(0).FindChild("RedDeer").gameObject;
						redDeer.transform.renderer.material.mainTexture = (Texture) Resources.Load("Images/deerwounded", typeof(Texture));
						GameConstants.wasHeadShot = false;
					}
				}
				else
				{
					GameConstants.isSlowMotionBullet = false; 
					
					isBulletHit = true;
					// A headshot plays Death2 and a body shot plays Death1, both at double speed;
					// the headshot flag is reset after use.
					if(GameConstants.wasHeadShot)
					{
						// Saved so that Update can hold the model here while the death clip plays.
						deadEnemyPos = transform.GetChild(0).position;
						gameObject.transform.Find("enemyhealth").gameObject.SetActive(false);
						transform.GetChild(0).animation["Death2"].speed = 2f;
						transform.GetChild(0).animation.Play("Death2");
						animationName = "Death2";
						GameConstants.wasHeadShot = false;
					}
					else	
					{
						deadEnemyPos = transform.GetChild(0).position;
						gameObject.transform.Find("enemyhealth").gameObject.SetActive(false);
						transform.GetChild(0).animation["Death1"].speed = 2f;
						transform.GetChild(0).animation.Play("Death1");
						animationName = "Death1";
					}
					
				}
			}
	}
	
	private IEnumerator runDeathAnim()
	{
		yield return new WaitForSeconds(0.1f);
		if(enemyType == EnemyType.EnemyStanding)
		{
			Debug.Log("death animation");
			transform.GetChild(0).animation.Play("Death1");
			animationName = "death1";
		}
	}
	
	public void DeerAnimationEvent(int animIndex)
	{
		// Called through DeerAnimationScript from animation events. Indices 1 and 2 both switch to
		// Death1 and pin the model; 3 does nothing.
		if(animIndex == 1)
		{
			//play deer falling animation
			deadEnemyPos = transform.GetChild(0).position;
			GameConstants.isSlowMotionBullet = false;
			transform.GetChild(0).animation.Stop();
			transform.GetChild(0).animation.Play("Death1");
			isBulletHit = true;
		}
		else if(animIndex == 2)
		{
			GameConstants.isSlowMotionBullet = false;
			deadEnemyPos = transform.GetChild(0).position;
			transform.GetChild(0).animation.Stop();
			transform.GetChild(0).animation.Play("Death1");
			isBulletHit = true;
		}
		else if(animIndex == 3)
		{
		}
	}
	
	void Update()
	{
		// Movement runs only while the enemy is alive, the game runs with firing enabled and no
		// objective is shown. The else-if chain below handles, in order, pause, slow motion and
		// game over.
		if(!isHit  &&  !GameConstants.isGamePaused && !GameConstants.isGameOver && GameConstants.isFireEnabled  && !GameConstants.isShowingObjective)
		{
			if(currentAnimation_ == CurrentAnimation.Walk || currentAnimation_ == CurrentAnimation.Idle)
			{
				// Faces the point one tenth of the path ahead of the current position.
				transform.LookAt(iTween.PointOnPath(paths, pathPercentage + 0.1f));
				
				if(!isHit && !isReachedOnPathEnd)
				{
					// A scene object tagged Area is looked up every frame and must exist.
					Area area = GameObject.FindGameObjectWithTag("Area").GetComponent<Area>();
					iTween.PutOnPath(this.gameObject, paths, pathPercentage);
						// The enemy advances only while the player is firing or the area's
						// zombiePath flag is set; otherwise it stays in place.
						if(isPlayerFiring && !area.zombiePath)
						{
							if(!gotShot)
							{
								transform.GetChild(0).animation.Play("Walk");
								transform.GetChild(0).animation["Walk"].speed = 1.1f;
								
								// With the default speed of 0.0015, progress grows by 0.0015 per
								// second, so a full path takes about 667 seconds.
								pathPercentage += speed * Time.deltaTime;
							}
							else if(gotShot)
							{
								// While gotShot is set, progress stops and FireEffect plays until
								// zombieOnPath toggles; then gotShot clears and walking resumes.
								zombieOnPath.StartTimer();
								transform.GetChild(0).animation.Play("FireEffect");
								animationName = "FireEffect";
									
								if(zombieOnPath.Toggle())
								{
									zombieOnPath.Stop();
									gotShot = false;
								}
							}
						}
						else if (area.zombiePath)
						{
							if(!gotShot)
							{
								transform.GetChild(0).animation.Play("Walk");
								transform.GetChild(0).animation["Walk"].speed = 1.1f;
								
								pathPercentage +=  speed * Time.deltaTime ;
							}
							else if(gotShot)
							{
								zombieOnPath.StartTimer();
								transform.GetChild(0).animation.Play("FireEffect");
								animationName = "FireEffect";
									
								if(zombieOnPath.Toggle())
								{
									zombieOnPath.Stop();
									gotShot = false;
								}
							}
						}
				}
				
				// Clamping to 1 sets isReachedOnPathEnd, which stops the path movement above.
				if(pathPercentage >= 1)
				{
					pathPercentage = 1f;
					isReachedOnPathEnd = true;
				}
				if(isReachedOnPathEnd)
				{
					transform.LookAt(new Vector3(target_fps.position.x + 1, target_fps.position.y - 2, target_fps.position.z));
					// Random.Range with ints excludes the maximum, so the stop distance is 3 or 4,
					// drawn anew each frame.
					if(Vector3.Distance(target_fps.position, transform.position) <= UnityEngine.Random.Range(3,5))
					{
						// findCollider is never cleared here, so once the enemy is in range the
						// forward walk below stops for good.
						findCollider = true;
						if(!gotShot)
						{
							transform.GetChild(0).animation.Play("Hit");
							transform.GetChild(0).animation["Hit"].speed = 1f;
							animationName = "Hit";
						}
						else if(gotShot)
						{
							
							zombieFireEffect.StartTimer();
							transform.GetChild(0).animation.Play("FireEffect");
							animationName = "FireEffect";
							
							if(zombieFireEffect.Toggle())
							{
								zombieFireEffect.Stop();
								gotShot = false;
							}
						}
					}	
					if(!findCollider)
					{
					 	// Walks forward at 2 units per second until within range.
					 	transform.Translate(Vector3.forward * 2 * Time.deltaTime);
					}
					
				}
				
				// Restores normal speed once after a pause, because the paused branch set every
				// state to 0.
				if(wasPaused)
				{	
					wasPaused = false;
					foreach (AnimationState state in transform.GetChild(0).animation) 
					{
	       					state.speed = 1.0f;
	       				}
				}
			}
			
			PlaceCharacter();
			
		}
		else if(!GameConstants.isShowingObjective && GameConstants.isFireEnabled  && GameConstants.isGamePaused)
		{
			// Animations freeze, and wasPaused tells the running branch to restore them later.
			foreach (AnimationState state in transform.GetChild(0).animation) 
			{
				state.speed = 0f;
			}
			
			wasPaused = true;
		}
		else if(GameConstants.isSlowMotionBullet)
		{
			//Zombie Slow Motion when bullet is fired
			
			foreach (AnimationState state in transform.GetChild(0).animation) 
			{
				state.speed = 0.1f;
			}
		}
		else if(GameConstants.isGameOver)
		{
			foreach (AnimationState state in transform.GetChild(0).animation) 
			{
				state.speed = 0f;
			}
		}
		else
		{
			Animation enemyAnimation = transform.GetChild(0).animation;
			// Reached when isHit is set or no earlier case applies. Standing enemies whose
			// animationName does not start with Death return to speed 1.
			if(enemyType == EnemyType.EnemyStanding && !animationName.StartsWith("Death"))
			{
				foreach (AnimationState state in enemyAnimation) 
				{
					state.speed = 1f;
				}
			}
		}
		
		// Runs whatever the state above, so a hit standing enemy's model stays at deadEnemyPos
		// every frame.
		if (isBulletHit && enemyType == EnemyType.EnemyStanding) 
		{
			GameObject currDeer = transform.GetChild(0).gameObject;
			currDeer.transform.position = deadEnemyPos;
		}
	}
	
	// The cloned timers are scene objects of their own, so they go with the enemy.
	void OnDestroy()
	{
		Destroy(zombieFireEffect.gameObject);
		Destroy(zombieOnPath.gameObject);
		Destroy(timer.gameObject);
	}
	
	public static void resumeAnimations()
	{
		// Needs at least one Enemy to have run Start, because that is where deer is set.
		Animation  enemyAnimation = deer.animation;
		foreach (AnimationState state in enemyAnimation) 
		{
			state.speed = 1f;
		}
	}
	
	public void moveDeer()
	{
		// Each call tweens to paths[subPathNum] at speed 10 and chains to itself through
		// oncomplete. When subPathNum equals len - 2, the callback becomes destroyDeer instead.
		// With 5 points, it visits points 0 to 3 and is destroyed after reaching point 3.
		int len = paths.Length;
		print("path size is " + len);
		string method;
		method = "moveDeer";
		
		if(subPathNum == len - 2)
		{
			method = "destroyDeer";
		}
		Vector3 nextMove = paths[subPathNum];
		subPathNum ++;
		iTween.MoveTo(gameObject, iTween.Hash("position", nextMove, "speed",  10f, "easetype", iTween.EaseType.linear, "oncomplete", method, "oncompletetarget",gameObject));
	}
	
	public void destroyDeer()
	{
		Debug.Log("deer destroy");
		Destroy(gameObject, 0);
	}
	
	/// <summary>
	/// Takes no arguments, so it hides object.GetType when called through an Enemy reference, and
	/// returns areaType.
	/// </summary>
	public Area.AreaType GetType()
	{
		return areaType;
	}
	
	public void SetType(Area.AreaType t)
	{
		areaType = t;
	}
	
	public void SetArea(Area a)
	{
		enemyArea = a;
	}
	
	public Area GetArea()
	{
		return enemyArea;
	}
	
	public void SetPlayer(FPS p)
	{
		player = p;
	}
	
	public FPS GetPlayer()
	{
		return player;
	}
	
	public float GetHealth()
	{
		return enemyCurrentHealth;
	}
	
	public void decreaseHealth()
	{
		// A body shot subtracts SelectedWeaponKillPower, and a headshot sets health to 0. The
		// bar's x scale is 1 minus the lost fraction. Example: total 6 and power 2 give health 4,
		// enemyLife 1/3 and a scale of about 0.67.
		if(!isHit && !GameConstants.wasHeadShot)
		{
			enemyCurrentHealth -= GameConstants.SelectedWeaponKillPower;
			enemyLife = 1 - (enemyCurrentHealth/enemyTotalHealth);
			// Clamp01 keeps the scale between 0 and 1 if health drops below zero.
			enemyHealthBar.transform.localScale = new Vector3(Mathf.Clamp01(localScaleX - enemyLife), enemyHealthBar.transform.localScale.y, enemyHealthBar.transform.localScale.z);
		}
		if(GameConstants.wasHeadShot)
		{
			enemyCurrentHealth = 0.0f;
			enemyLife = 1 - (enemyCurrentHealth/enemyTotalHealth);
			enemyHealthBar.transform.localScale = new Vector3(Mathf.Clamp01(localScaleX - enemyLife), enemyHealthBar.transform.localScale.y, enemyHealthBar.transform.localScale.z);
		}
	}
	
	public void SetPathPoints(Vector3[] p)
	{
		// Ignored once the enemy is hit; otherwise it also activates the enemy and lowers the Walk
		// clip speed by 0.3.
		if(!isHit)
		{
			paths = p;	
			transform.gameObject.SetActive(true);
			transform.GetChild(0).animation["Walk"].speed -= 0.3f;	
		}
	}
	
	public void SetPathNo(int pno)
	{
		pathNo_ = pno;
	}
	public int GetPathNo()
	{
		return pathNo_;
	}
	
	public void Pause()
	{
	
	}
	
	public void Resume()
	{
	
	}
	
	private Timer CreateTimer(int delay_){
        // Clones the template found in Start at the origin; OnDestroy removes the clones.
        GameObject timerObject = (GameObject) Instantiate(timerPrefab, Vector3.zero, Quaternion.identity);
        Timer timerScript = (Timer) timerObject.GetComponent("Timer");
        timerScript.SetTimeDuration(delay_);
        return timerScript;
    }
	
	private Vector3 targetPosition;
	private Vector3[] path;
	private Vector3 rootPosition;
	private GameObject particle;
}
