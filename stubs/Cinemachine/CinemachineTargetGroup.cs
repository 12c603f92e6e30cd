// Stands in for Cinemachine's CinemachineTargetGroup: the list of weighted targets a camera frames. It only holds
// them.
using System;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>A group of targets with weights and radii.</summary>
    public class CinemachineTargetGroup : MonoBehaviour
    {
        /// <summary>One member of the group.</summary>
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];
    }
}
