/*
 * Drives an enemy's firing cycle with two cloned Timer objects. After an initial wait, a fast
 * timer shows muzzle flashes and plays sound on each tick. After a burst, there is a chance to
 * damage the player before the long wait restarts. Both timers stop once the Enemy on the same
 * object is hit.
 */
using UnityEngine;

public class EnemyFiring : MonoBehaviour {
	private GameObject prefab_timer;
	public Timer enemyFireTime;
	private Timer FiringTime;
	public int toggleCount;
	public GameObject prefab_fireEffect;
	public GameObject rightFireMuzzel, leftFireMuzzel;
	public GameObject fireAudio;
	public float StartBeginTime = 2F;
	public float StartTimeDelay = 10F, FireTimeDelay = 1f;
	public int totalBulletToFire = 10;
	
	private Enemy enemyScript;
	private int selectedBullet;
	private FPS healthDec;
	// Use this for initialization
	void Start () {
		prefab_timer = GameObject.FindGameObjectWithTag("fireTimer");
		enemyFireTime = CreateTimer(StartBeginTime);
		enemyFireTime.StartTimer();
		FiringTime = CreateTimer(FireTimeDelay);
		enemyScript = transform.GetComponent<Enemy>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(enemyScript.isHit)
		{
			enemyFireTime.Stop();
			FiringTime.Stop();
			
			return;
		}
		// Effects are switched off every frame, so they show only on frames where FiringTime
		// toggles.
		prefab_fireEffect.SetActive(false);
		rightFireMuzzel.SetActive(false);
		leftFireMuzzel.SetActive(false);
		
		if(enemyFireTime.Toggle())
		{
			enemyFireTime.Stop();
			FiringTime.StartTimer();
		}
		
		if(FiringTime.Toggle())
		{

			fireAudio.audio.Play();
			prefab_fireEffect.SetActive(true);
			fireAudio.audio.Play();
			rightFireMuzzel.SetActive(true);
			leftFireMuzzel.SetActive(true);
			
			// toggleCount counts ticks. With totalBulletToFire at 10, a burst shows effects on 11
			// ticks, because the tick that finds 10 also fires.
			if (toggleCount >= totalBulletToFire)
			{
				FiringTime.Stop();
				// The int Random.Range excludes 10, so values 5 to 9 give a one-in-two chance of
				// damage.
				selectedBullet = Random.Range(0, 10);
				if(selectedBullet > 4)
				{
					healthDec = GameObject.Find(GameConstants.SelectedWeaponName).GetComponent<FPS>();
					healthDec.DoDamage();
				}
				enemyFireTime.StartTimer();
				// Waits after the first burst use StartTimeDelay instead of StartBeginTime.
				enemyFireTime.SetTimeDuration(StartTimeDelay);
				toggleCount = 0;
			}
			else
			{
				toggleCount++;
			}
		}
	}
	
	// The cloned timers are scene objects of their own, so they go with the enemy.
	void OnDestroy()
	{
		Destroy(enemyFireTime.gameObject);
		Destroy(FiringTime.gameObject);
	}
	
	private Timer CreateTimer(float delay_)
	{
		GameObject timerObject = (GameObject)Instantiate(prefab_timer, Vector3.zero, Quaternion.identity);
        Timer timerScript = (Timer)timerObject.GetComponent("Timer");
        timerScript.SetTimeDuration(delay_);
        return timerScript;
	}
}
