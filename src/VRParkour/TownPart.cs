/*
 * Fills a town section with random obstacles and bonuses at its marker points and lets the game
 * switch its obstacle colliders on or off. GetEndPosition returns the end marker that
 * GameController uses to join sections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRParkour
{
    public class TownPart : MonoBehaviour
    {
        private const int minObstaclesCount = 4;
        private const int minBonusesCount = 1;

        [SerializeField] private Transform endPos;
        [SerializeField] private List<Transform> obstaclesPoints = new List<Transform>();
        [SerializeField] private List<Transform> bonusesPoints = new List<Transform>();

        [SerializeField] private List<GameObject> obstaclesPrefabs = new List<GameObject>();
        [SerializeField] private List<GameObject> bonusPrefabs = new List<GameObject>();
        private List<Collider> obstacles = new List<Collider>();

        public void SetPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        public Vector3 GetEndPosition()
        {
            return endPos.position;
        }

        public void EnableObstacles(bool enabled)
        {
            foreach (var item in obstacles)
            {
                item.enabled = enabled;
            }
        }

        public void Generate()
        {
            // The int overload of Random.Range excludes the upper bound, so with 8 obstacle points
            // this places 4 to 7 obstacles.
            int obstaclesCount = Random.Range(minObstaclesCount, obstaclesPoints.Count);

            for (int i = 0; i < obstaclesCount; i++)
            {
                var point = obstaclesPoints[Random.Range(0, obstaclesPoints.Count)];
                var obstacle = Instantiate(obstaclesPrefabs[Random.Range(0, obstaclesPrefabs.Count)]);
                obstacle.transform.SetParent(transform);
                obstacle.transform.position = point.position;
                // Removing each used point stops two items from sharing a marker; it also shrinks
                // this instance's serialized list, so later draws only see unused points.
                obstaclesPoints.Remove(point);
                // Only obstacle colliders are tracked here; EnableObstacles switches these and
                // leaves bonuses alone.
                obstacles.Add(obstacle.GetComponent<Collider>());
            }
            // With 3 bonus points this places 1 or 2 bonuses.
            int bonusesCount = Random.Range(minBonusesCount, bonusesPoints.Count);

            for (int i = 0; i < bonusesCount; i++)
            {
                var point = bonusesPoints[Random.Range(0, bonusesPoints.Count)];
                var bonus = Instantiate(bonusPrefabs[Random.Range(0, bonusPrefabs.Count)]);
                bonus.transform.SetParent(transform);
                bonus.transform.position = point.position;
                bonusesPoints.Remove(point);
            }
        }
    }
}
