// Stand-in of Unity's Input System InputBinding (UnityEngine.InputSystem), written for this project's scripts; not Unity's code.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        internal InputBinding(string name, string path, string action, string interactions, bool isComposite, bool isPartOfComposite)
        {
            this.name = name;
            this.path = path;
            this.action = action;
            this.interactions = interactions;
            this.isComposite = isComposite;
            this.isPartOfComposite = isPartOfComposite;
        }

        public string name { get; }
        public string path { get; }
        /// <summary>
        /// This stub has no binding overrides, so this is always the path. Unity returns the
        /// override path when one is set.
        /// </summary>
        public string effectivePath => path;
        public string action { get; }
        public bool isComposite { get; }
        public bool isPartOfComposite { get; }

        internal string interactions { get; }

        /// <summary>
        /// Builds the text from the path itself, for example "&lt;Keyboard&gt;/leftShift" gives
        /// "Left Shift". Unity takes display names from the control layouts instead.
        /// </summary>
        public string ToDisplayString()
        {
            if (isComposite)
                return name ?? string.Empty;
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            string control = path;
            if (control.StartsWith("<"))
            {
                int end = control.IndexOf('>');
                control = end < 0 ? control : control.Substring(end + 1);
            }

            List<string> words = new();
            foreach (string segment in control.Split('/'))
            {
                StringBuilder word = new();
                foreach (char c in segment)
                {
                    if (char.IsUpper(c) && word.Length > 0)
                    {
                        words.Add(word.ToString());
                        word.Clear();
                    }
                    word.Append(word.Length == 0 ? char.ToUpperInvariant(c) : c);
                }
                if (word.Length > 0)
                    words.Add(word.ToString());
            }
            return string.Join(" ", words);
        }
    }
}
