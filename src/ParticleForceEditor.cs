/*
 * Plays a particle system, then after attractionTime seconds pulls its live particles toward
 * destinyCoins, releasing them gradually so more move as frames pass. Each particle that reaches
 * the target is killed, plays the attached AudioSource and replays the animator state on the
 * target. A run ends when every particle has arrived, the system dies or Right Shift is pressed;
 * it then restores the cached emission rate and stops and clears the system. Space starts a run
 * only while the system is idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticleForceEditor : MonoBehaviour {

	
	public Camera cameraUI;
	public float timeBetweenParticle = 1f;
	public float particleChageTime = 0.1f;
	public List<ParticleSystem.Particle> poolParticlesMoving = new  List<ParticleSystem.Particle>();

	ParticleSystem.Particle[] _particles;
	ParticleSystem _system;
	public float attractionTime = 0f;
	float attractionForce = 0f;
	float delayBetweenParticles = 0f;
	public float attractionIncrement = 0f;
	public int particlesToMove = 0;
	public int emissionRate = 0;
	int _emissionRate =0;
	public Transform destinyCoins;
	public RectTransform canvasUI;
	public Animator destinyAnimation;
	public string destinyAnimationToPlay;

	/// <summary>
	/// Caches the starting emission rate so it can be restored at the end of a run, which sets
	/// emission to zero.
	/// </summary>
	void Awake ()
	{		
		_system = GetComponent<ParticleSystem>();
		_particles = new ParticleSystem.Particle[_system.particleCount];
		delayBetweenParticles = timeBetweenParticle;
		emissionRate= (int)_system.emissionRate;
		_emissionRate = emissionRate;
	}
	
	void Update () 
	{
		if(!isSystemAlive())
		{
			if(Input.GetKeyDown(KeyCode.Space))
			{
				AbsortionParticlesHandler();
			}
		}
	}

	bool isSystemAlive()
	{		
		if( _system && _system.IsAlive())
		{			
			return true;
		}
		return false;
	}

	public void SetMouseClickOrigin()
	{
		Vector3 _clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);		

		transform.position = _clickPosition;		
	}

	public void SetOriginByTransform(Transform origin)
	{			
		transform.position = origin.position;
	}

	public void SetOriginByTransform(Vector3 origin)
	{			
		transform.position = origin;
	}

	public void AbsortionParticlesHandler()
	{
		if(!isSystemAlive())
		{
			StartCoroutine(AbsortionParticles());
		}
	}

	


	public IEnumerator AbsortionParticles()
	{	
		if(!_system.isPlaying)
		{
				_system.Play();
		}
		
		Vector3 _distance = Vector3.zero;
		Vector3 _normalDirection = Vector3.zero;
		
		yield return new WaitForSeconds(attractionTime);
		// Zeroing emission freezes the set of particles being pulled, so the array sized on the
		// next line matches the live count.
		_system.emissionRate = 0f;		
		_particles = new ParticleSystem.Particle[_system.particleCount];
		if(poolParticlesMoving.Count <= 0)
		{
			poolParticlesMoving = new List<ParticleSystem.Particle>(_particles);
		}
		// Acts as a release counter: particle i moves only while i < movingParticles - 1, so with
		// particlesToMove 3 only indices 0 and 1 move at first.
		int movingParticles = particlesToMove;
		int arrivedParticles = 0;
		int frac = _system.GetParticles(_particles);

		while(_system.isPlaying)
		{
			int count = _system.GetParticles(_particles);
			// Grows by attractionIncrement every frame and is reset only when a run ends, so the
			// pull speeds up during a run.
			attractionForce += attractionIncrement;
			
			for (int i = 0; i < count; i++) 
			{
				
				if (i < movingParticles - 1 )
				{
					_particles[i].position = Vector3.MoveTowards(_particles[i].position, destinyCoins.position, Time.deltaTime * attractionForce);

					// Needs exact coincidence, which MoveTowards gives once the step covers the
					// remaining distance.
					if (Vector3.Distance(destinyCoins.position, _particles[i].position) <= 0F)
					{
						destinyAnimation.speed = 2f;
						destinyAnimation.Play(destinyAnimationToPlay);
						_particles[i].lifetime = 0f;
						arrivedParticles ++;
						GetComponent<AudioSource>().Play();
					}

					if(destinyAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !destinyAnimation.IsInTransition(0))
					{
						destinyAnimation.Rebind();
					}
				}
			}
			if(ParticleTimeChronometer() <= 0)
			{				
				movingParticles ++;				
				delayBetweenParticles = timeBetweenParticle;
			}

			// GetParticles fills a copy, so changed positions and lifetimes take effect only after
			// this write-back.
			_system.SetParticles(_particles, count);
			if(arrivedParticles == _particles.Length || !isSystemAlive()  || Input.GetKeyDown(KeyCode.RightShift))
			{
				attractionForce  = 0;
				_system.emissionRate = _emissionRate;
				_system.Stop();
				_system.Clear();
				destinyAnimation.Play(destinyAnimationToPlay);
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Subtracts particleChageTime per call, not per second; with defaults 1 and 0.1, one more
	/// particle is released every ten frames.
	/// </summary>
	float ParticleTimeChronometer()
	{
		delayBetweenParticles -= particleChageTime;
		return delayBetweenParticles;
	}

	void OnParticleCollision(GameObject other)
	{}

	void PoolController()
	{
		for (int i = poolParticlesMoving.Count -1; i >= 0; i --)
		{
			if (Vector3.Distance(destinyCoins.position, _particles[i].position) <= 0F)
			{
				Debug.LogWarning("Particula " + _particles[i].position.ToString());

				ParticleSystem.Particle _p = poolParticlesMoving.Find((ParticleSystem.Particle x) => 
				{
					return _particles[i].Equals(x);
				});
				
				poolParticlesMoving.Remove(_p);

				if(poolParticlesMoving.Count <= 0)
				{		
					Debug.LogWarning("Parando el sistema de partículas");
					_system.Stop();
					_system.Clear();
					_emissionRate = 15;
					break;
				}
			}
		}
	}
}
