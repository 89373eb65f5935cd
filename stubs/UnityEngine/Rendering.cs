// Stand-in for the game engine (UnityEngine, UnityEngine.Rendering): rendering options kept as values; written for this project's callers.
namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
}

namespace UnityEngine.Rendering
{
    public enum OpaqueSortMode { Default = 0, FrontToBack = 1, NoDistanceSort = 2 }
}
