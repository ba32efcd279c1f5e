// Stand-in for the engine's UI module (UnityEngine.UI): the project's scripts import the namespace
// and use nothing from it yet.
namespace UnityEngine.UI {
    internal static class Module {
    }
}
