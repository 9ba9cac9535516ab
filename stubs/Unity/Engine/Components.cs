// Stand-in for the Unity engine (UnityEngine): camera, canvas, animator, audio and line components,
// plain holders of their values (nothing is drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera camera)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    // Keeps the parameters set; nothing is animated.
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName)
        {
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
        }
    }

    // Silent: the play position runs on with the unscaled clock while playing.
    public class AudioSource : Behaviour
    {
        float startedAt;
        float offset;

        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public float time
        {
            // Unlike Unity, where a clip that is not looping stops at its end and isPlaying turns
            // false, here isPlaying stays true and time keeps growing past the clip's length.
            get { return isPlaying ? offset + Time.unscaledTime - startedAt : offset; }
            set
            {
                offset = value;
                startedAt = Time.unscaledTime;
            }
        }

        public void Play()
        {
            if (clip != null)
            {
                isPlaying = true;
                time = 0;
            }
        }

        void OnEnable()
        {
            if (playOnAwake && !isPlaying)
            {
                Play();
            }
        }
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }
}
