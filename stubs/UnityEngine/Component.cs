// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Transform and RectTransform: state only; lifecycle runs through Host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject Owner;

        public GameObject gameObject
        {
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner.transform; }
        }

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return Owner.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return Owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Owner.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value)
        {
            Owner.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour behaviour) Host.Refresh(behaviour);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Engine state: which lifecycle messages this behaviour has had.
        internal bool Awoken, Live, Started, Dying;
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            Host.Coroutines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToList()) c.Stop();
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Attach(parent);
            // Only the position is carried over; Unity's worldPositionStays also keeps the world
            // rotation and scale.
            if (worldPositionStays) position = world;
            Host.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            if (_parent != null) _parent.Children.RemoveAll(c => ReferenceEquals(c, this));
            _parent = parent;
            if (parent != null) parent.Children.Add(this);
        }

        public Vector3 position
        {
            // World position is the parents' local positions summed, ignoring their rotation and
            // scale, which Unity applies.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Angles are simply added to the local Euler angles; Unity composes a rotation about
            // the local axes, which differs once more than one axis turns.
            localEulerAngles = localEulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Anchored position is just the local position here, with anchors and pivot ignored;
            // Unity measures it from the anchor reference point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
