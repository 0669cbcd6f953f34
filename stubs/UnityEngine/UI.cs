/*
 * Stand-in for the engine's UI namespace (UnityEngine.UI), which Edit.cs names but does not use.
 */
namespace UnityEngine.UI
{
}
