// The host's part: the patrol car as a scene holds it (placeholder until written).
using UnityEngine;

namespace Example
{
    public static class Car
    {
        /// <summary>Sets up the car under parent at a position; the root is tagged Player.</summary>
        public static S_Car Build(Transform parent, Vector3 position) { throw new System.NotImplementedException(); }
    }
}
