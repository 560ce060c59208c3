// Stand-in for Cinemachine written for this project, not Cinemachine's code: the virtual camera's
// lens, its noise component, and a Follow target that it keeps centred.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineComponentBase { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain, m_FrequencyGain;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
        public Transform Follow;
        [NonSerialized] private readonly List<CinemachineComponentBase> stages = new List<CinemachineComponentBase>();

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            var stage = new T();
            stages.Add(stage);
            return stage;
        }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => stages.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Each live camera jumps straight onto its Follow target's x and y every frame, whatever
        /// components it has; in Cinemachine, following depends on the camera's Body component.
        /// </summary>
        internal static void FollowTargets()
        {
            foreach (var cam in PlayerLoop.Live<CinemachineVirtualCamera>().Where(c => c.Follow != null))
                cam.transform.position = new Vector3(cam.Follow.position.x, cam.Follow.position.y, cam.transform.position.z);
        }
    }
}
