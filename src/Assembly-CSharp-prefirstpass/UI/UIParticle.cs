/*
 * One image particle set up by UIParticleSystem. The spawner fills the public fields and calls
 * Initialize. Each frame, Update then moves the particle, shifts its colour and scales it, and the
 * particle destroys itself once MaxLifetime seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class UIParticle : MonoBehaviour
    {
        [SerializeField] private Image image;
        public Vector3 MoveVector;
        public Vector3 Velocity;
        public Quaternion Quaternion;
        public float MaxLifetime;
        public Color StartColor;
        public Color EndColor;
        public float StartSize;
        public Vector2 VelocityOverLifetime;
        public Color ColorOverLifetime;
        public Vector2 SizeOverLifeTime;

        UIParticleSystem particleSystem;
        float lifeTime;

        public void Initialize()
        {
            lifeTime = 0;
            transform.localRotation = Quaternion;
            image.color = StartColor;
            // Starting at zero scale keeps the particle invisible until the first Update sets its
            // size.
            transform.localScale = Vector3.zero;
        }

        void Update()
        {
            lifeTime += Time.deltaTime;
            // Disabling the component stops further Updates before the deferred Destroy removes
            // the object.
            if (lifeTime > MaxLifetime)
            {
                this.enabled = false;
                Destroy(gameObject);
                return;
            }
            // time is the fraction of life used, from 0 to 1. For example, MaxLifetime 5 and
            // lifeTime 2.5 give 0.5.
            float time = lifeTime / MaxLifetime;
            // With the spawner's default (1.2, 0), the drift goes from -0.6 to 0 across the
            // particle's life.
            Velocity.x = Mathf.Lerp(-VelocityOverLifetime.x / 2, VelocityOverLifetime.y / 2, time);
            Velocity.y = Mathf.Lerp(-VelocityOverLifetime.x / 2, VelocityOverLifetime.y / 2, time);

            // The move is added once per frame and is not scaled by deltaTime, so the distance
            // covered depends on frame rate.
            transform.localPosition += (MoveVector + Velocity);
            // The ColorOverLifetime tint peaks at mid-life through sin. The blend toward EndColor
            // uses time squared, so at half life EndColor has only 25% weight.
            image.color = Color.Lerp(StartColor + (ColorOverLifetime * Mathf.Sin(time * Mathf.PI)), EndColor, time * time);
            transform.localScale = Vector3.one * StartSize * Mathf.Lerp(SizeOverLifeTime.x, SizeOverLifeTime.y, time);
        }
    }
}
