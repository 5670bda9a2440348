/*
 * A plain stand-in for the engine and its packages, not the engine: 2D bodies and colliders, the
 * animator, sprites, and the uGUI, TextMeshPro, Cinemachine and Input System members that the
 * game's scripts use. Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        Vector2? moveTo;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        /// <summary>Takes effect at the next physics step.</summary>
        public void MovePosition(Vector2 target) => moveTo = target;

        internal void Step()
        {
            position = moveTo ?? position + velocity * Time.deltaTime;
            moveTo = null;
        }
    }

    /// <summary>A rectangle of the given size around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds => new Bounds(transform.position, new Vector3(size.x, size.y, 0));
    }

    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>Keeps the parameters that the scripts set; every clip lasts clipLength, which the start sets.</summary>
    public class Animator : Behaviour
    {
        public float clipLength;
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && value is true;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = clipLength };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
            {
                try { listener(); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;

            /// <summary>The start's input: a context that holds the control's value.</summary>
            public CallbackContext(object value) => this.value = value;

            public T ReadValue<T>() where T : struct => (T)value;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;

        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public UnityEngine.Transform Follow;
    }

    public class CinemachineConfiner : UnityEngine.Behaviour
    {
        public UnityEngine.Collider2D m_BoundingShape2D;
    }
}
