// Stand-in for Heavy Duty Inspector: the namespace BaseParameter imports. The game's files use none of
// its attributes, so it holds only [Comment], which like all of them only annotates.
using UnityEngine;

namespace HeavyDutyInspector
{
    public class CommentAttribute : PropertyAttribute
    {
        public readonly string comment;

        public CommentAttribute(string comment)
        {
            this.comment = comment;
        }
    }
}
