// Stand-in for Unity's Animator: nothing animates; parameters and triggers are held.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly HashSet<string> _triggers = new HashSet<string>();

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }
    }
}
