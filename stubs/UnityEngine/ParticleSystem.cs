// Stand-in for the Unity engine: ParticleSystem (particles emitted, aged and moved as Time goes on; nothing is drawn) and the legacy ParticleEmitter.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public Color startColor;
		}

		public bool enableEmission = true;
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float duration = 5f;
		public bool loop = true;
		public int maxParticles = 1000;

		Particle[] particles = new Particle[0];
		bool playing;
		bool paused;
		float elapsed;
		float pending;
		float lastTime = float.NaN;

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing;
			}
		}

		public int particleCount
		{
			get
			{
				Advance();
				return particles.Length;
			}
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.Advance();
				if (!system.playing)
				{
					system.elapsed = 0f;
					system.pending = 0f;
				}
				system.playing = true;
				system.paused = false;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.Advance();
				system.playing = false;
				system.paused = false;
			}
		}

		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.particles = new Particle[0];
			}
		}

		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (system.isPlaying || system.particles.Length > 0)
				{
					return true;
				}
			}
			return false;
		}

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (restart)
				{
					system.particles = new Particle[0];
					system.elapsed = 0f;
					system.pending = 0f;
				}
				system.playing = true;
				system.Step(t);
				system.playing = false;
				system.paused = true;
				system.lastTime = Time.time;
			}
		}

		public void Emit(int _count)
		{
			List<Particle> list = new List<Particle>(particles);
			for (int i = 0; i < _count && list.Count < maxParticles; i++)
			{
				// Each particle starts at the transform's position and moves along its forward
				// axis at startSpeed. Unity's shape module would spread out their start points and
				// directions.
				list.Add(new Particle { position = transform.position, velocity = transform.forward * startSpeed, lifetime = startLifetime, startLifetime = startLifetime, startColor = startColor });
			}
			particles = list.ToArray();
		}

		public int GetParticles(Particle[] _particles)
		{
			Advance();
			int count = Mathf.Min(_particles.Length, particles.Length);
			System.Array.Copy(particles, _particles, count);
			return count;
		}

		public void SetParticles(Particle[] _particles, int _size)
		{
			List<Particle> list = new List<Particle>();
			for (int i = 0; i < _size && i < _particles.Length; i++)
			{
				if (_particles[i].lifetime > 0f)
				{
					list.Add(_particles[i]);
				}
			}
			particles = list.ToArray();
		}

		List<ParticleSystem> Systems(bool withChildren)
		{
			List<ParticleSystem> list = new List<ParticleSystem>();
			list.Add(this);
			if (withChildren)
			{
				foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (system != this)
					{
						list.Add(system);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Particles age and emit only when a member calls this, by the Time.time that has passed
		/// since the last call. Unity instead updates them every frame.
		/// </summary>
		void Advance()
		{
			float now = Time.time;
			float dt = float.IsNaN(lastTime) || paused ? 0f : now - lastTime;
			lastTime = now;
			if (dt > 0f)
			{
				Step(dt);
			}
		}

		void Step(float _dt)
		{
			List<Particle> list = new List<Particle>();
			foreach (Particle p in particles)
			{
				Particle q = p;
				q.lifetime -= _dt;
				q.position += q.velocity * _dt;
				if (q.lifetime > 0f)
				{
					list.Add(q);
				}
			}
			particles = list.ToArray();
			if (!playing)
			{
				return;
			}
			float active = loop ? _dt : Mathf.Max(0f, Mathf.Min(_dt, duration - elapsed));
			elapsed += _dt;
			if (enableEmission)
			{
				pending += emissionRate * active;
				int count = (int)pending;
				pending -= count;
				Emit(count);
			}
			if (!loop && elapsed >= duration && particles.Length == 0)
			{
				playing = false;
			}
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission = 1f;
		public float maxEmission = 1f;
		public int particleCount;

		public void Emit()
		{
			// Emits the rounded average of minEmission and maxEmission. Unity's legacy emitter
			// picks a random count between the two.
			Emit(Mathf.RoundToInt((minEmission + maxEmission) * 0.5f));
		}

		public void Emit(int _count)
		{
			particleCount += _count;
		}
	}
}
