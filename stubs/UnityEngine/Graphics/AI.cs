// Stand-in for Unity's UnityEngine.AI module (navigation), which the scripts import but do not call:
// the namespace holds the agent component only.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour { }
}
