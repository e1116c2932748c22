using UnityEngine;

namespace Jalrinor.Components
{
    public static class ComponentHelper
    {
        /// <summary>The object's T, added when it has none.</summary>
        public static T Get<T>(GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }
}
