/*
 * Emits image particles. Each full second that accumulates, it creates emissionRate copies of the
 * prefab as children. Each copy gets a random spot within spawnRange around the centre, a random
 * upward speed, rotation, lifetime, start colour and size, plus the shared end colour and
 * over-lifetime settings. Each particle then animates and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quavibex
{
    public class UIParticleSystem : MonoBehaviour
    {
        [SerializeField] private UIParticle particlePrefab;
        [SerializeField] private Color[] startColors;
        [SerializeField] private Color endColor;
        [SerializeField] private Color colorOverLifetime;
        /// <summary>
        /// startLifetime, startSpeed and startSize hold a minimum in x and a maximum in y for
        /// Random.Range.
        /// </summary>
        [SerializeField] private Vector2 startLifetime = new Vector2(5, 5);
        [SerializeField] private Vector2 startSpeed = new Vector2(0, 1);
        [SerializeField] private Vector2 startSize = new Vector2(1, 4);
        [SerializeField] private Vector2 startRotation = new Vector2(0, 80);
        /// <summary>
        /// This value is subtracted from the top of the start-speed range, so a negative value
        /// widens it upward.
        /// </summary>
        [SerializeField] private float gravityModifier = -2;
        [SerializeField] private int emissionRate = 2;
        [SerializeField] private Vector2 spawnRange = new Vector2(200, 200);
        [SerializeField] private Vector2 velocityOverLifetime = new Vector2(1.2f, 0);
        [SerializeField] private Vector2 sizeOverLifetime = new Vector2(0, 1);

        List<UIParticle> particles = new List<UIParticle>();
        /// <summary>
        /// Both vectors are reused for every spawn. Only position x and y and moveVector y are ever
        /// set, so the other components stay zero.
        /// </summary>
        Vector3 position = Vector3.zero;
        Vector3 moveVector = Vector3.zero;
        float currentDuration;

        void Update()
        {
            currentDuration += Time.deltaTime;
            // Leftover time carries over. For example, 1.3 s spawns one batch and keeps 0.3 s. A
            // single 2.5 s frame still spawns only one batch and leaves 1.5 s for the next frame.
            if (currentDuration < 1.0f)
            {
                return;
            }
            currentDuration -= 1.0f;
            for (int i = 0; i < emissionRate; ++i)
            {
                Spawn();
            }
        }

        private void Spawn()
        {
            position.x = Random.Range(-spawnRange.x / 2, spawnRange.x / 2);
            position.y = Random.Range(-spawnRange.y / 2, spawnRange.y / 2);

            // With the defaults, the range is 0 to 1 - (-2) = 3 units per frame upward.
            moveVector.y = Random.Range(startSpeed.x, startSpeed.y - gravityModifier);

            var obj = Instantiate(particlePrefab) as UIParticle;
            // SetParent keeps the world position, and then the next line overwrites the local
            // position.
            obj.transform.SetParent(transform);
            obj.transform.localPosition = position;
            obj.MoveVector = moveVector;
            // The rotation is 0 to 80 degrees around the z axis.
            obj.Quaternion = Quaternion.AngleAxis(Random.Range(0, 80), Vector3.forward);
            obj.MaxLifetime = Random.Range(startLifetime.x, startLifetime.y);
            // The int overload of Random.Range excludes its upper bound, so the index stays in
            // range. startColors must not be empty.
            obj.StartColor = startColors[Random.Range(0, startColors.Length)];
            obj.EndColor = endColor;
            obj.StartSize = Random.Range(startSize.x, startSize.y);
            obj.VelocityOverLifetime = velocityOverLifetime;
            obj.ColorOverLifetime = colorOverLifetime;
            obj.SizeOverLifeTime = sizeOverLifetime;
            // Initialize must run last, because it reads the Quaternion and StartColor set above.
            obj.Initialize();
        }
    }
}
