#pragma warning disable 162

using UnityEngine;

namespace Pathfinding.Util
{
    /// <summary>Used by the pooling system to reset or initialize objects returned by Pool</summary>
    public interface IAstarPooledObject
    {
        /// <summary>
        /// Called when the object is returned to the pool
        /// </summary>
        void OnEnterPool();
    }
}
